/*
 * Generic base for the page activities, each paired with a page view model of type T. OnCreate
 * first checks that this activity matches the view the reset session expects, and restarts
 * navigation if not. Otherwise it builds the content view, gets the view model from the subclass,
 * sets the title and any stored error, and calls OnCreateImpl last. While resumed it listens to
 * the view model: IsLoading drives a touch-blocking progress overlay, ErrorMessage updates the
 * error text, and other properties go to a virtual hook. It also handles the options menu and the
 * back button, and offers lookup-and-bind helpers.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using ViewModel = Caltafen.uReset.Mobile.Reset.ViewModel;

namespace Caltafen.uReset.Mobile.Reset.Android.Activities
{
    public abstract class PageActivityBase<T> : ActivityBase
        where T : ViewModel.PageViewModelBase
    {
        /// <summary>
        /// Menu item ids, also used as sort order by AddMenuItem; the Home id is protected so
        /// subclasses can refer to it.
        /// </summary>
        protected const int HomeMenuItemId = 1;
        private const int SettingsMenuItemId = 2;
        private const int LogScreenMenuItemId = 3;
        
        /// <summary>
        /// Overlay shown while loading. It is null when the content view has no progressLayout, and
        /// then showing and hiding do nothing.
        /// </summary>
        private RelativeLayout _progressLayout;

        protected abstract T CreateViewModelImpl();

        protected abstract TextView ErrorTextView { get; }
        protected abstract int LayoutId { get; }
        protected abstract void OnCreateImpl();

        private T CreateViewModel()
        {
            return CreateViewModelImpl();
        }

        /// <summary>
        /// Log lines name the page by its view-model type, e.g. LoginViewModel for LoginActivity.
        /// </summary>
        public override string ToString()
        {
            return typeof(T).Name;
        }

        protected virtual void SetPageContent(int? layoutIdOverride = null)
        {
            try
            {
                // With no override, the standard page frame is loaded and the subclass's LayoutId
                // is inflated into its pageControlsLayout container. With an override, that layout
                // is the whole content and nothing is inflated.
                int layoutId = layoutIdOverride ?? Resource.Layout.StandardPageLayout;

                SetContentView(layoutId);

                _progressLayout = FindViewById<RelativeLayout>(Resource.Id.progressLayout);

                if (!layoutIdOverride.HasValue)
                {
                    var pageControlLayout = FindViewById<ViewGroup>(Resource.Id.pageControlsLayout);
                    var layoutInflator = (LayoutInflater)BaseContext.GetSystemService(LayoutInflaterService);
                    layoutInflator.Inflate(LayoutId, pageControlLayout);
                }
            }
            catch (Exception exc)
            {
                Tracer.Log(exc);
                // Logged and rethrown, so a failed layout still stops OnCreate.
                throw;
            }
        }

        protected T ViewModel { get; private set; }

        protected NavigationController NavigationController
        {
            get { return MobileApplicationServices.Instance.NavigationController; }
        }

        protected IResetClientFactory ResetClientFactory
        {
            get { return MobileApplicationServices.Instance.ResetClientFactory; }
        }

        protected ApplicationSettings ApplicationSettings
        {
            get { return MobileApplicationData.Instance.ApplicationSettings; }
        }

        protected ResetSession ResetSessionData
        {
            get { return MobileApplicationData.Instance.ResetSession; }
        }

        protected Strings Strings
        {
            get { return StringResourceManager.Instance.Strings; }
        }
        
        protected override void OnCreate(Bundle bundle)
        {
            Tracer.Log("OnCreate: {0}", ToString());

            base.OnCreate(bundle);

            // If this activity type does not match the session's current view, navigation restarts
            // from the beginning and none of the setup below runs for this instance.
            if (!this.AndroidNavigationController.DoesActivityMatchViewTypeInSession(this.GetType(), ResetSessionData.CurrentView))
            {
                Tracer.Log("OnCreate: '{0}', currentview and reset session view incoherent", ToString());
                NavigationController.StartNavigation();
                return;
            }

            Tracer.Log("OnCreate: '{0}', currentview and reset session view are coherent", ToString());

            // Content is set before the view model and action bar, and OnCreateImpl runs last, so
            // subclasses can find their controls and use ViewModel.
            SetPageContent();

            ViewModel = CreateViewModel();

            InitializeActionBar();

            // Restores an error the view model already holds when the page is created. An empty
            // message leaves the layout's text unchanged.
            if (ErrorTextView != null && !string.IsNullOrEmpty(ViewModel.ErrorMessage))
            {
                ErrorTextView.Text = ViewModel.ErrorMessage;
            }
            
            OnCreateImpl();
        }

        protected override void OnResume()
        {
            Tracer.Log("OnResume: {0}", ToString());

            // Subscribing on resume and unsubscribing on pause keeps one handler attached while
            // the activity is visible. Changes made while paused are not applied to the views.
            ViewModel.PropertyChanged += ViewModelPropertyChanged;

            base.OnResume();
        }

        protected override void OnPause()
        {
            Tracer.Log("OnPause: {0}", ToString());

            ViewModel.PropertyChanged -= ViewModelPropertyChanged;

            base.OnPause();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Removes the overlay and the soft keyboard so neither is left showing after the
            // activity goes.
            HideProgressbar();
            HideKeyboard();
        }

        [Obsolete("Obsolete")]
        public override void OnBackPressed()
        {
            // The native back stack is cleared and the error wiped first. If the controller can
            // step back and no load is running, the controller navigates; otherwise Android's
            // default back handling runs, which finishes the activity.
            NavigationController.ClearNativeBackStack();
            ViewModel.ErrorMessage = string.Empty;

            if (NavigationController.CanMoveBack && !ViewModel.IsLoading)
            {
                NavigationController.MoveBack();
            }
            else
            {
                base.OnBackPressed();
            }
        }

        /// <summary>
        /// Hook for subclasses. It receives every property change except IsLoading and
        /// ErrorMessage, which the other overload handles itself.
        /// </summary>
        protected virtual void ViewModelPropertyChanged(T viewModel, string propertyName)
        {
        }

        protected void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                var propertyName = e.PropertyName;
                // When IsLoading is true the overlay is shown and touch is blocked; when it is
                // false both are undone.
                if (propertyName == PropertyNameHelpers.PropertyName(() => ViewModel.IsLoading))
                {
                    if (ViewModel.IsLoading)
                    {
                        StartProgressbar();
                    }
                    else
                    {
                        EndProgressbar();
                    }
                }
                else if (propertyName == PropertyNameHelpers.PropertyName(() => ViewModel.ErrorMessage))
                {
                    // Skipped when the page has no error view. A failure while setting the text is
                    // logged with its root message and rethrown.
                    if (ErrorTextView != null)
                    {
                        try
                        {
                            ErrorTextView.Text = ViewModel.ErrorMessage;
                        }
                        catch (Exception exc)
                        {
                            Tracer.Log(exc);
                            Tracer.Log(exc.GetBaseException().Message);
                            throw;
                        }
                    }
                }
                else
                {
                    ViewModelPropertyChanged(ViewModel, propertyName);
                }
            }
            catch (Exception ex)
            {
                Tracer.Log(ex);
                throw;
            }
        }

        /// <summary>
        /// Shows the overlay, sets the window's NotTouchable flag so taps are ignored, and hides
        /// the keyboard. EndProgressbar undoes the first two but does not bring the keyboard back.
        /// </summary>
        protected void StartProgressbar()
        {
            Tracer.LogEntrance();

            try
            {
                ShowProgressBar();
                DisableTouchInput();
                HideKeyboard();
            }
            catch (Exception ex)
            {
                Tracer.Log(ex);
                throw;
            }

            Tracer.LogExit();
        }

        protected void EndProgressbar()
        {
            Tracer.LogEntrance();
            try
            {
                HideProgressbar();
                EnableTouchInput();
            }
            catch (Exception ex)
            {
                Tracer.Log(ex);
                throw;
            }
            Tracer.LogExit();
        }

        private void ShowProgressBar()
        {
            if (_progressLayout != null)
            {
                _progressLayout.Visibility = ViewStates.Visible;
            }
        }

        private void DisableTouchInput()
        {
            // The mask equals the flag, so only NotTouchable changes and the other window flags
            // stay as they are.
            Window.SetFlags(WindowManagerFlags.NotTouchable, WindowManagerFlags.NotTouchable);
        }

        private void HideKeyboard()
        {
            // The focused view's window token is needed; with nothing focused the keyboard is left
            // alone.
            var imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
            var currentFocus = CurrentFocus;
            if (currentFocus != null)
            {
                imm.HideSoftInputFromWindow(currentFocus.WindowToken, HideSoftInputFlags.None);
            }
        }

        private void HideProgressbar()
        {
            if (_progressLayout != null)
            {
                _progressLayout.Visibility = ViewStates.Gone;
            }
        }

        private void EnableTouchInput()
        {
            Window.ClearFlags(WindowManagerFlags.NotTouchable);
        }

        /// <summary>
        /// Places the caret after the last character: text "abc" gives SetSelection(3), and an
        /// empty box gives 0. A missing control throws ArgumentException.
        /// </summary>
        protected void MoveCursorToLastPosition(int textboxControlId)
        {
            var textBox = FindViewById<EditText>(textboxControlId);

            if (textBox == null)
            {
                throw new ArgumentException(string.Format("MoveCursorToLastPosition could not find control with id '{0}'.", textboxControlId));
            }

            textBox.SetSelection(textBox.Text.Length);
        }

        /// <summary>
        /// Unlike the other helpers, a missing control is only logged and the text is skipped.
        /// </summary>
        protected void SetTextViewText(int controlId, string text)
        {
            var textControl = FindViewById<TextView>(controlId);

            if (textControl == null)
            {
                Tracer.Log("SetTextViewText could not find control with id '{0}'.", controlId);
                return;
            }

            textControl.Text = text;
        }

        protected void UpdatePasswordVisibilityMode(int controlId, bool showAnswer)
        {
            var textBox = FindViewById<EditText>(controlId);
            if (textBox == null)
            {
                throw new ArgumentException(string.Format("UpdatePasswordVisibilityMode could not find control with id '{0}'.", controlId));
            }

            UIHelper.UpdatePasswordVisibilityMode(textBox, showAnswer);
        }

        protected void BindText(int controlId, INotifyPropertyChanged source, string propertyName, BindingMode bindingMode = BindingMode.OneWay)
        {
            var textControl = FindViewById<TextView>(controlId);
            if (textControl == null)
            {
                throw new ArgumentException(string.Format("BindText could not find control with id '{0}'.", controlId));
            }

            BindingHelper.BindText(textControl, ViewModel, propertyName);
        }

        protected void BindClick(int controlId, ICommand command)
        {
            var clickableControl = FindViewById<View>(controlId);
            if (clickableControl == null)
            {
                throw new ArgumentException(string.Format("BindClick could not find control with id '{0}'.", controlId));
            }

            BindingHelper.BindClick(clickableControl, command);
        }

        protected void BindClickableWithClickEnabler(int controlId, ICommand command, INotifyPropertyChanged source, string propertyName)
        {
            var clickableControl = FindViewById<Button>(controlId);
            if (clickableControl == null)
            {
                throw new ArgumentException(string.Format("BindClick could not find control with id '{0}'.", controlId));
            }

            BindingHelper.BindClickWithClickEnabler(clickableControl, command, source, propertyName);
        }

        protected void BindChecked(int controlId, INotifyPropertyChanged source, string propertyName, BindingMode bindingMode = BindingMode.TwoWay)
        {
            var checkedControl = FindViewById<CompoundButton>(controlId);
            if (checkedControl == null)
            {
                throw new ArgumentException(string.Format("BindChecked could not find control with id '{0}'.", controlId));
            }

            BindingHelper.BindChecked(checkedControl, source, propertyName, bindingMode);
        }

        protected virtual void InitializeActionBar()
        {
            // On API 11 and later the title goes on the action bar and its home button is enabled;
            // that button arrives in OnOptionsItemSelected as Android's Home id. Older systems
            // only set the window title.
            if (UIHelper.OsSupportsActionBar)
            {
                ActionBar.Title = ViewModel.CapitalizedSubHeader;
                ActionBar.SetHomeButtonEnabled(true);
            }
            else
            {
                //no support for action bar
                Title = ViewModel.CapitalizedSubHeader;
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // The Home item is added only when there is no action bar, because the action bar's
            // own home button covers it. LogScreen reuses the settings icon.
            if (ViewModel.ShowHomeCommand && (!UIHelper.OsSupportsActionBar))
            {
                AddMenuItem(menu, "Home", HomeMenuItemId, Resource.Drawable.home);
            }

            if (ViewModel.ShowSettingsCommand)
            {
                AddMenuItem(menu, "Settings", SettingsMenuItemId, Resource.Drawable.settings);
            }

            if (ViewModel.ShowLogScreenCommand)
            {
                AddMenuItem(menu, "LogScreen", LogScreenMenuItemId, Resource.Drawable.settings);
            }

            return base.OnCreateOptionsMenu(menu);
        }

        protected static void AddMenuItem(IMenu menu, string text, int id, int iconId)
        {
            // The id serves as both item id and order, so the items sort Home, Settings,
            // LogScreen.
            IMenuItem item = menu.Add(0, id, id, text);
            item.SetIcon(iconId);
            // the ShowAsAction call crashes on older API levels
            if (UIHelper.OsSupportsActionBar)
            {
                item.SetShowAsAction(ShowAsAction.IfRoom);
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Both the menu's Home item and the action bar's home button run HomeCommand. Each
            // handled case returns true so the event stops here, and other ids go to the base
            // handler.
            switch (item.ItemId)
            {
                case HomeMenuItemId:
                case global::Android.Resource.Id.Home:
                    ViewModel.HomeCommand.Execute(this);
                    return true;

                case SettingsMenuItemId:
                    ViewModel.SettingsCommand.Execute(this);
                    return true;

                case LogScreenMenuItemId:
                    ViewModel.LogScreenCommand.Execute(this);
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
