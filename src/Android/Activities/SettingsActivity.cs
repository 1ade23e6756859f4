using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Text.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Caltafen.Mobile;
using Caltafen.uReset.Mobile.Reset.ViewModel;

namespace Caltafen.uReset.Mobile.Reset.Android.Activities
{
    [Activity(WindowSoftInputMode = SoftInput.StateVisible, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class SettingsActivity : PageActivityBase<SettingsViewModel>
    {
        protected override TextView ErrorTextView
        {
            get { return FindViewById<TextView>(Resource.Id.SettingsActivityErrorText); }
        }

        protected override int LayoutId
        {
            get { return Resource.Layout.Settings; }
        }

        protected override SettingsViewModel CreateViewModelImpl()
        {
            return (SettingsViewModel) NavigationController.GetVM(ViewType.Settings);
        }

        [Obsolete("Obsolete")]
        public override void OnBackPressed()
        {
            Tracer.LogEntrance();
            // Back is routed through the navigation controller, and base.OnBackPressed is never
            // called from here.
            NavigationController.MoveBack();
            Tracer.LogExit();
        }

        protected override void OnCreateImpl()
        {
            Tracer.LogEntrance();

            var applyButton = FindViewById<Button>(Resource.Id.SettingsActivityApplyButton);
            BindingHelper.BindClickWithClickEnabler(applyButton, ViewModel.ApplyCommand, ViewModel, "CanExecute");

            var emailHint = FindViewById<TextView>(Resource.Id.SettingsActivityEmailHint);
            emailHint.Text = Strings.UserEmailAddressCaption;

            // The keyboard's Next action in the email field runs the same apply command as the
            // button.
            BindTextViewActionTo(Resource.Id.SettingsActivityUserEmailTextField, ViewModel.ApplyCommand, ImeAction.Next);
            BindingHelper.BindText(FindViewById<EditText>(Resource.Id.SettingsActivityUserEmailTextField), ViewModel, "UserEmailAddress");
            SetTextViewText(Resource.Id.SettingsActivityAppName, Strings.ApplicationName);
            // The version comes from the view model, while the other texts come from Strings.
            SetTextViewText(Resource.Id.SettingsActivityAppVersion, ViewModel.VersionNumber);
            SetTextViewText(Resource.Id.SettingsActivityCompanyWebsite, Strings.WebAddress);
            SetTextViewText(Resource.Id.SettingsActivityCopyright, Strings.Copyright);
            // Linkify turns web addresses in the website text into links, and the bound click also
            // runs OpenHomePageCommand.
            Linkify.AddLinks(FindViewById<TextView>(Resource.Id.SettingsActivityCompanyWebsite), MatchOptions.WebUrls);
            BindingHelper.BindClick(FindViewById<TextView>(Resource.Id.SettingsActivityCompanyWebsite), ViewModel.OpenHomePageCommand);

            
            Tracer.LogExit();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // This is done on every resume, not only on create, so returning to the screen also
            // puts the cursor after the existing text.
            MoveCursorToLastPosition(Resource.Id.SettingsActivityUserEmailTextField);
        }
    }
}
