/*
 * Base for pages that expose a single CanExecute flag. It raises CanExecute whenever IsLoading
 * actually changes, and every subclass supplies its own CanExecute rule.
 */
namespace Caltafen.uReset.Mobile.Reset.ViewModel
{
    /// <summary>
    /// These VMs will get back OnPropertyChanged("CanExecute") when IsLoading is updated
    /// </summary>
    public abstract class PageWithCommandViewModelBase : PageViewModelBase
    {
        public override bool IsLoading
        {
            get { return base.IsLoading; }
            set
            {
                if (base.IsLoading != value)
                {
                    base.IsLoading = value;
                    OnPropertyChanged("CanExecute");
                }
            }
        }

        protected PageWithCommandViewModelBase(MobileApplicationServices mobileApplicationServices, MobileApplicationData mobileApplicationData, StringResourceManager stringResourceManager)
            : base(mobileApplicationServices, mobileApplicationData, stringResourceManager) { }

        public abstract bool CanExecute { get; }
    }
}
