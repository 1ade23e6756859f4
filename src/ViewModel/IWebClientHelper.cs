/*
 * Fetches an address as text with a continuation, or a Uri as a typed object.
 */
namespace Caltafen.uReset.Mobile.Reset.ViewModel
{
    using System;
    using System.Threading.Tasks;

    public interface IWebClientHelper
    {
        Task<string> Get(string address, Action<Task<string>> continuation);
        Task<T> GetAsync<T>(Uri uri) where T : class;
    }
}
