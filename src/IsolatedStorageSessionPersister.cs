/*
 * Stores the reset session through the generic isolated-storage persister under its own fixed XML
 * file name.
 */
namespace Caltafen.uReset.Mobile.Reset
{
    public class IsolatedStorageSessionPersister : IsolatedStoragePersister<ResetSession>, ISessionPersister
    {
        protected override string FileName => "CaltafenPasswordResetSessionData.xml";
    }
}
