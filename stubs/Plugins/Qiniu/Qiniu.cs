// Replacement for the Qiniu cloud storage SDK (v6 API): PutFile uploads to the content server's /upload (GOTOSEE_SERVER).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using PluginsSupport;

namespace Qiniu.Conf
{
    public static class Config
    {
        public static string ACCESS_KEY, SECRET_KEY;
    }
}

namespace Qiniu.Util
{
    /// What a token would be signed with; tokens are unsigned here (the server trusts them).
    public class Mac { }
}

namespace Qiniu.RPC
{
    /// The server's answer: OK when it answered 200.
    public class CallRet : EventArgs
    {
        public HttpStatusCode StatusCode { get; protected set; }
        public string Response { get; protected set; }
        public Exception Exception { get; protected set; }

        public bool OK
        {
            get { return StatusCode == HttpStatusCode.OK; }
        }
    }
}

namespace Qiniu.RS
{
    public class PutPolicy
    {
        public string Scope, CallBackUrl, CallBackBody;
        public uint Expires;

        public PutPolicy(string scope, uint expires = 3600)
        {
            Scope = scope;
            Expires = expires;
        }

        /// url-safe base64 of the JSON {scope, deadline, callbackUrl, callbackBody}; no signature.
        public string Token(Qiniu.Util.Mac mac = null)
        {
            long deadline = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds + Expires;
            var json = new StringBuilder("{\"scope\":").Append(Json.Quote(Scope ?? ""))
                .Append(",\"deadline\":").Append(deadline);
            if (CallBackUrl != null) json.Append(",\"callbackUrl\":").Append(Json.Quote(CallBackUrl));
            if (CallBackBody != null) json.Append(",\"callbackBody\":").Append(Json.Quote(CallBackBody));
            json.Append('}');
            // The token is only the encoded policy. It lacks the access key and HMAC-SHA1
            // signature that the Qiniu SDK puts in front, and mac and Config's keys are never
            // used.
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(json.ToString())).Replace('+', '-').Replace('/', '_');
        }
    }
}

namespace Qiniu.IO
{
    public class PutExtra
    {
        public string MimeType;
    }

    public class PutRet : Qiniu.RPC.CallRet
    {
        public string Hash { get; private set; }
        public string key { get; private set; }

        internal PutRet(HttpStatusCode status, string response, Exception e)
        {
            StatusCode = status;
            Response = response;
            Exception = e;
            Hash = Field(response, "hash");
            key = Field(response, "key");
        }

        static string Field(string json, string name)
        {
            var m = Regex.Match(json ?? "", "\"" + name + "\"\\s*:\\s*\"([^\"]*)\"");
            return m.Success ? m.Groups[1].Value : null;
        }
    }

    public class IOClient
    {
        public event EventHandler<PutRet> PutFinished;

        /// Uploads on the calling thread (multipart: token, key, file), then raises PutFinished there.
        public PutRet PutFile(string upToken, string key, string localFile, PutExtra extra)
        {
            PutRet ret;
            try
            {
                var fields = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("token", upToken),
                    new KeyValuePair<string, string>("key", key)
                };
                var file = new FilePart { Field = "file", FileName = Path.GetFileName(localFile), Data = File.ReadAllBytes(localFile),
                    Mime = extra != null ? extra.MimeType : null };
                string boundary = Form.NewBoundary();
                byte[] body = Form.Multipart(fields, new List<FilePart> { file }, boundary);
                var req = (HttpWebRequest)WebRequest.Create(Server.Url + "/upload");
                req.Method = "POST";
                req.ContentType = "multipart/form-data; boundary=" + boundary;
                req.ContentLength = body.Length;
                using (var s = req.GetRequestStream()) s.Write(body, 0, body.Length);
                HttpWebResponse resp;
                try { resp = (HttpWebResponse)req.GetResponse(); }
                catch (WebException e)
                {
                    if (e.Response == null) throw;
                    resp = (HttpWebResponse)e.Response;
                }
                using (resp)
                using (var r = new StreamReader(resp.GetResponseStream(), Encoding.UTF8))
                    ret = new PutRet(resp.StatusCode, r.ReadToEnd(), null);
            }
            catch (Exception e)
            {
                ret = new PutRet((HttpStatusCode)0, null, e);
            }
            if (PutFinished != null) PutFinished(this, ret);
            return ret;
        }
    }
}
