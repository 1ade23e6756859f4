namespace Caltafen.uReset.Mobile.Reset
{
    /// <summary>
    /// The platform side of navigation: shows a page's screen and clears the platform's own
    /// history.
    /// </summary>
    public interface INavigator
    {
        void DisplayPage(ViewType viewType, bool movingBack);
        void ClearBackStack();
    }
}
