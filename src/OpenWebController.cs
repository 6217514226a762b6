/*
 * Handler for the ticket button. It sets UToWeb's screenMargin to half the screen height followed
 * by 5, 5, 5, then initialises the web view and opens the index page with sb=0.
 */
using UnityEngine;

/// <summary>
/// 详情页的“购票”按钮：在网页视图中打开购票页
/// </summary>
public class OpenWebController : UToWeb
{
    public static OpenWebController GetInstance
    {
        get { return MiniWeChat.UnitySingleton<OpenWebController>.GetInstance(); }
    }

    /// <summary>
    /// 打开购票页，网页占屏幕下半部分
    /// </summary>
    public void Tbonclick()
    {
        // For example, a 1920-pixel-high screen gives a first margin of 960.
        int height = (int)(UniWebViewHelper.screenHeight * 0.5f);
        screenMargin = new Quaternion(height, 5, 5, 5);
        InitWebview();
        ShowWebview(ServerAPI.WebUrl + "/index.html?sb=0");
    }
}
