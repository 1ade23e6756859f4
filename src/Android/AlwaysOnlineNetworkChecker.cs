/*
 * Reports the network as always available: each call returns a task source already completed with
 * true, so awaiting it never waits.
 */
using System.Threading.Tasks;
using Caltafen.uReset;

namespace Caltafen.uReset.Mobile.Reset.Android
{
    public class AlwaysOnlineNetworkChecker : INetworkChecker
    {
        public TaskCompletionSource<bool> IsOnlineAsync()
        {
            var tcs = new TaskCompletionSource<bool>();
            tcs.SetResult(true);
            return tcs;
        }
    }
}
