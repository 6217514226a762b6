/*
 * Sets up the movie scan scene on Start: it hides the template video panel, attaches
 * SDCardDataSetLoader to ImageTargets and asks LoadMoiveController to load resourceId. The return
 * button uses RetrenAction when set.
 */
using System;
using MiniWeChat;
using UnityEngine;

/// <summary>
/// 影视扫描场景（VideoScanner）的界面：影视详情页在切换场景前写入当前影片和返回方法
/// </summary>
public class MainBunttonManager : MonoBehaviour
{
    public static string MovieName;
    public static string resourceId;
    public static Action RetrenAction;

    void Start()
    {
        // 视频面板是模板：每个识别目标复制一份，模板本身不参与识别
        LoadMoiveController.MainCameraPlan = GameObject.Find("MainCameraPanel");
        LoadMoiveController.MainCameraPlan.SetActive(false);
        LoadMoiveController.ImageTargets = GameObject.Find("ImageTargets");
        // Both objects are found by name, so the scene must contain MainCameraPanel and
        // ImageTargets before Load runs.
        LoadMoiveController.ImageTargets.AddComponent<SDCardDataSetLoader>();
        UnitySingleton<LoadMoiveController>.GetInstance().Load(resourceId);
    }

    /// <summary>
    /// 返回按钮：回到进入扫描前的界面
    /// </summary>
    public void ReturnButtonOnClick()
    {
        if (RetrenAction != null)
        {
            RetrenAction();
        }
        else
        {
            // Without a return action, the main scene loads asynchronously.
            Application.LoadLevelAsync("MainScene");
        }
    }
}
