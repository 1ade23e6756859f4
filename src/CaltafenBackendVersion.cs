/*
 * Lists the backend kinds; NotSet comes first, so an unset field defaults to it.
 */
namespace Caltafen.uReset.Mobile.Reset
{
    public enum CaltafenBackendVersion
    {
        NotSet,
        SPR,
        UReset
    }
}
