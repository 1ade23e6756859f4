namespace Caltafen.uReset.Mobile.Reset.ViewModel
{
    /// <summary>
    /// Final page after a successful reset; its action sends the user back to login.
    /// </summary>
    public class ResetCompleteViewModel : PageViewModelBase
    {
        public ResetCompleteViewModel(MobileApplicationServices mobileApplicationServices, MobileApplicationData mobileApplicationData, StringResourceManager stringResourceManager)
            : base(mobileApplicationServices, mobileApplicationData, stringResourceManager) { }

        /// <summary>
        /// Gets the header of the sub-page that de ViewModel represents.
        /// This should be shown on all pages that have subpages.
        /// </summary>
        public override string SubHeader
        {
            get
            {
                return Strings.CompletedHeader;
            }
        }

        /// <summary>
        /// Displays the login page
        /// </summary>
        public void GoBackToFirstPageAndClearStack()
        {
            NavigationController.NavigateTo(ViewType.Login);
        }
    }
}
