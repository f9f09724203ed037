// Stand-in for Unity's WWW: a real HTTP request through System.Net.Http, started at once and
// finished in the background; a coroutine that yields it resumes once isDone.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private readonly Task task;
        private byte[] data = new byte[0];
        private string errorText;
        private Texture2D textureValue;

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            task = Fetch(url, postData, headers);
        }

        private async Task Fetch(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                HttpRequestMessage request = new HttpRequestMessage(postData == null ? System.Net.Http.HttpMethod.Get : System.Net.Http.HttpMethod.Post, url);
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                }
                if (headers != null)
                {
                    foreach (KeyValuePair<string, string> h in headers)
                    {
                        if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                        {
                            request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    }
                }
                using (HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false))
                {
                    data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                    {
                        errorText = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                errorText = e.Message;
            }
        }

        public string url { get; private set; }

        public bool isDone
        {
            get { return task.IsCompleted; }
        }

        public float progress
        {
            // Unity reports a fraction as data arrives, but this stub gives 0 until the request
            // completes and then 1. bytesDownloaded likewise stays 0 until then.
            get { return isDone ? 1f : 0f; }
        }

        public int bytesDownloaded
        {
            get { return isDone ? data.Length : 0; }
        }

        /// <summary>Null when the request succeeded.</summary>
        public string error
        {
            get { return isDone ? errorText : null; }
        }

        public byte[] bytes
        {
            get { return isDone ? data : new byte[0]; }
        }

        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(bytes); }
        }

        /// <summary>Images are not decoded: a blank placeholder texture.</summary>
        public Texture2D texture
        {
            get
            {
                if (textureValue == null)
                {
                    textureValue = new Texture2D(2, 2);
                }
                return textureValue;
            }
        }

        /// <summary>No asset bundle is ever built for this player, so none loads.</summary>
        public AssetBundle assetBundle
        {
            get { return null; }
        }

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            // The version is ignored and nothing is cached, so each call downloads again, unlike
            // Unity, which caches per version.
            return new WWW(url);
        }

        /// <summary>
        /// Empty here, so a running request is not aborted, unlike Unity's Dispose.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
