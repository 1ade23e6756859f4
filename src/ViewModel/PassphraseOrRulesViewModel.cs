/*
 * Lets the user pick the passphrase or the password rules reset page; both commands only navigate.
 */
using System.Windows.Input;
using Dalnovik.CaltafenPasswordReset.AdministrationEntities;

namespace Caltafen.uReset.Mobile.Reset.ViewModel
{
    public class PassphraseOrRulesViewModel : PageViewModelBase
    {
        public PassphraseOrRulesViewModel(MobileApplicationServices mobileApplicationServices, MobileApplicationData mobileApplicationData, StringResourceManager stringResourceManager)
            : base(mobileApplicationServices, mobileApplicationData, stringResourceManager)
        {
            PassphraseCommand = new RelayCommand(o => NavigationController.NavigateTo(ViewType.ResetWithPassphrase));
            PasswordRulesCommand = new RelayCommand(o => NavigationController.NavigateTo(ViewType.ResetWithRules));
        }

        public ICommand PassphraseCommand { get; set; }

        public ICommand PasswordRulesCommand { get; set; }

        /// <summary>
        /// Gets the header of the sub-page that de ViewModel represents.
        /// This should be shown on all pages that have subpages.
        /// </summary>
        public override string SubHeader
        {
            get
            {
                return Strings.SelectRulesHeader;
            }
        }

        /// <summary>
        /// A policy with only one rules setting skips the choice and redirects at once, for example
        /// PasswordRules to ResetWithRules. Both, or any other value, keeps this page shown.
        /// </summary>
        public override void DisplayPage(int subPageIndex)
        {
            switch (ResetSession.EffectivePasswordPolicy.RulesSetting)
            {
                case PasswordRulesSetting.PasswordRules:
                    NavigationController.NavigateTo(ViewType.ResetWithRules);
                    return;

                case PasswordRulesSetting.Passphrase:
                    NavigationController.NavigateTo(ViewType.ResetWithPassphrase);
                    return;
            }
        }
    }
}
