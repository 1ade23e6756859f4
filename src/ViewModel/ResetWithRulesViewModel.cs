/*
 * Reset page for password rules policies. It inherits everything from ResetViewModelBase, fixes
 * RulesSetting to PasswordRules and forwards its constructor arguments unchanged.
 */
using Dalnovik.CaltafenPasswordReset.AdministrationEntities;

namespace Caltafen.uReset.Mobile.Reset.ViewModel
{
    public class ResetWithRulesViewModel : ResetViewModelBase
    {
        public ResetWithRulesViewModel(MobileApplicationServices mobileApplicationServices, MobileApplicationData mobileApplicationData, StringResourceManager stringResourceManager, INetworkChecker networkChecker, bool usePasswordConfirmation)
            : base(mobileApplicationServices, mobileApplicationData, stringResourceManager, networkChecker, usePasswordConfirmation)
        {            
        }

        public override PasswordRulesSetting RulesSetting => PasswordRulesSetting.PasswordRules;
    }
}
