/*
 * Session persister that stores nothing: each Load returns a new, empty session, and Save and
 * Delete have no effect.
 */
namespace Caltafen.uReset.Mobile.Reset
{
    public class NoPersistanceSessionPersister : ISessionPersister
    {
        public ResetSession Load()
        {
            return new ResetSession();
        }

        public void Save(ResetSession data)
        {
            // no-op
        }

        public void Delete()
        {
            // no-op
        }        
    }
}
