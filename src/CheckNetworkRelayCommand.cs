/*
 * Runs its action only after confirming the device is online, and reports the outcome through a
 * shared error handler. Execute marks the handler as loading and starts the connectivity check.
 * The continuation then either runs the base action with the saved parameter, or reports that
 * there is no connection and clears the loading flag.
 */
using System;
using System.Threading.Tasks;
using Caltafen.uReset.Mobile.Reset.ViewModel;

namespace Caltafen.uReset.Mobile.Reset
{
    public class CheckNetworkRelayCommand : RelayCommand
    {
        private readonly INetworkErrorHandler _networkErrorHandler;
        private readonly INetworkChecker _networkChecker;
        private readonly Strings _strings;
        private object _parameter;

        public CheckNetworkRelayCommand(
            INetworkErrorHandler networkErrorHandler,
            INetworkChecker networkChecker,
            Strings strings,
            Action<object> executeAction) : base(executeAction)
        {
            _networkErrorHandler = networkErrorHandler;
            _networkChecker = networkChecker;
            _strings = strings;
        }

        public CheckNetworkRelayCommand(
            INetworkErrorHandler networkErrorHandler,
            INetworkChecker networkChecker,
            Strings strings,
            Action<object> executeAction,
            Func<object, bool> canExecute) : base(executeAction, canExecute)
        {
            _networkErrorHandler = networkErrorHandler;
            _networkChecker = networkChecker;
            _strings = strings;
        }

        public override void Execute(object parameter)
        {
            // The shared IsLoading flag blocks re-entry: a second Execute while a check is running
            // does nothing.
            if (_networkErrorHandler.IsLoading)
            {
                return;
            }
            _networkErrorHandler.IsLoading = true;
            // Saved in a field because the continuation has no other way to reach the parameter.
            _parameter = parameter;
            try
            {
                // The continuation is scheduled on the calling thread's context, so base.Execute
                // and the error handler updates both happen there.
                _networkChecker.IsOnlineAsync().Task.ContinueWith(HandleInternetConnectivityReceived, TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch (Exception ex)
            {
                // If starting the check throws synchronously, the flag is cleared and the message,
                // formatted with the exception text, is set without raising the network error.
                _networkErrorHandler.IsLoading = false;
                _networkErrorHandler.ErrorMessage = string.Format(_strings.CouldNotDetermineInternetConnectivity, ex.Message);
            }
        }

        private void HandleInternetConnectivityReceived(Task<bool> task)
        {
            // A cancelled or faulted check counts as offline. Because of the short-circuit,
            // task.Result is read only after both cases are ruled out.
            if (task.IsCanceled || task.IsFaulted || !task.Result)
            {
                InvokeNoInternetConnection();
                return;
            }

            // On success this class leaves IsLoading set; only the failure paths clear it.
            base.Execute(_parameter);
        }

        private void InvokeNoInternetConnection()
        {
            _networkErrorHandler.IsLoading = false;
            _networkErrorHandler.ErrorMessage = _strings.NoInternetConnectionInformationText;
            _networkErrorHandler.InvokeNetworkError();
        }
    }
}
