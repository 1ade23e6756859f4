/*
 * Holds the process-wide service singleton: the settings and session persisters, the reset client
 * factory and the server locator, fixed by Initialize, plus a NavigationController that callers
 * set afterwards. Instance throws until Initialize has run, and MobileApplicationData.Initialize
 * takes this object to reach its persisters, so services must be set up first.
 */
using System;

namespace Caltafen.uReset.Mobile.Reset
{
    public class MobileApplicationServices
    {
        private static MobileApplicationServices _instance;

        private MobileApplicationServices(IApplicationSettingsPersister applicationSettingsPersister, ISessionPersister sessionPersister, IResetClientFactory resetClientFactory, ISprServerLocator sprServerLocator)
        {
            Tracer.LogEntrance();            
            ApplicationSettingsPersister = applicationSettingsPersister;
            SessionPersister = sessionPersister;
            ResetClientFactory = resetClientFactory;
            SprServerLocator = sprServerLocator;
            Tracer.LogExit();
        }

        public IApplicationSettingsPersister ApplicationSettingsPersister { get; private set; }
        public NavigationController NavigationController { get; set; }
        public ISessionPersister SessionPersister { get; private set; }
        public IResetClientFactory ResetClientFactory { get; private set; }
        public ISprServerLocator SprServerLocator { get; private set; }

        public static MobileApplicationServices Instance
        {
            get
            {
                if (_instance == null)
                {
                    throw new InvalidOperationException("Call MobileApplicationServices.Initialize() first");
                }
                return _instance;
            }
        }

        /// <summary>
        /// Parameters come in a different order from the constructor's, with the settings persister
        /// last, so callers must follow this signature. A second call replaces the instance, and
        /// only three of the four arguments are traced.
        /// </summary>
        public static void Initialize(ISessionPersister sessionPersister, IResetClientFactory resetClientFactory, ISprServerLocator sprServerLocator, IApplicationSettingsPersister applicationSettingsPersister)
        {
            Tracer.LogEntrance(sessionPersister, resetClientFactory, sprServerLocator);
            _instance = new MobileApplicationServices(applicationSettingsPersister, sessionPersister, resetClientFactory, sprServerLocator);
            Tracer.LogExit();
        }
    }
}
