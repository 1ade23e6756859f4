using System.Windows.Input;

namespace Caltafen.uReset.Mobile.Reset.ViewModel
{
    /// <summary>
    /// Shows the tracer log and lets the user copy it; home and settings buttons are hidden here.
    /// </summary>
    public class LogScreenViewModel : PageWithCommandViewModelBase
    {
        private readonly IClipboardHelper _clipboardHelper;
        private string _logMessages;

        public LogScreenViewModel(MobileApplicationServices mobileApplicationServices, MobileApplicationData mobileApplicationData, StringResourceManager stringResourceManager, IClipboardHelper clipboardHelper) : base(mobileApplicationServices, mobileApplicationData, stringResourceManager)
        {
            _clipboardHelper = clipboardHelper;
            CopyText = new RelayCommand(CopyTextCommand);
        }

        private void CopyTextCommand(object o)
        {
            _clipboardHelper.CopyTextToClipboard(LogMessages);
        }

        /// <summary>
        /// Gets the header of the sub-page that de ViewModel represents.
        /// This should be shown on all pages that have subpages.
        /// </summary>
        public override string SubHeader => Strings.LogScreenHeader;

        /// <summary>
        /// True when the user can do something on the view.
        /// </summary>
        public override bool CanExecute { get; }

        /// <summary>
        /// True when Home button should be shown on the view.
        /// </summary>
        public override bool ShowHomeCommand => false;

        /// <summary>
        /// True when Settings button should be shown on the view.
        /// </summary>
        public override bool ShowSettingsCommand => false;

        public string LogMessages => _logMessages;

        public override void DisplayPage(int subPageIndex)
        {
            // The log is read again each time the page is shown, so the text is current as of that
            // display.
            _logMessages = Tracer.PrintLogMessages();
            OnPropertyChanged("LogMessages");
        }

        public ICommand CopyText { get; }
    }
}
