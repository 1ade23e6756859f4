/*
 * Fault detail codes; IReset names this type as a fault contract on every operation, so a caller
 * can branch on the code.
 */
namespace Dalnovik.CaltafenPasswordReset.AdministrationEntities
{
    /// <summary>
    /// The detail of the reset server's faults.
    /// </summary>
    public enum PasswordResetExceptionType
    {
        /// <summary>
        /// Listed first, so it is the zero and default value.
        /// </summary>
        Unknown,
        WrongMobileVerification,
        MobileVerificationConsumedOrMissing,
        WrongAnswer,
        QuestionsNotEnabled,
        LockedOut,
        InvalidQuestionId,
        MobileNumberMissing,
        UnknownUser,
        NoPolicy,
        InvalidSession,
        NotAllowedToReset,
        InvalidLicense,
        PasswordPolicyNotSatisifed,
        NotAllowedToChangePassword
    }
}
