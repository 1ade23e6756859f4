/*
 * Compares user input, ignoring case, against three fixed codes and clears stored data for
 * debugging: "spr@a" clears application settings, "spr@s" clears the reset session, and "spr@b"
 * clears both. Each chosen store is emptied in memory through the shared MobileApplicationData
 * instance, and its persisted copy is deleted through MobileApplicationServices. When anything was
 * cleared, the app moves to the Introduction view and the method returns true. Any other input,
 * including null, changes nothing and returns false.
 */
namespace Caltafen.uReset.Mobile.Reset.ViewModel
{
    public static class DebugHelper
    {
        public static bool ClearPersistedDataForDebugging(string userInput)
        {
            bool clearResetSession = false;
            bool clearApplicationSettings = false;

            if (string.Equals(userInput, "spr@a", System.StringComparison.OrdinalIgnoreCase))
            {
                clearApplicationSettings = true;
            }
            else if (string.Equals(userInput, "spr@s", System.StringComparison.OrdinalIgnoreCase))
            {
                clearResetSession = true;
            }
            else if (string.Equals(userInput, "spr@b", System.StringComparison.OrdinalIgnoreCase))
            {
                clearResetSession = true;
                clearApplicationSettings = true;
            }

            if (clearApplicationSettings)
            {
                MobileApplicationData.Instance.ApplicationSettings.Clear();
                MobileApplicationServices.Instance.ApplicationSettingsPersister.Delete();
            }

            if (clearResetSession)
            {
                MobileApplicationData.Instance.ResetSession.Clear();
                MobileApplicationServices.Instance.SessionPersister.Delete();
            }

            if (clearResetSession || clearApplicationSettings)
            {
                MobileApplicationServices.Instance.NavigationController.NavigateTo(ViewType.Introduction);
                return true;
            }

            return false;
        }
    }
}
