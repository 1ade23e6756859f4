/*
 * Security-question screen that shows the current question, takes a typed answer and sends it with
 * the go button or the keyboard action. The show-answer checkbox toggles whether the answer is
 * masked, both at creation and whenever the view model's ShowAnswer changes. The view model's
 * LeavingQuestion and EnterQuestion events drive slide-out and slide-in animations on the question
 * text. The text itself is replaced only when the enter animation starts.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Views.Animations;
using Android.Content.PM;
using ViewModel = Caltafen.uReset.Mobile.Reset.ViewModel;

namespace Caltafen.uReset.Mobile.Reset.Android.Activities
{
    [Activity(WindowSoftInputMode = SoftInput.StateVisible, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class QuestionsActivity : PageActivityBase<ViewModel.QuestionsViewModel>
    {
        
        /// <summary>
        /// The question view and both animations are cached in OnCreateImpl so the event handlers
        /// can reuse them.
        /// </summary>
        private TextView _questionControl;
        private global::Android.Views.Animations.Animation _questionEnterAnimation;
        private global::Android.Views.Animations.Animation _questionLeaveAnimation;

        protected override global::Android.Widget.TextView ErrorTextView
        {
            get { return FindViewById<TextView>(Resource.Id.errorTextView); }
        }

        protected override int LayoutId
        {
            get { return Resource.Layout.QuestionsControls; }
        }

        protected override ViewModel.QuestionsViewModel CreateViewModelImpl()
        {
            return (ViewModel.QuestionsViewModel)NavigationController.GetVM(ViewType.Questions);
        }

        protected override void OnCreateImpl()
        {
            Tracer.LogEntrance();

            _questionControl = FindViewById<TextView>(Resource.Id.currentQuestion);

            BindText(Resource.Id.currentQuestion, ViewModel, PropertyNameHelpers.PropertyName(() => ViewModel.CurrentQuestion), BindingMode.OneWay);

            // The answer box is bound both ways, so the typed answer is what the go button sends.
            BindText(Resource.Id.answerTextBox, ViewModel, PropertyNameHelpers.PropertyName(() => ViewModel.CurrentAnswer), BindingMode.TwoWay);

            BindClickableWithClickEnabler(Resource.Id.goButton, ViewModel.SendAnswerToServerCommand, ViewModel, PropertyNameHelpers.PropertyName(() => ViewModel.CanExecute));

            BindChecked(Resource.Id.showAnswerCheckbox, ViewModel, PropertyNameHelpers.PropertyName(() => ViewModel.ShowAnswer), BindingMode.TwoWay);


            _questionEnterAnimation = global::Android.Views.Animations.AnimationUtils.LoadAnimation(this, Resource.Animation.question_from_left);
            _questionLeaveAnimation = global::Android.Views.Animations.AnimationUtils.LoadAnimation(this, Resource.Animation.question_to_right);

            // Applies the initial masking here, because the property-change hook reacts only to
            // later changes and is not attached until OnResume.
            ToggleShowAnswer(ViewModel.ShowAnswer);

            BindTextViewActionTo(Resource.Id.answerTextBox, ViewModel.SendAnswerToServerCommand);

            SetUpAnimationHandlers();

            Tracer.LogExit();
        }
        
        /// <summary>
        /// Reached for every property other than IsLoading and ErrorMessage; only ShowAnswer is
        /// acted on.
        /// </summary>
        protected override void ViewModelPropertyChanged(ViewModel.QuestionsViewModel viewModel, string propertyName)
        {
            if (propertyName == PropertyNameHelpers.PropertyName(() => ViewModel.ShowAnswer))
            {
                ToggleShowAnswer(viewModel.ShowAnswer);
            }
        }

        private void ToggleShowAnswer(bool showAnswer)
        {
            UpdatePasswordVisibilityMode(Resource.Id.answerTextBox, showAnswer);
        }

        /// <summary>
        /// The leave animation runs first; if the next question arrives while it is still running,
        /// the enter animation waits until the leave animation ends, and otherwise starts at once.
        /// </summary>
        private void SetUpAnimationHandlers()
        {
            ViewModel.LeavingQuestion += delegate
            {
                _questionControl.StartAnimation(_questionLeaveAnimation);
            };

            ViewModel.EnterQuestion += delegate
            {
                // The leave animation is still running, so the enter step waits for its end event
                // instead of cutting it short.
                if (_questionLeaveAnimation.HasStarted && !_questionLeaveAnimation.HasEnded)
                {
                    _questionLeaveAnimation.AnimationEnd += QuestionLeaveAnimationEnded;
                    return;
                }

                PerformQuestionEnterAnimation();
            };
        }

        private void QuestionLeaveAnimationEnded(object sender, global::Android.Views.Animations.Animation.AnimationEndEventArgs e)
        {
            // The handler is detached from the view's running animation before the enter animation
            // replaces it.
            _questionControl.Animation.AnimationEnd -= QuestionLeaveAnimationEnded;

            PerformQuestionEnterAnimation();
        }

        private void PerformQuestionEnterAnimation()
        {
            // The new text is set only now, so the old question stays visible while it slides out.
            _questionControl.Text = ViewModel.CurrentQuestion;
            _questionControl.StartAnimation(_questionEnterAnimation);
        }

        protected override void OnResume()
        {
            base.OnResume();

            // When the view model has no question yet, the page at the current stack frame's
            // SubIndex is shown. The caret then goes to the end of the answer box.
            if (string.IsNullOrEmpty(ViewModel.CurrentQuestion))
                ViewModel.DisplayPage(NavigationController.CurrentStackFrame.SubIndex);

            MoveCursorToLastPosition(Resource.Id.answerTextBox);
        }
    }
}
