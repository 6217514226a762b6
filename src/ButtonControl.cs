/*
 * Button handlers for the book scan canvas. Static fields let other scripts set the book id and
 * the return action before the scene's buttons are used. The menu state is kept in isMenu and
 * mirrored onto both layouts.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 图书扫描场景（BookScen）画布上的按钮：返回、播放/暂停、菜单；进度条、音量和全屏按钮由 BookPlayVideo/BookFullScreen 读取
/// </summary>
public class ButtonControl : MonoBehaviour
{
    /// <summary>
    /// 图书详情页进入场景前写入
    /// </summary>
    public static string resourceid;
    public static Action ReturnView;

    public Slider Progress;
    public Slider VolumPanel;
    public Image FullScreen;
    /// <summary>
    /// 菜单是否展开
    /// </summary>
    public bool isMenu;

    public void ReturnButtonOnClick()
    {
        if (ReturnView != null)
        {
            ReturnView();
        }
    }

    /// <summary>
    /// 播放/暂停：BookPlayVideo 按 Paues 每帧控制播放器和按钮图标
    /// </summary>
    public void PlayOrPauseOnClick()
    {
        BookPlayVideo.Paues = !BookPlayVideo.Paues;
    }

    public void MenuButtonOnClick()
    {
        // The new state is taken before HideAllMenusUI resets isMenu. With the menu open, show is
        // false, so everything is hidden and stays closed.
        bool show = !isMenu;
        HideAllMenusUI();
        isMenu = show;
        SetMenus(show);
    }

    /// <summary>
    /// 收起横竖两套界面的菜单和音量条
    /// </summary>
    public void HideAllMenusUI()
    {
        isMenu = false;
        SetMenus(false);
        if (VolumPanel != null)
        {
            VolumPanel.gameObject.SetActive(false);
        }
    }

    void SetMenus(bool show)
    {
        // The horizontal and vertical layouts get the same state, and a missing path is skipped.
        foreach (string path in new[] { "HerizontalUI/MenuPanel", "VerticalUI/MenuPanel" })
        {
            Transform menu = transform.FindChild(path);
            if (menu != null)
            {
                menu.gameObject.SetActive(show);
            }
        }
    }
}
