/*
 * Keeps the reset session in a field only: Load returns the last saved object, or null before any
 * Save and after Delete.
 */
namespace Caltafen.uReset.Mobile.Reset
{
    public class InMemorySessionPersister : ISessionPersister
    {
        private ResetSession _data;

        public ResetSession Load()
        {
            return _data;
        }

        public void Save(ResetSession data)
        {
            _data = data;
        }

        public void Delete()
        {
            _data = null;
        }
    }
}
