/*
 * An ICommand that forwards Execute to a delegate and CanExecute to an optional predicate. Execute
 * is virtual so that subclasses can gate or defer the delegate.
 */
using System;
using System.Windows.Input;
namespace Caltafen.uReset.Mobile.Reset
{
    public class RelayCommand : ICommand
    {
        private readonly Func<object, bool> _canExecute;
        private readonly Action<object> _executeAction;

        public RelayCommand(Action<object> executeAction) : this(executeAction, null)
        {

        }

        public RelayCommand(Action<object> executeAction, Func<object, bool> canExecute)
        {
            if (executeAction == null)
            {
                throw new ArgumentNullException("executeAction");
            }

            _executeAction = executeAction;
            _canExecute = canExecute;
        }

        #region ICommand Members

        /// <summary>
        /// With no predicate the command is always executable. Execute itself never consults
        /// CanExecute.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            var result = true;
            var action = _canExecute;
            if (action != null)
            {
                result = action(parameter);
            }

            return result;
        }

        public event EventHandler CanExecuteChanged;

        public virtual void Execute(object parameter)
        {
            _executeAction(parameter);
        }

        public void RaiseCanExecuteChanged()
        {
            // Copying the event to a local keeps the null check and the call on the same delegate,
            // even if a handler unsubscribes in between.
            var handler = CanExecuteChanged;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        #endregion
    }
}
