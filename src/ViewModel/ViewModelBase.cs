/*
 * Holds what every view model shares: the services and data objects given at construction, the
 * string resources, an ErrorHandler and property-change notification. Settings, session, client
 * factory and navigation are read through the services and data on each access rather than cached.
 * ResetClient builds a new service client for the session's server every time it is read.
 */
namespace Caltafen.uReset.Mobile.Reset.ViewModel
{
    using System.ComponentModel;
    using Dalnovik.CaltafenPasswordReset.AdministrationEntities;

    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        private readonly StringResourceManager _stringResourceManager;

        /// <summary>
        /// Protected and not readonly, so derived classes can use or replace it, and
        /// PageViewModelBase uses it for communication errors.
        /// </summary>
        protected ErrorHandler ErrorHandler;

        protected ViewModelBase(MobileApplicationServices mobileApplicationServices, MobileApplicationData mobileApplicationData, StringResourceManager stringResourceManager)
        {
            this.MobileApplicationServices = mobileApplicationServices;
            this.MobileApplicationData = mobileApplicationData;
            _stringResourceManager = stringResourceManager;
            // Must come after the fields are assigned, because Strings reads the resource manager
            // and ResetSession reads the data object. The handler receives the session object
            // present at this moment.
            this.ErrorHandler = new ErrorHandler(this.Strings, this.ResetSession);
        }

        protected MobileApplicationServices MobileApplicationServices { get; private set; }

        protected MobileApplicationData MobileApplicationData { get; private set; }

        public Strings Strings
        {
            get
            {
                return _stringResourceManager.Strings;
            }
        }

        public IAsyncResetClient ResetClient
        {
            get
            {
                Tracer.LogEntrance();

                // The address is derived from the session's Server on each read, so a server
                // stored later by the resolver is used by the next client.
                string sprServiceAddress = this.MobileApplicationServices.SprServerLocator.GetSprServiceUrl(this.ResetSession.Server);

                Tracer.Log(
                "SprServiceAddress: '{0}'",
                sprServiceAddress);

                return Tracer.LogExit(this.ResetClientFactory.CreateAsyncResetClient(sprServiceAddress));
            }
        }

        protected ApplicationSettings ApplicationSettings
        {
            get { return this.MobileApplicationData.ApplicationSettings; }
        }

        protected ResetSession ResetSession
        {
            get { return this.MobileApplicationData.ResetSession; }
        }

        protected IResetClientFactory ResetClientFactory
        {
            get { return this.MobileApplicationServices.ResetClientFactory;
            }
        }

        protected NavigationController NavigationController
        {
            get { return this.MobileApplicationServices.NavigationController;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected ClientCallingContext GetCallingContext()
        {
            // The overload below takes the user name from the caller instead, and both take the
            // device type from the settings.
            return new ClientCallingContext(this.ApplicationSettings.UserName, this.ApplicationSettings.DeviceType);
        }

        protected ClientCallingContext GetCallingContext(string userName)
        {
            return new ClientCallingContext(userName, this.ApplicationSettings.DeviceType);
        }

        protected void OnPropertyChanged(string propertyName)
        {
            var handler = this.PropertyChanged;
            // With no subscribers nothing is raised, including the CapitalizedSubHeader companion.
            if (handler == null)
            {
                return;
            }

            handler(this, new PropertyChangedEventArgs(propertyName));

            if (propertyName == "SubHeader")
            {
                //If you notify that SubHeader has been changed, then we also have to notify on the CapitalizedSubHeader
                handler(this, new PropertyChangedEventArgs("CapitalizedSubHeader"));
            }
        }
    }
}
