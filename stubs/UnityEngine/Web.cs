// Stand-in for Unity's WWW and UnityEngine.Networking.UnityWebRequest: real HTTP and file:// reads on a worker thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    internal static class WebFetch
    {
        internal class Result
        {
            public byte[] bytes = new byte[0];
            public string error;
            public long code;
        }

        // Never throws: a bad URL, a missing file or a failed request comes back as an error.
        internal static Result Run(string url, string method, byte[] body, Dictionary<string, string> headers)
        {
            var r = new Result();
            try
            {
                if (url != null && url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
                {
                    string path = url.Substring(5);
                    while (path.StartsWith("//")) path = path.Substring(1);
                    if (!File.Exists(path)) path = Uri.UnescapeDataString(path);
                    if (!File.Exists(path)) { r.error = "Couldn't open file " + path; return r; }
                    r.bytes = File.ReadAllBytes(path);
                    r.code = 200;
                    return r;
                }
                Uri uri;
                if (url == null || !Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
                {
                    r.error = "Malformed URL: " + url;
                    return r;
                }
                var req = (HttpWebRequest)WebRequest.Create(uri);
                req.Method = method;
                req.Timeout = 60000;
                if (headers != null)
                    foreach (var h in headers)
                    {
                        if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) req.ContentType = h.Value;
                        else req.Headers[h.Key] = h.Value;
                    }
                if (body != null)
                {
                    if (req.ContentType == null) req.ContentType = "application/x-www-form-urlencoded";
                    using (var s = req.GetRequestStream()) s.Write(body, 0, body.Length);
                }
                HttpWebResponse resp;
                try { resp = (HttpWebResponse)req.GetResponse(); }
                catch (WebException e)
                {
                    resp = e.Response as HttpWebResponse;
                    if (resp == null) { r.error = e.Message; return r; }
                }
                using (resp)
                using (var s = resp.GetResponseStream())
                using (var m = new MemoryStream())
                {
                    s.CopyTo(m);
                    r.bytes = m.ToArray();
                    r.code = (long)resp.StatusCode;
                    if (r.code >= 400) r.error = r.code + " " + resp.StatusDescription;
                }
            }
            catch (Exception e) { r.error = e.Message; }
            return r;
        }

        internal static string Text(byte[] b)
        {
            int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
            return Encoding.UTF8.GetString(b, skip, b.Length - skip);
        }
    }

    public class WWW : CustomYieldInstruction
    {
        readonly Thread m_Thread;
        volatile WebFetch.Result m_Result;

        public WWW(string url)
        {
            this.url = url;
            m_Thread = new Thread(() => m_Result = WebFetch.Run(url, "GET", null, null)) { IsBackground = true };
            m_Thread.Start();
        }

        public string url { get; private set; }
        public bool isDone => m_Result != null;
        /// <summary>
        /// Progress here jumps straight from 0 to 1 when the fetch ends, while Unity's WWW reports
        /// fractions of the download as it goes.
        /// </summary>
        public float progress => isDone ? 1 : 0;
        public override bool keepWaiting => !isDone;

        // Reading a result before the download ends waits for it.
        WebFetch.Result Result
        {
            get
            {
                if (m_Result == null) m_Thread.Join();
                return m_Result;
            }
        }

        public string error => Result.error;
        public byte[] bytes => Result.bytes;
        public int size => Result.bytes.Length;
        public string text => WebFetch.Text(Result.bytes);

        // A new texture each time; an 8x8 one when the data is not an image.
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(8, 8);
                t.LoadImage(Result.bytes);
                return t;
            }
        }

        // Length estimated as a 128 kbit/s stream at 44.1 kHz.
        public AudioClip audioClip => AudioClip.Create(Path.GetFileNameWithoutExtension(url ?? ""), (int)(Result.bytes.Length / 16000.0 * 44100), 2, 44100, false);
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] m_Data;
        public byte[] data => m_Data;
        public string text => m_Data == null ? null : WebFetch.Text(m_Data);
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();
        byte[] m_Body;
        UnityWebRequestAsyncOperation m_Op;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
            downloadHandler = new DownloadHandlerBuffer();
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET");

        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            var sb = new StringBuilder();
            foreach (var f in formFields)
                sb.Append(sb.Length > 0 ? "&" : "").Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value ?? ""));
            return new UnityWebRequest(uri, "POST") { m_Body = Encoding.UTF8.GetBytes(sb.ToString()) };
        }

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone => m_Op != null && m_Op.isDone;
        public bool isNetworkError => isDone && error != null && responseCode == 0;
        public bool isHttpError => isDone && responseCode >= 400;
        public bool isError => isNetworkError;

        public void SetRequestHeader(string name, string value) { m_Headers[name] = value; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // A second call hands back the first operation here, while Unity throws an
            // InvalidOperationException when a request that was already sent is sent again.
            if (m_Op != null) return m_Op;
            m_Op = new UnityWebRequestAsyncOperation { webRequest = this };
            new Thread(() =>
            {
                var r = WebFetch.Run(url, method, m_Body, m_Headers);
                responseCode = r.code;
                error = r.error;
                if (downloadHandler != null) downloadHandler.m_Data = r.bytes;
                m_Op.progress = 1;
                m_Op.isDone = true;
            }) { IsBackground = true }.Start();
            return m_Op;
        }

        public AsyncOperation Send() => SendWebRequest();
        /// <summary>
        /// Dispose does nothing in this stub, while Unity's frees the request's native resources.
        /// </summary>
        public void Dispose() { }
    }
}
