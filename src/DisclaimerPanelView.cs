using Assets.SelfCreated.Scripts.Framework.Core;
using UnityEngine;
using UnityEngine.UI;
using QuavaVan;

/// <summary>
/// 免责声明界面
/// </summary>
public class DisclaimerPanelView : View
{
    /// <summary>
    /// 返回关于我的界面
    /// </summary>
    public void ReturnAboutMe()
    {
        // Pop returns to the page underneath, which is the about page.
        ContextManager.Instance.Pop();
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
