/*
 * Possible states of a user's reset policy; Ok comes first, so an unset value reads as Ok.
 */
namespace Dalnovik.CaltafenPasswordReset.AdministrationEntities
{
    public enum UserResetPolicyState
    {
        Ok,
        OkNoEnrollment,
        NoGpo,
        WrongGpo,
        UserVersionNewerThanGpo,
        UserVersionOlderThanRequired,
        EnrollmentMissing,
        LockedOut,
        LockedOutFromAdAndNotAllowedToUnlock
    }
}
