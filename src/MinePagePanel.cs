using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Assets.SelfCreated.Scripts.Framework.Core;
using QuavaVan;


/// <summary>
/// Panel for the "mine" page that pushes one context per button onto the shared ContextManager
/// stack; the button wiring is done by path in Start.
/// </summary>
public class MinePagePanel : View
{



    /// <summary>进入我的收藏界面 </summary>
    public void MyCollectPanel()
    {
        Singleton<ContextManager>.Instance.Push(MyCollectionPanleContext.Instance);
    }

    /// <summary>
    /// 返回mainPanle主面板
    /// </summary>
    public void ReturnMainPanle()
    {
        Singleton<ContextManager>.Instance.Push(MainPanleContext.Instance);
    }
    /// <summary>
    /// 进入二维码扫面界面
    /// </summary>
    private void EntScanerSence()
    {
        
        // Needs a LoadingSenceView on the same GameObject; without one, GetComponent returns null
        // and the click throws.
        // Leaves the panel stack and loads the "VideoScanner" scene by name, so that scene must be
        // in the build settings.
        this.GetComponent<LoadingSenceView>().LoadScene(null, "VideoScanner");
    }


    /// <summary>
    /// 进入我的历史界面
    /// </summary>
    private void HistoryButton()
    {
        Singleton<ContextManager>.Instance.Push(ViewingHistoryPanleContext.Instance );
    }
    /// <summary>
    /// 进入我的收藏界面
    /// </summary>
    private void FavouriteButton()
    {
        Singleton<ContextManager>.Instance.Push(MyCollectionPanleContext.Instance);
    }
    /// <summary>
    /// 进入我的分享界面
    /// </summary>
    private void ShareButton()
    {
    }
    /// <summary>
    /// 我的创作响应函数
    /// </summary>
    private void MyCreatButton()
    {
    }
    /// <summary>
    /// 邀请传播按键
    /// </summary>
    private void MyInvitebutton()
   {
    }
    /// <summary>
    /// 设置按键
    /// </summary>
    private void Settingsbutton()
    {
        Singleton<ContextManager>.Instance.Push(SetViewPanelContext.Instance );
    }



    public void MineBehaviours_IconLoginEvent()
    {
        Singleton<ContextManager>.Instance.Push(LoginPanelContext.Instance );
    }
    void Start()
    
    {
        // Start runs only once per object, so the listeners below are added once and are not
        // duplicated when the page is shown again.
        this.gameObject.SetActive(true);
        // Every child path is looked up by name; if the hierarchy is renamed, FindChild returns
        // null and Start throws before the remaining buttons are wired.
        this.transform.FindChild("Buttom/HomeButton").GetComponent<Button>().onClick.AddListener(() =>{ ReturnMainPanle(); });
        // The path segment "SanerButton" must match the child name in the scene as spelt.
        this.transform.FindChild("Buttom/SanerButton").GetComponent<Button>().onClick.AddListener(() => { EntScanerSence(); });

        this.transform.FindChild("MinePage/LabelButtons/History").GetComponent<Button>().onClick.AddListener(() => { HistoryButton(); });

        this.transform.FindChild("MinePage/LabelButtons/Favourite").GetComponent<Button>().onClick.AddListener(() => { FavouriteButton(); });

        this.transform.FindChild("MinePage/LabelButtons/Share").GetComponent<Button>().onClick.AddListener(() => { ShareButton(); });

        this.transform.FindChild("MinePage/LabelButtons/MyCreat").GetComponent<Button>().onClick.AddListener(() => { MyCreatButton(); });

        this.transform.FindChild("MinePage/LabelButtons/MyInvite").GetComponent<Button>().onClick.AddListener(() => { MyInvitebutton(); });

        this.transform.FindChild("MinePage/LabelButtons/Settings").GetComponent<Button>().onClick.AddListener(() => { Settingsbutton(); });

        // The icon opens the login panel whether or not a user is already logged in.
        this.transform.FindChild("MinePage/IconLogin").GetComponent<Button>().onClick.AddListener(() => { MineBehaviours_IconLoginEvent(); });
       


    }
    
	// Update is called once per frame
	void Update ()
    {
	
	}
}
