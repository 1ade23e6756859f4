/*
 * Completion page view model. It supplies the CompletedHeader text as its sub-header and offers
 * one action that moves to the Login view through NavigateTo.
 */
namespace Caltafen.uReset.Mobile.Reset.ViewModel
{
    public class UnlockCompleteViewModel : PageViewModelBase
    {
        public UnlockCompleteViewModel(MobileApplicationServices mobileApplicationServices, MobileApplicationData mobileApplicationData, StringResourceManager stringResourceManager)
            : base(mobileApplicationServices, mobileApplicationData, stringResourceManager)
        {
        }

        public override string SubHeader
        {
            get { return this.Strings.CompletedHeader; }
        }

        public void GoBackToFirstPageAndClearStack()
        {
            // Uses NavigateTo, not MoveBackTo or GoToFirstPage.
            this.NavigationController.NavigateTo(ViewType.Login);
        }
    }
}
