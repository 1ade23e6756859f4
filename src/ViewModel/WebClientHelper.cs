 #pragma warning disable CS0618
 #pragma warning disable CA1416
namespace Caltafen.uReset.Mobile.Reset.ViewModel
{
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Runtime.Serialization.Json;
    using System.Threading;
    using System.Threading.Tasks;

    public class WebClientHelper : IWebClientHelper
    {
        /// <summary>
        /// Milliseconds, so 15 seconds: the wait limit after which TimeoutCallback aborts the
        /// request.
        /// </summary>
        private const int TimeOut = 15000;

        public Task<string> Get(string address, Action<Task<string>> continuation) {
            Tracer.LogEntrance(address);

            var tcs = new TaskCompletionSource<string>();
            // Created outside the try, so an invalid address throws to the caller instead of
            // faulting the task.
            var request = (HttpWebRequest)WebRequest.Create(address);

            try {
                using (var signal = new ManualResetEvent(false)) {
                    // The wait is on the async result's handle. If the response has not completed
                    // within TimeOut, TimeoutCallback aborts the request, EndGetResponse then
                    // throws and the callback still runs. executeOnlyOnce is true, so the timeout
                    // callback fires at most once.
                    ThreadPool.RegisterWaitForSingleObject(
                    request.BeginGetResponse(iar => {
                        HttpWebResponse response = null;
                        try {
                            // HttpWebRequest reports error status codes as exceptions, so they
                            // fault the task just as network errors do.
                            response = (HttpWebResponse)request.EndGetResponse(iar);
                            using (var sr = new StreamReader(response.GetResponseStream())) {
                                tcs.TrySetResult(sr.ReadToEnd());
                            }
                        }
                        catch (Exception exc) {
                            tcs.TrySetException(exc);
                        }
                        finally {
                            if (response != null) {
                                response.Close();
                            }

                            ((ManualResetEvent)iar.AsyncState).Set();
                        }
                    }, signal).AsyncWaitHandle,
                    TimeoutCallback, request, TimeOut, true);
                    // Blocks until the callback finishes, at most about TimeOut plus the time the
                    // abort takes; the event is disposed only after that.
                    signal.WaitOne();
                }
            }
            catch (Exception e) {
                tcs.SetException(e);
            }

            // FromCurrentSynchronizationContext throws if the calling thread has no
            // synchronization context, so Get must be called from a thread that has one, such as
            // the UI thread. The continuation is queued there even though the task is already
            // complete, and the task returned is the original, not the continuation.
            tcs.Task.ContinueWith(continuation, TaskScheduler.FromCurrentSynchronizationContext());

            Tracer.LogExit();
            return tcs.Task;
        }

        public async Task<T> GetAsync<T>(Uri uri) where T : class {
             try {
                // The handler and client are created per call and disposed when the method
                // returns.
                using var handler = new HttpClientHandler();
                using var client = new HttpClient(handler);
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                var response = await client.SendAsync(request);
                // Any non-success status returns null instead of throwing; transport failures
                // still throw.
                if (!response.IsSuccessStatusCode) {
                    return null;
                }

                using (var jsonAsStream = await response.Content.ReadAsStreamAsync()) {
                    return DeserializeFromStream<T>(jsonAsStream);
                }
            }
            catch (Exception) {
                // Rethrows unchanged, keeping the original stack trace.
                throw;
            }

        }

        /// <summary>
        /// The as cast turns a JSON null, or an object of another type, into null.
        /// </summary>
        private static T DeserializeFromStream<T>(Stream stream) where T : class {
            var serializer = new DataContractJsonSerializer(typeof(T));
            return serializer.ReadObject(stream) as T;
        }

        private static void TimeoutCallback(object state, bool timedOut) {
            Tracer.LogEntrance();
            // timedOut is false when the response completed first, and then nothing is done;
            // otherwise the request passed as state is aborted.
            if (timedOut) {
                ((HttpWebRequest)state).Abort();
            }

            Tracer.LogExit();
        }
    }
}
