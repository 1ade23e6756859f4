/*
 * Base activity that keeps each screen tied to the shared navigation state and routes keyboard
 * editor actions to handlers. OnCreate copies the navigator out of the shared NavigationController
 * onto the application. Like OnResume, it then makes this activity the navigator's current
 * context. OnResume also finishes the activity when the app-wide ShouldExit flag is set.
 * BindTextViewActionTo records a text view in a map and makes this activity its editor listener,
 * and OnEditorAction uses that map to click a button, run a delegate or execute a command.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using global::Android.App;
using global::Android.OS;
using global::Android.Views;
using global::Android.Views.InputMethods;
using global::Android.Widget;

namespace Caltafen.uReset.Mobile.Reset.Android.Activities
{
    public abstract class ActivityBase : global::Android.App.Activity, TextView.IOnEditorActionListener
    {
        /// <summary>
        /// Maps each bound text view to what its editor action triggers: a boxed int button id, an
        /// Action or an ICommand. Binding the same view again replaces the earlier entry.
        /// </summary>
        private readonly Dictionary<TextView, object> _textViewActionToButtonClickMapping = new Dictionary<TextView, object>();
        private readonly string _name;

        /// <summary>
        /// Both accessors cast Application and throw if it is not a PasswordResetApplication. The
        /// value is kept in a static on PasswordResetAndroidSingleton, so every activity in the
        /// process shares it.
        /// </summary>
        protected AndroidNavigationController AndroidNavigationController
        {
            get
            {
                var passwordResetApplication = Application as PasswordResetApplication;
                if (passwordResetApplication == null)
                {
                    throw new Exception("Application is not of type PasswordResetApplication");
                }
                return passwordResetApplication.AndroidNavigator;
            }
            set
            {
                var passwordResetApplication = Application as PasswordResetApplication;
                if (passwordResetApplication == null)
                {
                    throw new Exception("Application is not of type PasswordResetApplication");
                }
                passwordResetApplication.AndroidNavigator = value;
            }
        }

        protected ActivityBase(string name = null)
        {
            _name = name;
        }

        /// <summary>
        /// Returns the constructor's name when one was given, otherwise the default object string;
        /// the lifecycle log lines use it.
        /// </summary>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(_name))
                return _name;

            return base.ToString();
        }

        protected override void OnResume()
        {
            Tracer.Log("OnResume: {0}", ToString());
            AndroidNavigationController.CurrentContext = this;

            if (((PasswordResetApplication)Application).ShouldExit)
            {
                Tracer.Log("ShouldExit was true, so finishing {0} activity.", ToString());
                Finish();
            }

            // base.OnResume still runs after Finish, because Android requires the superclass call
            // on every resume.
            base.OnResume();
        }

        protected override void OnPause()
        {
            Tracer.Log("OnPause: {0}", ToString());

            base.OnPause();
        }

        protected override void OnCreate(Bundle bundle)
        {
            Tracer.Log("OnCreate: {0}", ToString());

            base.OnCreate(bundle);

            // The cast throws InvalidCastException if the shared controller's Navigator is some
            // other type; the setter then stores it process-wide.
            var navigationController = MobileApplicationServices.Instance.NavigationController;
            AndroidNavigationController = (AndroidNavigationController)navigationController.Navigator;
            AndroidNavigationController.CurrentContext = this;
        }

        public void BindTextViewActionTo(int textViewId, int buttonId, ImeAction keyboardAction = ImeAction.Next)
        {
            BindTextViewActionImpl(textViewId, buttonId, keyboardAction);
        }

        public void BindTextViewActionTo(int textViewId, Action actionToExecute, ImeAction keyboardAction = ImeAction.Next)
        {
            BindTextViewActionImpl(textViewId, actionToExecute, keyboardAction);
        }

        public void BindTextViewActionTo(int textViewId, ICommand command, ImeAction keyboardAction = ImeAction.Next)
        {
            BindTextViewActionImpl(textViewId, command, keyboardAction);
        }

        /// <summary>
        /// All three overloads end here with the payload boxed as object, and the type test in
        /// OnEditorAction decides how it runs. FindViewById must find the view, or setting
        /// ImeOptions throws.
        /// </summary>
        private void BindTextViewActionImpl(int textViewId, object actionData, ImeAction action)
        {
            var textView = FindViewById<TextView>(textViewId);
            textView.ImeOptions = action;
            textView.SetOnEditorActionListener(this);

            _textViewActionToButtonClickMapping[textView] = actionData;
        }

        public bool OnEditorAction(TextView textView, ImeAction actionId, KeyEvent e)
        {
            Tracer.Log("OnEditorAction ({0})");

            if (!_textViewActionToButtonClickMapping.ContainsKey(textView))
            {
                return false;
            }

            // The handler runs for any action id the keyboard sends, not only the one set in
            // ImeOptions.
            var actionData = _textViewActionToButtonClickMapping[textView];
            // Types are tested in this order. An int is a button id that is clicked like a tap, so
            // mapping the login button's id makes the keyboard action press that button. Any other
            // type runs nothing.
            if (actionData is int)
            {
                var button = FindViewById<Button>((int)actionData);
                button.PerformClick();
            }
            else if (actionData is Action)
            {
                (actionData as Action)();
            }
            else if (actionData is ICommand)
            {
                var command = actionData as ICommand;
                command.Execute(null);
            }

            // Returns false even after handling, so the event is not reported as consumed and the
            // keyboard's default behaviour for the action still happens.
            return false;
        }
    }
}
