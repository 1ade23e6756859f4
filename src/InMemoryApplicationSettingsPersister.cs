/*
 * Keeps application settings in a field for the process lifetime: Load returns the last saved
 * object, or null before any Save and after Delete.
 */
namespace Caltafen.uReset.Mobile.Reset
{
    public class InMemoryApplicationSettingsPersister : IApplicationSettingsPersister
    {
        private ApplicationSettings _settings;

        public ApplicationSettings Load()
        {
            return _settings;
        }

        public void Save(ApplicationSettings settings)
        {
            _settings = settings;
        }

        public void Delete()
        {
            _settings = null;
        }
    }
}
