namespace Caltafen.uReset.Mobile.Reset.Android
{
    using AndroidApp = global::Android.App;
    using AndroidContent = global::Android.Content;
    using AndroidOS = global::Android.OS;
    using AndroidRuntime = global::Android.Runtime;
    using AndroidText = global::Android.Text;
    using AndroidViews = global::Android.Views;
    using AndroidWidget = global::Android.Widget;
    using AndroidInputMethods = global::Android.Views.InputMethods;
    using AndroidUtil = global::Android.Util;

    /// <summary>
    /// An EditText which sets the keyboards to use the singleline-version no matter which kind of keyboard that is being used.
    /// For instance: If user has a multiline keyboard installed, then we set it to not return the multiline keyboard.
    /// This does not prohibit the user from using a single line keyboard.
    /// 
    /// If the user has a multiline keyboard installed and you don't use this class, then a PasswordRuleLabel will wrongly be
    /// displayed (after ~ 200 milliseconds) telling the user that the password must not contain any characters.
    /// In order to fix this, you can set EditText.OnKeyBoardFocChanged, but that causes a wrong layout the first time the
    /// user selects it.
    /// 
    /// So these two input types should really be accomanied with using this class/components:
    /// InputTypes.TextVariationNormal
    /// InputTypes.TextVariationPassword
    /// </summary>
    public class NoNewlineEditText : AndroidWidget.EditText
    {
        /// <summary>
        /// Both constructors are needed so the view can be created in code and inflated from a
        /// layout.
        /// </summary>
        public NoNewlineEditText(AndroidContent.Context context) : base(context)
        {
        }

        public NoNewlineEditText(AndroidContent.Context context, AndroidUtil.IAttributeSet attributeSet) : base(context, attributeSet)
        {
        }

        public override AndroidInputMethods.IInputConnection OnCreateInputConnection(AndroidInputMethods.EditorInfo outAttrs)
        {
            AndroidInputMethods.IInputConnection ic = base.OnCreateInputConnection(outAttrs);
            // The low byte holds the IME action.
            int imeActions = (int)outAttrs.ImeOptions & 0x000000ff;
            // This is a bitwise test, not an equality test, so any action sharing a bit with Next
            // is replaced by Next.
            if ((imeActions & (int)AndroidInputMethods.ImeAction.Next) != 0)
            {
                // XOR with the extracted bits clears the action field before Next is set, so the
                // old bits do not mix in.
                outAttrs.ImeOptions ^= (AndroidInputMethods.ImeFlags)imeActions;
                outAttrs.ImeOptions |= (AndroidInputMethods.ImeFlags)AndroidInputMethods.ImeAction.Next;
            }

            // Clears the no-enter-action flag, so the keyboard shows the action key instead of a
            // newline.
            if ((outAttrs.ImeOptions & AndroidInputMethods.ImeFlags.NoEnterAction) != 0)
            {
                outAttrs.ImeOptions &= ~(AndroidInputMethods.ImeFlags.NoEnterAction);
            }

            return ic;
        }
    }
}
