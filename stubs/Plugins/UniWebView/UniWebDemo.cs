// Stand-in for UniWebView's demo script, only the call src/UniWebViewCube.cs makes: an alert in its web view.
using UnityEngine;

public class UniWebDemo : MonoBehaviour
{
    public void ShowAlertInWebview(float time, bool first)
    {
        var webView = GetComponent<UniWebView>();
        if (first && webView != null) webView.EvaluatingJavaScript("alert('You hit the target in " + time + " seconds!')");
    }
}
