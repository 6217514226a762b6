// Stand-in helpers shared by the SDK stand-ins: a main-thread runner, form bodies, JSON quoting, the server address.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

namespace PluginsSupport
{
    /// Hidden (DontDestroyOnLoad) object whose Update runs actions posted from any thread and the per-frame ticks.
    internal class PluginHost : MonoBehaviour
    {
        static PluginHost host;
        static bool created;
        static readonly Queue<Action> queue = new Queue<Action>();
        internal static event Action Tick;

        /// Call on the main thread before anything needs the frame loop; re-creates the host if it was destroyed.
        internal static void Ensure()
        {
            if (host != null) return;
            if (created) lock (queue) queue.Clear(); // the engine was reset: drop the old answers
            created = true;
            var go = new GameObject("[Plugins]");
            DontDestroyOnLoad(go);
            host = go.AddComponent<PluginHost>();
        }

        internal static void Post(Action action)
        {
            lock (queue) queue.Enqueue(action);
        }

        void Update()
        {
            Action[] actions;
            lock (queue)
            {
                actions = queue.ToArray();
                queue.Clear();
            }
            foreach (var a in actions) Run(a);
            if (Tick != null) Run(Tick);
        }

        internal static void Run(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    /// A file part of a multipart form.
    internal class FilePart
    {
        internal string Field, FileName, Mime;
        internal byte[] Data;
    }

    internal static class Form
    {
        internal static byte[] UrlEncoded(List<KeyValuePair<string, string>> fields)
        {
            var sb = new StringBuilder();
            foreach (var f in fields)
            {
                if (sb.Length > 0) sb.Append('&');
                sb.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value ?? ""));
            }
            return Encoding.UTF8.GetBytes(sb.ToString());
        }

        internal static byte[] Multipart(List<KeyValuePair<string, string>> fields, List<FilePart> files, string boundary)
        {
            var ms = new MemoryStream();
            Action<string> w = s => { var b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); };
            foreach (var f in fields)
                w("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"\r\n\r\n" + f.Value + "\r\n");
            foreach (var f in files)
            {
                w("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Field + "\"; filename=\"" + (f.FileName ?? f.Field) +
                  "\"\r\nContent-Type: " + (f.Mime ?? "application/octet-stream") + "\r\n\r\n");
                ms.Write(f.Data, 0, f.Data.Length);
                w("\r\n");
            }
            w("--" + boundary + "--\r\n");
            return ms.ToArray();
        }

        internal static string NewBoundary()
        {
            return "----Plugins" + Guid.NewGuid().ToString("N");
        }
    }

    internal static class Json
    {
        internal static string Quote(string s)
        {
            var sb = new StringBuilder("\"");
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            return sb.Append('"').ToString();
        }

        internal static string Number(object n)
        {
            return Convert.ToString(n, CultureInfo.InvariantCulture);
        }
    }

    internal static class Server
    {
        /// The content server's address (GOTOSEE_SERVER, default http://127.0.0.1:8087), without a trailing '/'.
        internal static string Url
        {
            get
            {
                var s = Environment.GetEnvironmentVariable("GOTOSEE_SERVER");
                return (string.IsNullOrEmpty(s) ? "http://127.0.0.1:8087" : s).TrimEnd('/');
            }
        }
    }
}
