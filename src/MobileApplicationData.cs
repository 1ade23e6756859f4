/*
 * Builds the process-wide data singleton from the persisters held by a MobileApplicationServices
 * object. Initialize loads the settings and then the reset session, substitutes a fresh object for
 * anything missing, stale or unreadable, and publishes both through Instance. Because both loaders
 * end by replacing null with a new object, the logging in Initialize can dereference them
 * directly. Instance throws until Initialize has run, and a second Initialize reloads both and
 * replaces the singleton.
 */
using System;
using System.Diagnostics;

namespace Caltafen.uReset.Mobile.Reset
{
    public class MobileApplicationData
    {
        private static MobileApplicationData _instance;

        private MobileApplicationData(ApplicationSettings applicationSettings, ResetSession resetSession)
        {
            Tracer.LogEntrance();
            ApplicationSettings = applicationSettings;
            ResetSession = resetSession;
            Tracer.LogExit();
        }

        public ApplicationSettings ApplicationSettings { get; private set; }
        public ResetSession ResetSession { get; private set; }
        /// <summary>
        /// Strings is the only publicly settable member; Initialize does not fill it, so it stays
        /// null until a caller assigns it.
        /// </summary>
        public Strings Strings { get; set; }

        public static MobileApplicationData Instance
        {
            get
            {
                if (_instance == null)
                {
                    throw new InvalidOperationException("Call MobileApplicationData.Initialize() first");
                }
                return _instance;
            }
        }

        public static void Initialize(MobileApplicationServices mobileApplicationServices)
        {
            Tracer.LogEntrance();

            var settingsPersister = mobileApplicationServices.ApplicationSettingsPersister;
            var sessionPersister = mobileApplicationServices.SessionPersister;

            Tracer.Log("Attempting to load application settings");
            var applicationSettings = LoadApplicationSettings(settingsPersister);
            Tracer.Log("UserEmailAddressNeedsToBeConfigured: '{0}'", applicationSettings.UserEmailAddressNeedsToBeConfigured);
            Tracer.Log("EmailOrUrl: '{0}'", applicationSettings.EmailOrUrl);
            Tracer.Log("UserName: '{0}'", applicationSettings.UserName);

            var resetSession = LoadResetSession(sessionPersister);
            Tracer.Log("SessionId: '{0}'", resetSession.SessionId);
            Tracer.Log("LastSessionTimeStamp: '{0}'", resetSession.LastSessionTimeStamp);
            Tracer.Log("SprServerName: '{0}'", resetSession.Server);

            _instance = new MobileApplicationData(applicationSettings, resetSession);
            Tracer.LogExit();
        }

        private static ResetSession LoadResetSession(ISessionPersister sessionPersister)
        {
            Tracer.LogEntrance(sessionPersister);
            ResetSession session = null;
            try
            {
                session = sessionPersister.Load();
                // IsLatestVersion tests equality only, so a stored session from an older or a
                // newer version is dropped.
                if (session != null && !session.IsLatestVersion)
                {
                    Tracer.Log("Persisted session was of outdated version, so not using it");
                    session = null;
                }
            }
            catch (Exception ex)
            {
                // With a debugger attached a load error is rethrown so it surfaces; otherwise it
                // is only logged and the session falls back to a fresh one below.
                if (Debugger.IsAttached)
                {
                    throw;
                }

                Tracer.Log("Failed to load reset session with: '{0}'", ex.Message);
            }
            // Only a session that already holds a reset package expires, at its timestamp plus 20
            // minutes. For example a session stamped 10:00 is kept at 10:15 and discarded at
            // 10:21, while one without a package is kept whatever its timestamp.
            if (session != null && session.PasswordResetPackage != null)
            {
                var sessionTimeOut = session.LastSessionTimeStamp.AddMinutes(20);
                if (DateTime.Now > sessionTimeOut)
                {
                    Tracer.Log("Discarding outdated reset session");
                    session = null;
                }
            }

            // Reached for a missing file, an outdated version, a swallowed load error or an
            // expired session alike.
            if (session == null)
            {
                Tracer.Log("No previous reset session, starting clean");
                session = new ResetSession();
            }

            return Tracer.LogExit(session);
        }

        private static ApplicationSettings LoadApplicationSettings(IApplicationSettingsPersister applicationSettingsPersister)
        {
            Tracer.LogEntrance(applicationSettingsPersister);
            ApplicationSettings settings = null;
            try
            {
                settings = applicationSettingsPersister.Load();
                if (settings != null && !settings.IsLatestVersion)
                {
                    Tracer.Log("Persisted settings was of outdated version, so not using it");
                    settings = null;
                }
            }
            catch (Exception ex)
            {
                // Unlike the session loader, a load error here is only logged even with a debugger
                // attached, and settings never expire.
                Tracer.Log("Failed to load application settings with: '{0}'", ex.Message);
            }
            if (settings == null)
            {
                Tracer.Log("No previous application settings, starting clean");
                settings = new ApplicationSettings();
            }
            return Tracer.LogExit(settings);
        }
    }
}
