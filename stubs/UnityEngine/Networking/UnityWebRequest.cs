// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest: the real request runs on .NET's HttpClient off the frame loop; offline or past its timeout it ends with an error.
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Sends a GET through one shared HttpClient on a worker task and completes the returned
    /// operation from that task. Unlike Unity, which refuses a second Send on the same request,
    /// this stub starts another download each time Send is called.
    /// </summary>
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        readonly string url;
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        AsyncOperation operation;

        UnityWebRequest(string url)
        {
            this.url = url;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri);
        }

        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public string error { get; private set; }
        public bool isError { get { return error != null; } }

        public AsyncOperation Send()
        {
            operation = new AsyncOperation();
            if (timeout > 0)
            {
                cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
            }
            Task.Run(Run);
            return operation;
        }

        async Task Run()
        {
            try
            {
                using (var response = await client.GetAsync(url, cancel.Token))
                {
                    // An HTTP error status is no system error: the body is kept for the caller to read.
                    downloadHandler.data = await response.Content.ReadAsByteArrayAsync(cancel.Token);
                }
            }
            catch (OperationCanceledException)
            {
                error = "Request timeout";
            }
            catch (HttpRequestException e)
            {
                error = e.HttpRequestError == HttpRequestError.NameResolutionError ? "Cannot resolve destination host" : "Cannot connect to destination host";
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            operation.Complete();
        }

        public void Dispose()
        {
            cancel.Cancel();
        }
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; }

        public string text { get { return data == null ? string.Empty : Encoding.UTF8.GetString(data); } }
    }
}
