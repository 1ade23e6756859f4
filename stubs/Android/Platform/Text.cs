// Stand-in for the Android platform: Android.Text and Android.Text.Util, with only what the app
// uses. Written from the app's callers.
using System;
using Android.Widget;

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        ClassText = 0x00000001,
        ClassNumber = 0x00000002,
        TextVariationPassword = 0x00000080,
        TextVariationVisiblePassword = 0x00000090,
        TextFlagMultiLine = 0x00020000,
        TextFlagNoSuggestions = 0x00080000,
    }

    public class TextChangedEventArgs : EventArgs
    {
        internal TextChangedEventArgs(string text) => Text = text;

        /// <summary>The whole text after the change.</summary>
        public string Text { get; }
    }
}

namespace Android.Text.Util
{
    [Flags]
    public enum MatchOptions
    {
        WebUrls = 1,
    }

    public static class Linkify
    {
        /// <summary>Marks the text as links; the screen shows it as "link".</summary>
        public static bool AddLinks(TextView text, MatchOptions mask)
        {
            text.Linkified = true;
            return true;
        }
    }
}
