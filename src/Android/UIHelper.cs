/*
 * Small Android helpers: one switches an EditText between masked and visible password input, and
 * the other tells whether the OS has an action bar.
 */
using global::Android.OS;
using global::Android.Text;
using global::Android.Widget;

namespace Caltafen.uReset.Mobile.Reset.Android
{
    public static class UIHelper
    {
        public static void UpdatePasswordVisibilityMode(EditText textBox, bool showAnswer)
        {
            // The selection is saved and restored around the InputType change so the caret stays
            // where the user left it.
            var selectionStart = textBox.SelectionStart;
            var selectionEnd = textBox.SelectionEnd;

            InputTypes inputMode = textBox.InputType;

            inputMode &= ~InputTypes.TextVariationVisiblePassword; // clear both bits regardless, as we don't want to guess what the original value was

            // With Android's values, a masked text field of 0x81 is cleared to 0x01, then becomes
            // 0x91 when shown or 0x81 again when hidden.
            if (showAnswer)
            {
                inputMode |= InputTypes.TextVariationVisiblePassword;
            }
            else
            {
                inputMode |= InputTypes.TextVariationPassword;
            }

            textBox.InputType = inputMode;
            textBox.SetSelection(selectionStart, selectionEnd);
        }

        public static bool OsSupportsActionBar
        {
            // Honeycomb is API level 11, the first level with an action bar.
            get { return Build.VERSION.SdkInt >= BuildVersionCodes.Honeycomb; }
        }
    }
}
