using Android.Content;

namespace Caltafen.uReset.Mobile.Reset.Android
{
    /// <summary>
    /// Gives the context that screens and the browser are started from.
    /// </summary>
    public interface IContextProvider
    {
        Context CurrentContext { get; }
    }
}
