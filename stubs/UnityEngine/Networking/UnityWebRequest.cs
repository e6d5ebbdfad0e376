// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest: the real request runs on .NET's HttpClient off the frame loop; offline it ends with an error.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        UnityWebRequestAsyncOperation operation;
        volatile bool done;
        volatile bool disposed;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };
        }

        public string url { get; set; }
        public string method { get; set; }
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public Result result { get; private set; }
        public bool isDone { get { return done; } }
        public bool isNetworkError { get { return result == Result.ConnectionError; } }
        public bool isHttpError { get { return result == Result.ProtocolError; } }
        public bool isError { get { return isNetworkError; } }

        public void SetRequestHeader(string name, string value)
        {
            headers[name] = value;
        }

        public UnityWebRequestAsyncOperation Send()
        {
            return SendWebRequest();
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null)
            {
                throw new InvalidOperationException("UnityWebRequest has already been sent; its request cannot be changed");
            }
            operation = new UnityWebRequestAsyncOperation { webRequest = this };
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
                using (var request = new HttpRequestMessage(new HttpMethod(method), url))
                {
                    foreach (var header in headers)
                    {
                        request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                    using (var response = await client.SendAsync(request, cancel.Token))
                    {
                        byte[] body = await response.Content.ReadAsByteArrayAsync(cancel.Token);
                        responseCode = (long)response.StatusCode;
                        if (downloadHandler != null)
                        {
                            downloadHandler.data = body;
                        }
                        if (responseCode >= 400)
                        {
                            error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                            result = Result.ProtocolError;
                        }
                        else
                        {
                            result = Result.Success;
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                Fail(disposed ? "Request aborted" : "Request timeout");
            }
            catch (HttpRequestException e)
            {
                Fail(e.HttpRequestError == HttpRequestError.NameResolutionError ? "Cannot resolve destination host" : "Cannot connect to destination host");
            }
            catch (Exception e)
            {
                Fail(e.Message);
            }
            done = true;
            operation.progressValue = 1f;
            operation.Complete();
        }

        void Fail(string message)
        {
            error = message;
            result = Result.ConnectionError;
        }

        public void Dispose()
        {
            if (!disposed)
            {
                disposed = true;
                if (!done)
                {
                    cancel.Cancel();
                }
            }
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; }

        public string text { get { return data == null ? string.Empty : Encoding.UTF8.GetString(data); } }
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }
}
