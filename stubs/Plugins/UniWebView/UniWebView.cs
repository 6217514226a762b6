// Stand-in for UniWebView 2: a web view that fetches its page over HTTP and answers through its events; nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using PluginsSupport;
using UnityEngine;

public enum UniWebViewOrientation { Portrait, LandScape }

public struct UniWebViewEdgeInsets
{
    public int top, left, bottom, right;

    public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
    {
        top = aTop;
        left = aLeft;
        bottom = aBottom;
        right = aRight;
    }
}

/// A message the page sends by opening "uniwebview://path?key=value&...".
public struct UniWebViewMessage
{
    public string rawMessage, scheme, path;
    public Dictionary<string, string> args;

    public UniWebViewMessage(string rawMessage)
    {
        this.rawMessage = rawMessage;
        args = new Dictionary<string, string>();
        int s = rawMessage.IndexOf("://", StringComparison.Ordinal);
        scheme = s < 0 ? "" : rawMessage.Substring(0, s);
        string rest = s < 0 ? rawMessage : rawMessage.Substring(s + 3);
        int q = rest.IndexOf('?');
        path = Uri.UnescapeDataString(q < 0 ? rest : rest.Substring(0, q));
        if (q < 0) return;
        foreach (var pair in rest.Substring(q + 1).Split('&'))
        {
            int eq = pair.IndexOf('=');
            if (eq > 0) args[Uri.UnescapeDataString(pair.Substring(0, eq))] = Uri.UnescapeDataString(pair.Substring(eq + 1));
        }
    }
}

public class UniWebView : MonoBehaviour
{
    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
    public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);
    public delegate void EvalJavaScriptFinishedDelegate(UniWebView webView, string result);
    public delegate bool WebViewShouldCloseDelegate(UniWebView webView);
    public delegate UniWebViewEdgeInsets InsetsForScreenOreitationDelegate(UniWebView webView, UniWebViewOrientation orientation);

    public event LoadCompleteDelegate OnLoadComplete;
    public event ReceivedMessageDelegate OnReceivedMessage;
    public event EvalJavaScriptFinishedDelegate OnEvalJavaScriptFinished;
    public event WebViewShouldCloseDelegate OnWebViewShouldClose;
    public event InsetsForScreenOreitationDelegate InsetsForScreenOreitation;

    public string url;
    public UniWebViewEdgeInsets insets;
    [NonSerialized] bool shown;

    public void Load()
    {
        Load(url);
    }

    /// Fetches the page on a worker thread; OnLoadComplete runs on the main thread.
    public void Load(string aUrl)
    {
        url = aUrl;
        PluginHost.Ensure();
        new Thread(() =>
        {
            string error = null;
            try
            {
                var req = WebRequest.Create(aUrl);
                using (var resp = req.GetResponse())
                using (var r = new StreamReader(resp.GetResponseStream(), Encoding.UTF8))
                    r.ReadToEnd();
            }
            catch (Exception e) { error = e.Message; }
            PluginHost.Post(() =>
            {
                if (this != null && OnLoadComplete != null) OnLoadComplete(this, error == null, error);
            });
        }) { IsBackground = true }.Start();
    }

    public void Show()
    {
        // Insets are always asked for Portrait, whatever the screen's orientation. They are asked
        // only here, not again when the screen turns as UniWebView would.
        if (InsetsForScreenOreitation != null) insets = InsetsForScreenOreitation(this, UniWebViewOrientation.Portrait);
        shown = true;
    }

    public void Hide()
    {
        shown = false;
    }

    /// No script runs here: the result, one frame later, is empty.
    public void EvaluatingJavaScript(string javaScript)
    {
        PluginHost.Ensure();
        PluginHost.Post(() =>
        {
            if (this != null && OnEvalJavaScriptFinished != null) OnEvalJavaScriptFinished(this, "");
        });
    }

    /// The Android back key closes a shown web view unless OnWebViewShouldClose says no.
    void Update()
    {
        if (!shown || !Input.GetKeyUp(KeyCode.Escape)) return;
        if (OnWebViewShouldClose == null || OnWebViewShouldClose(this))
        {
            Hide();
            Destroy(this);
        }
    }
}
