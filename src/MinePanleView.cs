/*
 * Drives the "Mine" panel. Start finds each labelled button under MinePage by path and wires its
 * click to a handler that changes panels by pushing or popping contexts on the shared
 * ContextManager. Start also points LoginView.Instance's UserIcon and UserName at this panel's own
 * widgets.
 */
using Assets.SelfCreated.Scripts.Framework.Core;
using QuavaVan;
using UnityEngine;
using UnityEngine.UI;

public class MinePanleView : View
{
    private void HistoryButton()
    {
        // TipsDictionary is static on ViewBase, so setting TipsName to "loadPanel" before ShowTips
        // selects the loading tip. The key keeps this value for any later caller.
        Assets.SelfCreated.Scripts.Framework.Core.ViewBase.TipsDictionary["TipsName"] = "loadPanel";
        TipsPlanelView.Instance.ShowTips(Assets.SelfCreated.Scripts.Framework.Core.ViewBase.TipsDictionary);
        Singleton<ContextManager>.Instance.Push(ViewingHistoryPanleContext.Instance);
        
    }
    /// <summary>
    /// 进入我的收藏界面
    /// </summary>
    private void FavouriteButton()
    {
        // Shows the same loading tip as HistoryButton before the push.
        Assets.SelfCreated.Scripts.Framework.Core.ViewBase.TipsDictionary["TipsName"] = "loadPanel";
        TipsPlanelView.Instance.ShowTips(Assets.SelfCreated.Scripts.Framework.Core.ViewBase.TipsDictionary);
        Singleton<ContextManager>.Instance.Push(MyCollectionPanleContext.Instance);

    }
    private void ReturnMinePanle()
    {


        Singleton<ContextManager>.Instance.Pop();

    }

    private void ShareButton()
    {
        QuavaVan.Singleton<QuavaVan.ContextManager>.Instance.ShowShare(true);
    }
    private void MyCreatButton()
    {
        // The Pop runs straight after MyShowPanelContext is pushed, so it acts before
        // MyCreatPanelContext goes on. MyInvitebutton uses the same order.
        Singleton<ContextManager>.Instance.Push(MyShowPanelContext.Instance);

        Singleton<ContextManager>.Instance.Pop();

        Singleton<ContextManager>.Instance.Push(MyCreatPanelContext.Instance);
    }
    private void MyInvitebutton()
    {
        Singleton<ContextManager>.Instance.Push(MyShowPanelContext.Instance);

        Singleton<ContextManager>.Instance.Pop();

        Singleton<ContextManager>.Instance.Push(MyInvitPanelContext.Instance);
    }
    private void Settingsbutton()
    {
        Singleton<ContextManager>.Instance.Push(SetViewPanelContext.Instance);
    }



    public void MineBehaviours_IconLoginEvent()
    {
        Singleton<ContextManager>.Instance.Push(LoginPanelContext.Instance);
    }
    public void IntroducePanelView()
    {
        
        Singleton<ContextManager>.Instance.Push(IntroducePanelViewContext.Instance);
    }
    void Start()
    {
            // Each path must match the child hierarchy. A missing child makes FindChild return
            // null, GetComponent then throws, and the remaining wiring in Start is skipped.
            this.transform.FindChild("MinePage/LabelButtons/History").GetComponent<Button>().onClick.AddListener(() => { HistoryButton(); });

            this.transform.FindChild("MinePage/LabelButtons/Favourite").GetComponent<Button>().onClick.AddListener(() => { FavouriteButton(); });

            this.transform.FindChild("MinePage/LabelButtons/Share").GetComponent<Button>().onClick.AddListener(() => { ShareButton(); });

            this.transform.FindChild("MinePage/LabelButtons/MyCreat").GetComponent<Button>().onClick.AddListener(() => { MyCreatButton(); });

            this.transform.FindChild("MinePage/LabelButtons/MyInvite").GetComponent<Button>().onClick.AddListener(() => { MyInvitebutton(); });

        this.transform.FindChild("MinePage/LabelButtons/Settings").GetComponent<Button>().onClick.AddListener(() => { Settingsbutton(); });

        this.transform.FindChild("MinePage/IconLogin").GetComponent<Button>().onClick.AddListener(() => { MineBehaviours_IconLoginEvent(); });



        // This absolute path only resolves while the panel sits under a root object named Canvas
        // and is itself named MinePanleView. Otherwise Find returns null and GetComponent throws.
        LoginView.Instance.UserIcon = GameObject.Find("Canvas/MinePanleView/MinePage/UserIcon").GetComponent<Image>();
        LoginView.Instance.UserName = GameObject.Find("Canvas/MinePanleView/MinePage/UserName").GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
