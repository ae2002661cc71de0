// Stand-in for the Unity engine's download machinery behind WWW and UnityWebRequest (no Unity here): reads file:// at once and runs http(s) requests in the background.
// The environment variable UNITY_STUB_WEB_BASE (e.g. "http://127.0.0.1:8080"), when set, replaces the scheme, host and port of every http(s) URL.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    internal sealed class WebFetch
    {
        static readonly HttpClient client = new HttpClient();

        public volatile bool done;
        public byte[] body;
        public string error;
        public long status;
        public readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        readonly AsyncOperation operation;

        // operation, when given, is marked done together with the fetch.
        public WebFetch(string url, string method, byte[] content, string contentType, bool keepBody, AsyncOperation operation)
        {
            this.operation = operation;
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                string path = url.Substring("file://".Length);
                if (File.Exists(path))
                    body = File.ReadAllBytes(path);
                else
                    error = "Couldn't open file " + path;
                Finish();
            }
            else if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                Task.Run(() => Request(Redirect(url), method, content, contentType, keepBody));
            }
            else
            {
                error = "Unsupported URL";
                Finish();
            }
        }

        static string Redirect(string url)
        {
            string baseUrl = Environment.GetEnvironmentVariable("UNITY_STUB_WEB_BASE");
            if (string.IsNullOrEmpty(baseUrl))
                return url;
            Uri uri = new Uri(url);
            return baseUrl.TrimEnd('/') + uri.PathAndQuery;
        }

        async Task Request(string url, string method, byte[] content, string contentType, bool keepBody)
        {
            try
            {
                using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), url))
                {
                    if (content != null)
                    {
                        request.Content = new ByteArrayContent(content);
                        request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                    }
                    using (HttpResponseMessage response = await client.SendAsync(request))
                    {
                        // An error status such as 404 only sets status. The error field stays null
                        // and the body is kept. Unity reports such a response as an error too.
                        // Here error is set only when the request throws, for example when the
                        // host cannot be reached.
                        status = (long)response.StatusCode;
                        foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers)
                            headers[h.Key] = string.Join(", ", h.Value);
                        foreach (KeyValuePair<string, IEnumerable<string>> h in response.Content.Headers)
                            headers[h.Key] = string.Join(", ", h.Value);
                        byte[] data = await response.Content.ReadAsByteArrayAsync();
                        if (keepBody)
                            body = data;
                    }
                }
            }
            catch (Exception e)
            {
                error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
            Finish();
        }

        void Finish()
        {
            done = true;
            if (operation != null)
                Volatile.Write(ref operation.done, true);
        }
    }
}
