/*
 * A share menu in which each platform button sets the share content for one platform through the
 * shared LoginView instance and then hides the share panel with ShowShare(false). Cancel only
 * hides the panel.
 */
using Assets.SelfCreated.Scripts;
using Assets.SelfCreated.Scripts.Framework.Core;
using QuavaVan;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 分享界面
/// </summary>
public class SharePanelView : View
{
    /// <summary>
    /// Instance stays null until Start has run on this view.
    /// </summary>
    public static SharePanelView Instance;
    
    // Use this for initialization
    void Start()
    {
        Instance = this;
    }
    
    /// <summary>
    /// 分享到微信
    /// </summary>
    public void ShareToWeChatSession()
    {            
        // The content is set for the chosen ShareSDK platform before the panel is hidden.
        LoginView.Instance.SetShareContent(cn.sharesdk.unity3d.PlatformType.WeChat);//设置分享内容
        ContextManager.Instance.ShowShare(false);
    }

    /// <summary>
    /// 分享到朋友圈
    /// </summary>
    public void ShareToWeChatMoment()
    {            
        LoginView.Instance.SetShareContent(cn.sharesdk.unity3d.PlatformType.WeChatMoments);//设置分享内容
        ContextManager.Instance.ShowShare(false);
    }

    /// <summary>
    /// 分享到QQ空间
    /// </summary>
    public void ShareToQQ()
    {
        LoginView.Instance.SetShareContent(cn.sharesdk.unity3d.PlatformType.QZone);
        ContextManager.Instance.ShowShare(false);
    }

    /// <summary>
    /// 分享到新浪微博
    /// </summary>
    public void ShareToSinaWeibo()
    {
        LoginView.Instance.SetShareContent(cn.sharesdk.unity3d.PlatformType.SinaWeibo);
        ContextManager.Instance.ShowShare(false);
    }

    /// <summary>
    /// 取消分享
    /// </summary>
    public void CancelShare()
    {
        ContextManager.Instance.ShowShare(false);
    }
}
