/*
 * Reports online state through a TaskCompletionSource; callers await its Task property.
 */
using System.Threading.Tasks;

namespace Caltafen.uReset.Mobile.Reset
{
    public interface INetworkChecker
    {
        TaskCompletionSource<bool> IsOnlineAsync();
    }
}
