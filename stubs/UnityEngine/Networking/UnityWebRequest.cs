// Stand-in for the Unity engine's UnityWebRequest with the old Send() API (no Unity here): a real HTTP request in the background; Send returns an operation a coroutine can wait on.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        readonly string url;
        readonly string method;
        readonly byte[] content;
        WebFetch fetch;

        // A GET without a download handler: only the headers are kept.
        public UnityWebRequest(string url) : this(url, "GET", null, null)
        {
        }

        UnityWebRequest(string url, string method, byte[] content, DownloadHandler downloadHandler)
        {
            this.url = url;
            this.method = method;
            this.content = content;
            this.downloadHandler = downloadHandler;
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest(uri, "POST", formData.Body(), new DownloadHandler());
        }

        public DownloadHandler downloadHandler { get; private set; }

        // The operation is done when the request is; a coroutine can yield it.
        public AsyncOperation Send()
        {
            AsyncOperation operation = new AsyncOperation();
            operation.done = false;
            fetch = new WebFetch(url, method, content, "application/x-www-form-urlencoded", downloadHandler != null, operation);
            if (downloadHandler != null)
                downloadHandler.fetch = fetch;
            return operation;
        }

        public bool isDone { get { return fetch != null && fetch.done; } }

        // Set when the request failed to get any answer.
        public string error { get { return isDone ? fetch.error : null; } }

        // Names compare without case; null until an answer came.
        public Dictionary<string, string> GetResponseHeaders()
        {
            return isDone && fetch.error == null ? fetch.headers : null;
        }
    }

    public class DownloadHandler
    {
        internal WebFetch fetch;

        public string text
        {
            get { return fetch != null && fetch.done && fetch.body != null ? System.Text.Encoding.UTF8.GetString(fetch.body) : null; }
        }
    }
}
