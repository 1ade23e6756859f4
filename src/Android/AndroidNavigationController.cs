/*
 * Maps each screen kind to an Android activity class and switches screens by starting that
 * activity from the current context, then finishing the context's own activity. The constructor
 * fills the table once; DisplayPage reads it to build the intent, and
 * DoesActivityMatchViewTypeInSession reads it to compare a running activity with the screen a
 * session expects. CurrentContext is also shared with other components through IContextProvider,
 * so whatever value is set there is both the launcher of the next screen and the activity that
 * gets closed.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.App;
using Android.OS;
using Caltafen.uReset;
using Caltafen.uReset.Mobile.Reset.Android.Activities;

namespace Caltafen.uReset.Mobile.Reset.Android
{
    public class AndroidNavigationController : INavigator, IContextProvider
    {
        /// <summary>
        /// Screen kind to activity class; each kind holds exactly one class, and a later Register
        /// for the same kind replaces the earlier one.
        /// </summary>
        private readonly Dictionary<ViewType, Type> _views;
        /// <summary>
        /// Must be an Activity by the time DisplayPage runs, since that activity is finished after
        /// the new one starts.
        /// </summary>
        public Context CurrentContext { get; set; }

        public AndroidNavigationController(Context context)
        {
            CurrentContext = context;
            _views = new Dictionary<ViewType, Type>();
            Register(ViewType.Login, typeof(LoginActivity));
            Register(ViewType.Introduction, typeof(IntroductionActivity));
            Register(ViewType.InitialConfiguration, typeof(InitialConfigurationActivity));
            Register(ViewType.ValidationCode, typeof(VerificationCodeActivity));
            Register(ViewType.Questions, typeof(QuestionsActivity));
            Register(ViewType.PassphraseOrRules, typeof(PassphraseOrRulesActivity));
            Register(ViewType.ResetWithRules, typeof(ResetWithRulesActivity));
            Register(ViewType.ResetWithPassphrase, typeof(ResetWithPassphraseActivity));
            Register(ViewType.ResetOrUnlock, typeof(ResetOrUnlockActivity));
            Register(ViewType.ResetCompleted, typeof(ResetCompletedActivity));
            Register(ViewType.UnlockCompleted, typeof(UnlockCompletedActivity));
            Register(ViewType.Settings, typeof(SettingsActivity));
            Register(ViewType.LogScreen, typeof(LogActivity));
        }

        /// <summary>
        /// Defaults to true and turns false only when the release string has at least two
        /// dot-separated parts and a numeric first part below 5: "4.4.2" gives 4 and false, "6.0"
        /// gives true, while a single-part "11", a non-numeric first part or a thrown exception all
        /// keep true. Only the parsed path reaches the log line.
        /// </summary>
        private static bool IsAndroid5OrNewer()
        {
            bool result = true;

            try
            {
                var androidVersionParts = Build.VERSION.Release.Split('.');
                if (androidVersionParts.Length < 2)
                {
                    return result;
                }

                var firstVersionPart = androidVersionParts[0];
                Int32 androidMainVersion = 0;
                if (!Int32.TryParse(firstVersionPart, out androidMainVersion))
                {
                    return result;
                }

                result = androidMainVersion >= 5;
            }
            catch(System.Exception)
            {
                return result;
            }

            Tracer.Log("IsAndroid5OrNewer: '{0}'", result);
            return result;
        }

        /// <summary>
        /// movingBack appears only in the failure log; flags and the finish step are the same
        /// either way. An unregistered kind throws before any intent is built.
        /// </summary>
        public void DisplayPage(ViewType viewType, bool movingBack)
        {
            Tracer.LogEntrance(viewType);
            if (!this._views.ContainsKey(viewType))
            {
                throw Tracer.LogExit(new Exception($"The view type {viewType.ToString()} has not been registered."));
            }

            var activityType = this._views[viewType];
            
            Tracer.Log(string.Format("Activity Type: {0}", activityType));

            var intent = new Intent(CurrentContext, activityType);
            // ClearTop pops any activities above an existing instance; ClearTask, which holds only
            // together with NewTask, is added when the version check passes, so the new screen
            // starts a fresh task.
            var flags = ActivityFlags.ClearTop;
            if (IsAndroid5OrNewer())
            {
                flags |= ActivityFlags.ClearTask | ActivityFlags.NewTask;
            }

            intent.SetFlags(flags);
            try
            {
                CurrentContext.StartActivity(intent);
            }
            catch(global::Android.Util.AndroidRuntimeException e)
            {
                Tracer.Log("CurrentContext.StartActivity({0} ({1})) failed: '{2}'", viewType, movingBack, e.Message);
                // Rethrowing here means the current activity is not finished when the start fails,
                // so the user stays on the old screen.
                throw;
            }

            // This check comes after StartActivity, so a context that is not an Activity still
            // launches the new screen before the exception is thrown.
            var curActivity = CurrentContext as Activity;
            if (curActivity == null)
            {
                throw Tracer.LogExit(new Exception($"The current context was not of type Activity."));
            }

            // Finishing the launching activity removes it from the back stack, on top of whatever
            // the intent flags already cleared.
            curActivity.Finish();
            Tracer.LogExit();
        }

        /// <summary>
        /// Does nothing; old screens leave the back stack through Finish and the intent flags in
        /// DisplayPage.
        /// </summary>
        public void ClearBackStack()
        {
        }

        /// <summary>
        /// A kind with no registered activity throws rather than returning false; the comparison is
        /// exact type equality, so a subclass of the registered activity does not match.
        /// </summary>
        public bool DoesActivityMatchViewTypeInSession(Type currentActivityType, ViewType viewTypeFromResetSession)
        {
            Type typeFromResetSession;

            if(!_views.TryGetValue(viewTypeFromResetSession, out typeFromResetSession))
            {
                throw new InvalidOperationException(String.Format("Expected to find a view of type: '{0}'", viewTypeFromResetSession));
            }

            return typeFromResetSession == currentActivityType;
        }

        /// <summary>
        /// Adds or replaces, so registering a kind twice never throws and keeps the later activity.
        /// </summary>
        private void Register(ViewType type, Type activity)
        {
            if (this._views.ContainsKey(type))
            {
                this._views[type] = activity;
            }
            else
            {
                this._views.Add(type, activity);
            }
        }
    }
}
