/*
 * Holds process-wide state for the Android app and performs the one-time setup of the shared
 * services. Init starts tracing, then loads strings, the application services and the application
 * data. It then builds the shared NavigationController around a new AndroidNavigationController
 * and stores it on the services. Any later call returns at once.
 */
using global::Android.App;
using global::Android.Content;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;
using Caltafen.uReset.Mobile.Reset.ViewModel;

namespace Caltafen.uReset.Mobile.Reset.Android.Activities
{
    internal static class PasswordResetAndroidSingleton
    {
        /// <summary>
        /// Static, so the exit flag and the init guard outlive any single activity and are shared
        /// by all of them.
        /// </summary>
        private static bool _shouldExit;
        private static bool _initialized;

        public static bool ShouldExit
        {
            get
            {
                return _shouldExit;
            }
            set
            {
                Tracer.Log("Shouldexit: {0} -> {1}", _shouldExit, value);
                _shouldExit = value;
            }
        }
        /// <summary>
        /// Init does not set this; ActivityBase.OnCreate assigns it from the shared controller's
        /// Navigator.
        /// </summary>
        public static AndroidNavigationController AndroidNavigator { get; set; }

        internal static void Init(Context context)
        {
            if (_initialized)
            {
                return;
            }

            // Tracing is set up first so the later steps can log.
            Tracer.InitializeUsingWriter(new AndroidLogWriter("SPR"), (int)LogLevels.Verbose);
            Tracer.InitializeIsolatedStorageWriter((int)LogLevels.Verbose);

            Tracer.Log("AndroidVersionName: {0}", Build.VERSION.SdkInt);

            var sprServerLocator = new SprServerLocator(new WebClientHelper());

            StringResourceManager.Initialize(new StringTableFileLoader());

            MobileApplicationServices.Initialize(new IsolatedStorageSessionPersister(), new AsyncServiceClientFactory(), sprServerLocator, new IsolatedStorageApplicationSettingsPersister());

            // Takes MobileApplicationServices.Instance, so it must follow the services'
            // Initialize.
            MobileApplicationData.Initialize(MobileApplicationServices.Instance);

            var androidNavigationController = new AndroidNavigationController(context);

            // The navigator is created before the shared controller because it is given to it;
            // StartActivity starts the navigation.
            var navigationController = new Caltafen.uReset.Mobile.Reset.NavigationController(androidNavigationController, MobileApplicationServices.Instance, MobileApplicationData.Instance, StringResourceManager.Instance,
                new BrowserLauncher(androidNavigationController), new AndroidAsssemblyInformationProvider(), textPrefix: string.Empty, usePasswordConfirmation: true, networkChecker: new AlwaysOnlineNetworkChecker(),
                webClientHelper: new WebClientHelper(), clipboardHelper: new AndroidClipboardHelper(context));

            MobileApplicationServices.Instance.NavigationController = navigationController;

            // Set last, so if any step throws, the guard stays false and the next call runs the
            // whole setup again.
            _initialized = true;
        }

    }
}
