using System;
using System.Collections.Generic;
using System.Linq;
using Assets.SelfCreated.Scripts.Framework.Core;
using UnityEngine;


/// <summary>
/// Sample for sending and receving message from/to HTML.
/// </summary>
public class UToWeb : View
{

    /// <summary>
    /// The delegation will be called when received a message from web side.
    /// </summary>
    public event UnityReceivedWebMessageDelegate ReceivedWebMessage;

    /// <summary>
    /// Forwards a received web message to ReceivedWebMessage.
    /// </summary>
    /// <param name="webView">A web view sent this message.</param>
    /// <param name="message">The <see cref="UniWebViewMessage"/> structure which contains message information.</param>
    public void OnUnityReceivedWebMessage(UniWebView webView, UniWebViewMessage message)
    {
        if (ReceivedWebMessage != null)
        {
            ReceivedWebMessage(webView, message);
        }
    }

    /// <summary>
    /// Delegation for received web message.
    /// </summary>
    /// <param name="webView">A web view sent this message.</param>
    /// <param name="message">The <see cref="UniWebViewMessage"/> structure which contains message information.</param>
    public delegate void UnityReceivedWebMessageDelegate(UniWebView webView, UniWebViewMessage message);

    protected UniWebView myWebView;
    private string _errorMessage;

    //屏幕四周留白
    protected Quaternion screenMargin = new Quaternion(0f, 0f, 0f, 0f);

    public void InitWebview()
    {
        myWebView = GetComponent<UniWebView>();
        // Handlers are only attached when this call creates the component; a UniWebView that is
        // already present keeps its own setup.
        if (myWebView == null)
        {
            myWebView = gameObject.AddComponent<UniWebView>();
            myWebView.OnReceivedMessage += OnUnityReceivedWebMessage;
            myWebView.OnLoadComplete += OnLoadComplete;
            myWebView.OnWebViewShouldClose += OnWebViewShouldClose;
            myWebView.OnEvalJavaScriptFinished += OnEvalJavaScriptFinished;

            myWebView.InsetsForScreenOreitation += InsetsForScreenOreitation;
        }
    }

    /// <summary>
    /// Builds a call such as sample('a','250','x'). Every argument is turned into a quoted JS
    /// string, so numbers arrive in the page as strings.
    /// </summary>
    public void CallWebFunc(string funcName, List<object> paramsList = null)
    {
        string paramsString = string.Empty;
        if (paramsList != null)
        {
            for (int i = 0; i < paramsList.Count; i++)
            {
                if (i < paramsList.Count - 1)
                {
                    paramsString += "'" + EscapeJsString(paramsList[i].ToString()) + "'" + ",";
                }
                if (i == paramsList.Count - 1)
                {
                    paramsString += "'" + EscapeJsString(paramsList[i].ToString()) + "'";
                }
            }
        }
        myWebView.EvaluatingJavaScript(funcName + "(" + paramsString + ")");
    }

    private static string EscapeJsString(string value)
    {
        // Backslashes are escaped first so the backslashes added for quotes and line breaks are
        // not doubled.
        return value.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
    }

    /// <summary>
    /// 显示webwiew
    /// </summary>
    public void ShowWebview(string uri)
    {
        myWebView.url = uri;
        myWebView.Load();

    }

    public void HideWebview()
    {
        // The page may have closed the view already (OnWebViewShouldClose cleared the field).
        if (myWebView == null)
        {
            return;
        }
        myWebView.Hide();
        // Destroy takes effect at the end of the frame, so unsubscribing after this call still
        // reaches the live component.
        GameObject.Destroy(myWebView);
        myWebView.OnReceivedMessage -= OnUnityReceivedWebMessage;
        myWebView.OnLoadComplete -= OnLoadComplete;
        myWebView.OnWebViewShouldClose -= OnWebViewShouldClose;
        myWebView.OnEvalJavaScriptFinished -= OnEvalJavaScriptFinished;

        myWebView.InsetsForScreenOreitation -= InsetsForScreenOreitation;
        myWebView = null;
    }

    private void OnLoadComplete(UniWebView webView, bool success, string errorMessage)
    {
        if (success)
        {
            webView.Show();
        }
        else
        {
            // 打印错误日志
            Debug.Log("Something wrong in webview loading: " + errorMessage);
            _errorMessage = errorMessage;
        }
    }

    private bool OnWebViewShouldClose(UniWebView webView)
    {
        if (webView == myWebView)
        {
            // Clearing the field first lets later show/hide calls see that the view is gone.
            myWebView = null;
            return true;
        }
        return false;
    }

    private void OnEvalJavaScriptFinished(UniWebView webView, string result)
    {
        Debug.Log("js result: " + result);
    }

    /// <summary>
    /// Set webview margin.
    /// </summary>
    /// <param name="top"></param>
    /// <param name="bottom"></param>
    /// <param name="left"></param>
    /// <param name="right"></param>
    public void SetWebViewMargin(int top, int bottom, int left, int right)
    {
        screenMargin = new Quaternion(top, bottom, left, right);
    }

    private UniWebViewEdgeInsets InsetsForScreenOreitation(UniWebView webView, UniWebViewOrientation orientation)
    {

        int margin_top = Convert.ToInt32(screenMargin.x);
        int margin_bottom = Convert.ToInt32(screenMargin.y);
        // The w component holds right and z holds left, so left and right come out swapped here.
        int margin_left = Convert.ToInt32(screenMargin.w);
        int margin_right = Convert.ToInt32(screenMargin.z);

        // Both orientations return the same insets.
        if (orientation == UniWebViewOrientation.Portrait)
        {
            return new UniWebViewEdgeInsets(margin_top, margin_right, margin_bottom, margin_left);
        }
        else
        {
            return new UniWebViewEdgeInsets(margin_top, margin_right, margin_bottom, margin_left);
        }
    }
}
