// Stand-in for the Unity engine's WWW and WWWForm (no Unity here): file:// URLs are read from disk, http(s) is a real GET in the background; a coroutine that yields it waits until it is done.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace UnityEngine
{
    public class WWW : IEnumerator, IDisposable
    {
        readonly WebFetch fetch;

        public WWW(string url)
        {
            fetch = new WebFetch(url, "GET", null, null, true, null);
        }

        // Null when nothing was read (a missing file, a failed request).
        public byte[] bytes { get { return fetch.done ? fetch.body : null; } }

        // Form encoding: a space becomes '+'.
        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }

        object IEnumerator.Current { get { return null; } }

        bool IEnumerator.MoveNext()
        {
            return !fetch.done;
        }

        void IEnumerator.Reset()
        {
        }

        public void Dispose()
        {
        }
    }

    public class WWWForm
    {
        readonly StringBuilder data = new StringBuilder();
        readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>
        {
            { "Content-Type", "application/x-www-form-urlencoded" },
        };

        public void AddField(string fieldName, string value)
        {
            if (data.Length > 0)
                data.Append('&');
            data.Append(WWW.EscapeURL(fieldName)).Append('=').Append(WWW.EscapeURL(value));
        }

        public Dictionary<string, string> headers { get { return m_Headers; } }

        internal byte[] Body()
        {
            return Encoding.UTF8.GetBytes(data.ToString());
        }
    }
}
