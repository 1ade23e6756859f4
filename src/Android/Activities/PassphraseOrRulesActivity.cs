/*
 * Screen offering a choice between a passphrase and password rules, built on PageActivityBase with
 * its view model. OnCreateImpl gives each button a caption from the string table, capitalised, and
 * binds it to PassphraseCommand or PasswordRulesCommand. It then sets the explanation text.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Content.PM;
using ViewModel = Caltafen.uReset.Mobile.Reset.ViewModel;

namespace Caltafen.uReset.Mobile.Reset.Android.Activities
{
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class PassphraseOrRulesActivity : PageActivityBase<ViewModel.PassphraseOrRulesViewModel>
    {
        protected override TextView ErrorTextView
        {
            get { return FindViewById<TextView>(Resource.Id.errorTextView); }
        }

        protected override int LayoutId
        {
            get { return Resource.Layout.PassphraseOrRulesControls; }
        }

        protected override ViewModel.PassphraseOrRulesViewModel CreateViewModelImpl()
        {
            return (ViewModel.PassphraseOrRulesViewModel)NavigationController.GetVM(ViewType.PassphraseOrRules);
        }

        protected override void OnCreateImpl()
        {
            Tracer.LogEntrance();

            var passphraseButton = FindViewById<Button>(Resource.Id.passphraseButton);
            // The caption passes through the view model's CapitalizeFirstLetter before display,
            // and the rule button below gets the same treatment.
            passphraseButton.Text = ViewModel.CapitalizeFirstLetter(Strings.PassphraseButton);
            BindingHelper.BindClick(passphraseButton, ViewModel.PassphraseCommand);

            var ruleButton = FindViewById<Button>(Resource.Id.ruleButton);
            ruleButton.Text = ViewModel.CapitalizeFirstLetter(Strings.PasswordRulesButton);
            BindingHelper.BindClick(ruleButton, ViewModel.PasswordRulesCommand);

            FindViewById<TextView>(Resource.Id.chooseRules).Text = Strings.SelectRulesExplanation;

            Tracer.LogExit();
        }
    }
}
