// Stand-in for BestHTTP's HTTPRequest/HTTPResponse/HTTPMethods: real HTTP via System.Net.Http; the request is the coroutine callers yield on until the reply or failure is in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace BestHTTP
{
    public enum HTTPMethods
    {
        Get,
        Post
    }

    public sealed class HTTPResponse
    {
        internal HTTPResponse(int statusCode, byte[] data)
        {
            StatusCode = statusCode;
            DataAsText = System.Text.Encoding.UTF8.GetString(data);
        }

        public int StatusCode { get; private set; }

        public string DataAsText { get; private set; }
    }

    /// <summary>
    /// Offers no constructor that takes a callback, unlike BestHTTP, so the outcome is read from
    /// Response and Exception.
    /// </summary>
    public sealed class HTTPRequest : IEnumerator
    {
        private static readonly HttpClient client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
        private readonly Uri uri;
        private readonly HTTPMethods method;
        private readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
        private readonly CancellationTokenSource cancel = new CancellationTokenSource();
        private Task task;

        public HTTPRequest(Uri uri) : this(uri, HTTPMethods.Get)
        {
        }

        public HTTPRequest(Uri uri, HTTPMethods methodType)
        {
            this.uri = uri;
            method = methodType;
            Timeout = TimeSpan.FromSeconds(60);
        }

        public byte[] RawData { get; set; }

        public TimeSpan Timeout { get; set; }

        /// <summary>Null until a reply has arrived; stays null on a failure.</summary>
        public HTTPResponse Response { get; private set; }

        /// <summary>The transport failure (no connection, timeout, abort), or null.</summary>
        public Exception Exception { get; private set; }

        public void AddHeader(string name, string value)
        {
            headers.Add(new KeyValuePair<string, string>(name, value));
        }

        /// <summary>The first value of a header this request carries, or null.</summary>
        public string GetFirstHeaderValue(string name)
        {
            foreach (KeyValuePair<string, string> h in headers)
            {
                if (string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase))
                {
                    return h.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns nothing, whereas BestHTTP's Send returns the request. The Timeout in force at
        /// this call applies, counted from here.
        /// </summary>
        public void Send()
        {
            cancel.CancelAfter(Timeout);
            task = Run();
        }

        private async Task Run()
        {
            try
            {
                HttpRequestMessage request = new HttpRequestMessage(method == HTTPMethods.Post ? System.Net.Http.HttpMethod.Post : System.Net.Http.HttpMethod.Get, uri);
                if (RawData != null)
                {
                    request.Content = new ByteArrayContent(RawData);
                }
                foreach (KeyValuePair<string, string> h in headers)
                {
                    if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                    {
                        request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                }
                using (HttpResponseMessage response = await client.SendAsync(request, cancel.Token).ConfigureAwait(false))
                {
                    byte[] data = await response.Content.ReadAsByteArrayAsync(cancel.Token).ConfigureAwait(false);
                    Response = new HTTPResponse((int)response.StatusCode, data);
                }
            }
            catch (OperationCanceledException)
            {
                Exception = new TimeoutException("Request to " + uri + " timed out or was aborted");
            }
            catch (Exception e)
            {
                Exception = e;
            }
        }

        public void Abort()
        {
            cancel.Cancel();
        }

        public bool MoveNext()
        {
            return task != null && !task.IsCompleted;
        }

        public object Current
        {
            get { return null; }
        }

        public void Reset()
        {
        }
    }
}
