/*
 * Opening screen showing the introduction text and app version, with a launch button that runs
 * ApplyCommand. Its own layout replaces the standard page frame, and backing out of it tells the
 * whole app to exit.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using ViewModel = Caltafen.uReset.Mobile.Reset.ViewModel;

namespace Caltafen.uReset.Mobile.Reset.Android.Activities
{
    [Activity]
    public class IntroductionActivity : PageActivityBase<ViewModel.IntroductionViewModel>
    {
        protected override global::Android.Widget.TextView ErrorTextView
        {
            get { return FindViewById<TextView>(Resource.Id.errorTextView); }
        }

        protected override int LayoutId
        {
            get { return Resource.Layout.IntroductionControls; }
        }

        protected override ViewModel.IntroductionViewModel CreateViewModelImpl()
        {
            return (ViewModel.IntroductionViewModel)NavigationController.GetVM(ViewType.Introduction);
        }

        /// <summary>
        /// Passing LayoutId as the override makes PageActivityBase use IntroductionControls as the
        /// whole content view, skipping the standard frame and the inflation into it.
        /// </summary>
        protected override void SetPageContent(int? layoutIdOverride = null)
        {
            base.SetPageContent(layoutIdOverride: LayoutId);
        }

        protected override void OnCreateImpl()
        {
            Tracer.LogEntrance();

            BindClick(Resource.Id.launchButton, ViewModel.ApplyCommand);

            SetTextViewText(Resource.Id.introductionText, ViewModel.IntroductionText);

            SetTextViewText(Resource.Id.versionNumberTextView, ViewModel.AppVersion);

            Tracer.LogExit();
        }

        [Obsolete("Obsolete")]
        public override void OnBackPressed()
        {
            ((PasswordResetApplication)Application).ShouldExit = true;
            // ShouldExit is set before the base handler, so any activity resumed afterwards
            // finishes itself in ActivityBase.OnResume.
            base.OnBackPressed();
        }
    }
}
