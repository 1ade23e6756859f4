namespace Caltafen.uReset.Mobile.Reset
{
    /// <summary>
    /// The page that a network-checked command reports its state and errors to.
    /// </summary>
    public interface INetworkErrorHandler
    {
        bool IsLoading { get; set; }
        string ErrorMessage { get; set; }
        void InvokeNetworkError();
    }
}
