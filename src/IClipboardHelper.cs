/*
 * Copies a string to the clipboard through an interface the host supplies.
 */
namespace Caltafen.uReset.Mobile.Reset
{
    public interface IClipboardHelper
    {
        void CopyTextToClipboard(string text);
    }
}
