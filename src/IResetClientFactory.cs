/*
 * Makes an IAsyncResetClient for the server at the given URL.
 */
namespace Caltafen.uReset.Mobile.Reset
{
    public interface IResetClientFactory
    {
        IAsyncResetClient CreateAsyncResetClient(string url);
    }
}
