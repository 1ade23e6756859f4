/*
 * Stores application settings through the generic isolated-storage persister under its own fixed
 * XML file name.
 */
namespace Caltafen.uReset.Mobile.Reset
{
    public class IsolatedStorageApplicationSettingsPersister : IsolatedStoragePersister<ApplicationSettings>, IApplicationSettingsPersister
    {
        protected override string FileName => "CaltafenPasswordApplicationSettings.xml";
    }
}
