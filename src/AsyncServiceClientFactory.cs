/*
 * Builds asynchronous reset clients for a URL and gives each one the task scheduler captured when
 * the factory was created, so client callbacks run on that context.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
namespace Caltafen.uReset.Mobile.Reset
{
    public class AsyncServiceClientFactory : IResetClientFactory
    {
        private readonly TaskScheduler _taskScheduler;

        public AsyncServiceClientFactory()
        {
            // FromCurrentSynchronizationContext throws when the constructing thread has no
            // synchronization context, so the factory must be created on a thread that has one,
            // such as the UI thread.
            _taskScheduler = TaskScheduler.FromCurrentSynchronizationContext();
        }

        public IAsyncResetClient CreateAsyncResetClient(string url)
        {
            Tracer.LogEntrance(url);

            if (_taskScheduler == null)
            {
                throw new Exception("AsyncServiceClientFactory.Initialize must be called first.");
            }

            // Only an https scheme, in any letter case, turns on transport security; every other
            // URL is sent unsecured.
            var useSsl = url.StartsWith("https://", StringComparison.OrdinalIgnoreCase);
            var binding = new BasicHttpBinding
            {
                Name = "basicHttpBinding",
                MaxReceivedMessageSize = int.MaxValue,
                MaxBufferSize = int.MaxValue,
                Security =
                {
                    Mode = useSsl ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None,
                }
            };

            var timeout = TimeSpan.FromSeconds(30);
            binding.SendTimeout = timeout;
            binding.OpenTimeout = timeout;
            binding.ReceiveTimeout = timeout;

            var endpointAddress = new EndpointAddress(url);
            return Tracer.LogExit(new ResetClientProxy(binding, endpointAddress, _taskScheduler));
        }
    }
}
