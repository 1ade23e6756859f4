/*
 * Puts a string on the Android system clipboard as a plain-text clip, using the Context given at
 * construction to get the ClipboardManager service.
 */
namespace Caltafen.uReset.Mobile.Reset.Android
{
    using AndroidApp = global::Android.App;
    using AndroidContent = global::Android.Content;
    using AndroidViews = global::Android.Views;
    using AndroidWidget = global::Android.Widget;
    using AndroidOS = global::Android.OS;
    using AndroidText = global::Android.Text;

    public class AndroidClipboardHelper : IClipboardHelper
    {
        private readonly AndroidContent.Context _context;

        public AndroidClipboardHelper(AndroidContent.Context context)
        {
            _context = context;
        }

        public void CopyTextToClipboard(string text)
        {
            Tracer.LogEntrance();
            var clipboardManager = (AndroidContent.ClipboardManager)_context.GetSystemService(AndroidContent.Context.ClipboardService);
            // The first argument is only the clip's label and the text is the content. Assigning
            // PrimaryClip replaces whatever the clipboard held before.
            var clip = AndroidContent.ClipData.NewPlainText("SPR-Copied-Text", text);
            clipboardManager.PrimaryClip = clip;
            Tracer.LogExit();
        }
    }
}
