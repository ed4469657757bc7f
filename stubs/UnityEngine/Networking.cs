/*
 * Stand-in of Unity's web classes (not Unity's code): UnityWebRequest, WWW and WWWForm make real
 * HTTP requests with HttpClient. The setting UNITY_WEB_REDIRECT (for example
 * http://127.0.0.1:8080) sends every request to that base instead, keeping path and query, so no
 * run reaches a host the code names.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
    }

    /// <summary>A GET of the url; isDone turns true when the whole reply has arrived.</summary>
    public class WWW : IDisposable
    {
        readonly Task<byte[]> task;
        long expected = -1, received;

        public WWW(string url) { task = Fetch(WebSettings.Redirect(url)); }

        async Task<byte[]> Fetch(string url)
        {
            System.Threading.Interlocked.Increment(ref WebSettings.InFlight);
            try
            {
                return await Get(url);
            }
            finally
            {
                System.Threading.Interlocked.Decrement(ref WebSettings.InFlight);
            }
        }

        async Task<byte[]> Get(string url)
        {
            using (var response = await WebSettings.Client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead))
            {
                response.EnsureSuccessStatusCode();
                expected = response.Content.Headers.ContentLength ?? -1;
                var buffer = new System.IO.MemoryStream();
                using (var stream = await response.Content.ReadAsStreamAsync())
                {
                    var chunk = new byte[16384];
                    int n;
                    while ((n = await stream.ReadAsync(chunk, 0, chunk.Length)) > 0)
                    {
                        buffer.Write(chunk, 0, n);
                        received += n;
                    }
                }
                return buffer.ToArray();
            }
        }

        public bool isDone { get { return task.IsCompleted; } }

        public float progress { get { return task.IsCompleted ? 1f : expected > 0 ? (float)received / expected : 0f; } }

        public byte[] bytes { get { return task.IsCompletedSuccessfully ? task.Result : new byte[0]; } }

        /// <summary>Null while running or after success; else why the request failed.</summary>
        public string error { get { return task.IsCanceled ? "Request timeout" : task.IsFaulted ? task.Exception.GetBaseException().Message : null; } }

        public void Dispose() { }
    }

    internal static class WebSettings
    {
        internal static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        internal static int InFlight;

        internal static string Redirect(string url)
        {
            string target = Environment.GetEnvironmentVariable("UNITY_WEB_REDIRECT");
            if (string.IsNullOrEmpty(target)) return url;
            var uri = new Uri(url);
            return target.TrimEnd('/') + uri.PathAndQuery;
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] data = new byte[0];

        public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        readonly string url;
        readonly WWWForm form;
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();

        /// <summary>
        /// Unity's UnityWebRequest.Post attaches a DownloadHandlerBuffer by itself, but here this
        /// stays null until the caller sets it, and the reply body is then dropped.
        /// </summary>
        public DownloadHandler downloadHandler { get; set; }
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }

        UnityWebRequest(string url, WWWForm form)
        {
            this.url = url;
            this.form = form;
        }

        /// <summary>A POST of the form's fields, url-encoded.</summary>
        public static UnityWebRequest Post(string uri, WWWForm formData) { return new UnityWebRequest(uri, formData); }

        public void SetRequestHeader(string name, string value) { headers[name] = value; }

        /// <summary>
        /// Unity throws if a request is sent a second time, but each call here starts another POST
        /// and gives back a new operation.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation();
            _ = Send(op);
            return op;
        }

        async Task Send(UnityWebRequestAsyncOperation op)
        {
            System.Threading.Interlocked.Increment(ref WebSettings.InFlight);
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Post, WebSettings.Redirect(url))
                {
                    Content = new FormUrlEncodedContent(form.fields)
                };
                foreach (var h in headers) request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                using (var response = await WebSettings.Client.SendAsync(request))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync();
                    if (downloadHandler != null) downloadHandler.data = body;
                    if (response.IsSuccessStatusCode) result = Result.Success;
                    else
                    {
                        result = Result.ProtocolError;
                        error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                result = Result.ConnectionError;
                error = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host";
            }
            op.done = true;
            System.Threading.Interlocked.Decrement(ref WebSettings.InFlight);
        }

        public void Dispose() { }
    }
}
