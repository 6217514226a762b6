// Replacement for BestHTTP's HTTPRequest: real HTTP on a worker thread (HttpWebRequest), callbacks on the main thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using PluginsSupport;

namespace BestHTTP
{
    /// <summary>
    /// This stub has only Get and Post, unlike BestHTTP, whose HTTPMethods also includes Head, Put,
    /// Delete and others.
    /// </summary>
    public enum HTTPMethods { Get, Post }

    public enum HTTPRequestStates { Initial, Queued, Processing, Finished, Error, Aborted, ConnectionTimedOut, TimedOut }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public delegate void OnUploadProgressDelegate(HTTPRequest originalRequest, long uploaded, long uploadLength);

    public class HTTPRequest
    {
        public Uri Uri { get; private set; }
        public HTTPMethods MethodType { get; private set; }
        public HTTPRequestStates State { get; private set; }
        public HTTPResponse Response { get; private set; }
        public Exception Exception { get; private set; }
        public OnRequestFinishedDelegate Callback { get; set; }
        public OnUploadProgressDelegate OnUploadProgress;
        public TimeSpan Timeout = HTTPManager.RequestTimeout;
        public TimeSpan ConnectTimeout = HTTPManager.ConnectTimeout;

        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        readonly List<FilePart> files = new List<FilePart>();
        readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        volatile HttpWebRequest web;
        volatile bool aborted;

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback) { }

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = methodType;
            Callback = callback;
        }

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public void AddBinaryData(string fieldName, byte[] content, string fileName = null, string mimeType = null)
        {
            files.Add(new FilePart { Field = fieldName, Data = content, FileName = fileName, Mime = mimeType });
        }

        public void SetHeader(string name, string value)
        {
            headers[name] = value;
        }

        public HTTPRequest Send()
        {
            PluginHost.Ensure();
            State = HTTPRequestStates.Queued;
            // Every Send gets its own thread at once instead of waiting in HTTPManager's request
            // queue as in BestHTTP. Here only ServicePointManager's connection limit holds
            // requests back.
            new Thread(Run) { IsBackground = true, Name = "BestHTTP " + Uri }.Start();
            return this;
        }

        public void Abort()
        {
            aborted = true;
            var w = web;
            if (w != null) w.Abort();
        }

        void Run()
        {
            bool connected = false;
            try
            {
                State = HTTPRequestStates.Processing;
                var req = (HttpWebRequest)WebRequest.Create(Uri);
                web = req;
                if (aborted) throw new WebException("aborted", WebExceptionStatus.RequestCanceled);
                req.Method = MethodType == HTTPMethods.Post ? "POST" : "GET";
                req.Timeout = (int)(ConnectTimeout + Timeout).TotalMilliseconds;
                req.ReadWriteTimeout = (int)Timeout.TotalMilliseconds;
                string contentType;
                headers.TryGetValue("Content-Type", out contentType);
                foreach (var h in headers)
                    if (!h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) req.Headers[h.Key] = h.Value;
                if (MethodType == HTTPMethods.Post)
                {
                    byte[] body;
                    bool multipart = files.Count > 0 && (contentType == null || contentType.StartsWith("multipart/form-data"));
                    if (multipart)
                    {
                        string boundary = Form.NewBoundary();
                        body = Form.Multipart(fields, files, boundary);
                        contentType = "multipart/form-data; boundary=" + boundary;
                    }
                    else
                    {
                        body = Form.UrlEncoded(fields);
                        if (contentType == null) contentType = "application/x-www-form-urlencoded";
                    }
                    req.ContentType = contentType;
                    req.ContentLength = body.Length;
                    using (var s = req.GetRequestStream())
                    {
                        connected = true;
                        for (int at = 0; at < body.Length;)
                        {
                            int n = Math.Min(65536, body.Length - at);
                            s.Write(body, at, n);
                            at += n;
                            var progress = OnUploadProgress;
                            long done = at;
                            if (progress != null) PluginHost.Post(() => progress(this, done, body.Length));
                        }
                    }
                }
                HttpWebResponse resp;
                try { resp = (HttpWebResponse)req.GetResponse(); }
                catch (WebException e)
                {
                    if (e.Response == null) throw;
                    resp = (HttpWebResponse)e.Response; // any HTTP status is a finished request
                }
                using (resp)
                {
                    connected = true;
                    var ms = new MemoryStream();
                    using (var s = resp.GetResponseStream()) s.CopyTo(ms);
                    Response = new HTTPResponse((int)resp.StatusCode, resp.StatusDescription, ms.ToArray());
                }
                State = HTTPRequestStates.Finished;
            }
            catch (Exception e)
            {
                Exception = e;
                var we = e as WebException;
                if (aborted || (we != null && we.Status == WebExceptionStatus.RequestCanceled)) State = HTTPRequestStates.Aborted;
                else if (we != null && we.Status == WebExceptionStatus.Timeout)
                    State = connected ? HTTPRequestStates.TimedOut : HTTPRequestStates.ConnectionTimedOut;
                else State = HTTPRequestStates.Error;
            }
            var cb = Callback;
            if (cb != null) PluginHost.Post(() => cb(this, Response));
        }
    }
}
