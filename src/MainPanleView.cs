/*
 * Runs the app's home page: on start it shows the guide carousel on a first visit, hides the
 * loading screens, starts the banner and hot-item blocks, hooks the favourites menu item, then
 * asks for unread messages and for a version update. Scroll callbacks drive the top bar's fade and
 * a pull-to-refresh, with IsEndDrag (set by the drag callbacks) telling a live drag from inertia.
 * The other public methods push or pop panel contexts on ContextManager. Unread messages come back
 * through GetMessageRemind, AnalyseMessageData and IsChangeRed, which share listRed.
 */
using UnityEngine;
using System.Collections;
using Assets.SelfCreated.Scripts.Framework.Core;
using Assets.SelfCreated.Scripts.Framework.Interfaces;
using Assets.SelfCreated.Scripts;
using Assets.SelfCreated.Scripts.Utility;
using UnityEngine.UI;
using DG.Tweening;
using QuavaVan;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class MainPanleView : View
{
    public Image TopBar;
    /// <summary>
    /// Pull-to-refresh gate: cleared when a refresh starts and set again by Refresh three seconds
    /// later, so a long pull starts at most one refresh in that time.
    /// </summary>
    private bool IsRefresh = true;
    /// <summary>
    /// Normalized scroll position that a drag must pass to refresh; values above 1 mean the content
    /// is pulled past its top, so 1.1 asks for an overscroll.
    /// </summary>
    float dragValue = 1.1f;
    /// <summary>
    /// True from OnEndDrag until the next OnBeginDrag, so scroll changes from inertia or elastic
    /// snap-back are told apart from changes made by the finger.
    /// </summary>
    private bool IsEndDrag = false;
    private bool isFinish;

    void Start()
    {
        //获取Loading页面子物体对象 
        var tipsObj = GameObject.FindObjectOfType<TipsPlanelView>().gameObject;
        //获取playerPrebs保存用户是否进入过首页
        string userString = PlayerPrefs.GetString(this.transform.tag);

        //判断是否进入过首页，首次进入则显示轮播引导图
        if (string.IsNullOrEmpty(userString))
        {
            //获取需要显示的view
            tipsObj.transform.parent.FindChild("viewpanle01").gameObject.SetActive(true);
            //回传参数
            PlayerPrefs.SetString(transform.tag, "mainView");
            // Saved at once so the guide is not shown again even if the app quits before Unity's
            // own save.
            PlayerPrefs.Save();
        }

        //首页加载完成，隐藏加载动画界面
        Invoke("HideLoading", 5);
        // Sends "Start" now, while the "Stop" message goes out from HideLoading five seconds
        // later.
        ShowLoadingConstroller.Instance.Execute(new Message("Start"), null); //隐藏SplashScreen
        // Written on every Start, not only the first.
        PlayerPrefs.SetString(PlayerPrefsEnum.IsInit.ToString(), "First");//用于判断首次进入游戏首页
        //收藏界面按钮包含
        manuMenu = transform.FindChild("BackgroundScrollView/TopBar/MenuBar/MenuItem").gameObject;
        //首页功能模块引
        GetComponentInChildren<BannerInfoController>().Begin();
        // Both controllers are found among this object's children and must exist there.
        GetComponentInChildren<HotItmeController>().Begin();

        // The favourites item is found by its path under the top bar, so renaming any node in that
        // path breaks this lookup.
        transform.FindChild("BackgroundScrollView/TopBar/MenuBar/MenuItem/Item(我的收藏)").GetComponent<Button>().onClick.AddListener(() => { EnterMyCollectionPanel(); });

        // An empty stored user id means no one is logged in, so no unread check is made.
        string loginuserid = PlayerPrefs.GetString(PlayerPrefsEnum.User.ToString(), string.Empty);
        if (!string.IsNullOrEmpty(loginuserid))
        {
            GetMessageRemind(loginuserid);
        }
        //检查更新版本
        UpdateInit();
    }

   
    /// <summary>
    /// 调用隐藏正在加载界面
    /// </summary>
    void HideLoading()
    {
        // Runs once, five seconds after Start, through the Invoke call there.
        ShowLoadingConstroller.Instance.Execute(new Message("Stop"), null);//隐藏正在加载界面
    }

    //离开动画完成后触发
    public override void OnLeftExitComplete()
    {
        //收藏界面按钮隐藏（从扫描场景回来时，首页还没 Start 就被恢复的界面盖住）
        if (manuMenu != null)
        {
            // manuMenu is only set in Start, so it is still null if the page is covered before
            // Start runs.
            manuMenu.gameObject.SetActive(false);
        }
    }
    //滑动结束
    public override void OnEndDrag(PointerEventData eventData)
    {
        // TopBar needs a CanvasGroup. OnValueChange sets its alpha to 0 during an overscroll drag,
        // and this restores it when the finger lifts.
        var canvasGroup = TopBar.GetComponent<CanvasGroup>();
        IsEndDrag = true;
        canvasGroup.alpha = 1;
    }
    //刷新方法
    IEnumerator Refresh()
    {
        //刷新获取Banner读取信息列表
        GetComponentInChildren<BannerInfoController>().GetList();
        //刷新获取HotItm读取信息列表
        GetComponentInChildren<HotItmeController>().GetList();
        // Both GetList calls are made right away; the three-second wait only delays re-arming the
        // refresh gate.
        yield return new WaitForSeconds(3);
        IsRefresh = true;
        StopCoroutine(Refresh());
    }
    public override void OnBeginDrag(PointerEventData eventData)
    {
        IsEndDrag = false;
    }


    /// <summary>
    /// value is the scroll view's normalized position, where y = 1 is the top and y above 1 is
    /// overscroll past it. Any scroll also closes the menu.
    /// </summary>
    public override void OnValueChange(Vector2 value)
    {
        manuMenu.gameObject.SetActive(false);
        var topBarColor = TopBar.color;
        //如果拖动距离达到限制，展示TopBar
        if (value.y < 1 && value.y >= 0.6f)
        {
            // Fades the bar in as the page scrolls down: y = 0.8 gives alpha 0.5, y = 0.6 gives 1,
            // and y near 1 gives almost 0. Between 0.4 and 0.6 neither branch runs and the last
            // alpha stays.
            var alpha = (1 - value.y) / 0.4f;
            TopBar.color = new Color(topBarColor.r, topBarColor.g, topBarColor.b, alpha);
        }
        else if (value.y < 0.4f)
        {

            TopBar.color = new Color(topBarColor.r, topBarColor.g, topBarColor.b, 1);

        }
        //如果没有处于拖拽状态（惯性滑动），隐藏TopBar
        if (!IsEndDrag)
        {
            var canvasGroup = TopBar.GetComponent<CanvasGroup>();
            // Hides the whole bar only while the finger still drags past the top.
            if (value.y > 1.0f)
            {
                canvasGroup.alpha = 0;
            }
        }
        //如果刷新状态可用，且拖拽距离大于0.1f,调用刷新方法
        if (IsRefresh && value.y > dragValue && !IsEndDrag)
        {
            IsRefresh = false;
            // Example: dragging the content down to y = 1.15 while IsRefresh is true starts one
            // refresh; further pulls do nothing until Refresh sets the gate again.
            StartCoroutine(Refresh());
        }
    }

    /// <summary>
    /// 进入搜索页面
    /// </summary>
    public void EnterSearchPanel()
    {
        // The search panel is pushed before the return handler is attached; ReturnMainView pops
        // it.
        ContextManager.Instance.Push(SearchPanelContext.Instance);
        // Removed first, so repeated visits keep a single handler; OnDestroy removes it for good.
        SearchPanelView.ReturnMinepanelEvent -= ReturnMainView;
        SearchPanelView.ReturnMinepanelEvent += ReturnMainView;
    }

    void ReturnMainView()
    {
        ContextManager.Instance.Pop();
    }

    /// <summary>
    /// Unhooks the static event so it does not keep calling this view after it is destroyed.
    /// </summary>
    public override void OnDestroy()
    {
        SearchPanelView.ReturnMinepanelEvent -= ReturnMainView;
    }

    /// <summary>
    /// 进入我的收藏界面
    /// </summary>
    public void EnterMyCollectionPanel()
    {
        ContextManager.Instance.Push(MyCollectionPanleContext.Instance);
    }
    /// <summary>
    /// 进入观看历史界面
    /// </summary>
    public void EnterViewingHistoryPanle()
    {
        ContextManager.Instance.Push(ViewingHistoryPanleContext.Instance);
    }
    /// <summary>
    /// 进入主页
    /// </summary>
    void ReturnMainPanelView()
    {
        ContextManager.Instance.Pop();
    }
    /// <summary>
    /// 进入消息提醒界面
    /// </summary>
    public void EnterMessageAboutPanle()
    {
        ContextManager.Instance.Push(MessageAboutPanleContext.Instance);
    }
    /// <summary>
    /// Set in Start to the MenuItem node under the top bar; null until then.
    /// </summary>
    private GameObject manuMenu;
    /// <summary>
    /// Root of the menu bar that IsChangeRed searches for the two red-dot objects.
    /// </summary>
    public GameObject manuparent;

    public void OpenManu(GameObject obj)
    {
        // Flips the given object's active state; the else branch runs whenever the first does not,
        // so the second test always holds.
        if (obj.activeSelf == true)
        {
            obj.SetActive(false);
        }
        else if (obj.activeSelf == false)
        {
            obj.SetActive(true);
        }
    }
    /// <summary>
    /// 进入影视模块界面
    /// </summary>
    public void EnterMovieModulePanle()
    {
        ViewBase.TipsDictionary["TipsName"] = "loadPanel";
        // Sets the shared tip name to loadPanel and passes this same method as the callback, then
        // pushes the context without waiting on the tip.
        TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary, () => { EnterMovieModulePanle(); });
        ContextManager.Instance.Push(MoviePlanelContext.Instance);
    }
    /// <summary>
    /// 进入企业风采界面
    /// </summary>
    public void EnterEnterPriseRevealsPanle()
    {
        ViewBase.TipsDictionary["TipsName"] = "loadPanel";
        TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary, () => { EnterEnterPriseRevealsPanle(); });
        ContextManager.Instance.Push(EnterPriseRevealsPanleContext.Instance);
    }
    /// <summary>
    /// 进入活动模块界面
    /// </summary>
    public void EnterActivityModulePanle()
    {
        ViewBase.TipsDictionary["TipsName"] = "loadPanel";
        TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary, () => { EnterActivityModulePanle(); });
        ContextManager.Instance.Push(ActivityModulePanleContext.Instance);
    }
    /// <summary>
    /// 进入精彩书刊
    /// </summary>
    public void EnterBookModulePanle()
    {
        ViewBase.TipsDictionary["TipsName"] = "loadPanel";
        // Unlike the other module entries, no callback is passed here.
        TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary);
        ContextManager.Instance.Push(BookModulePanleContext.Instance);
    }
    /// <summary>
    /// 进入我的秀场界面
    /// </summary>
    public void EnterIShowPanle()
    {
        ContextManager.Instance.Push(MyShowPanelContext.Instance);
    }
    /// <summary>
    /// 进入影视item界面
    /// </summary>
    public void EnterMovieItem()
    {
        ContextManager.Instance.Push(MovieItemInfoPanleContext.Instance);
    }
    /// <summary>
    /// 进入扫视屏封转界面
    /// </summary>
    public void EntScanerSence()
    {
        var loadSence = GetComponent<LoadingSenceView>();
        // Loads the VideoScanner scene through a LoadingSenceView on this same object, passing
        // null as the first argument.
        loadSence.LoadScene(null, "VideoScanner");
    }
    public void ReturnMyZero()
    {
    }
    public override void MouseOnClick(bool onDouble)
    {
    }
    //进入首页初始化
    public override void OnLeftEnterComplete()
    {
        // Cleared before each re-fetch so read states from an earlier visit do not keep the red
        // dot on.
        listRed.Clear();
        string loginuserid = PlayerPrefs.GetString(PlayerPrefsEnum.User.ToString(), string.Empty);
        if (!string.IsNullOrEmpty(loginuserid))
        {
            GetMessageRemind(loginuserid);
        }
    }
    /// <summary>
    /// 获取消息未读状态
    /// </summary>
    /// <param name="userid"></param>
    void GetMessageRemind(string userid)
    {
        // Asynchronous: the red dots update only when the response arrives. Code "000000" means
        // success; any other code is only logged.
        NetworkManagerInstance.SendGetMessageRemind(userid, (message) =>
        {
            var resMessage = (BestHTTP.HTTPResponse)message.Body;
            Debug.Log(resMessage.DataAsText);
            LitJson.JsonData data = LitJson.JsonMapper.ToObject(resMessage.DataAsText);
            string dataCode = data["code"].ToString();
            string dataMsg = data["msg"].ToString();
            var jsData = data["data"];
            Debug.Log(jsData.ToString());
            switch (dataCode)
            {
                case "000000": //成功
                    Util.Log("获取成功" + resMessage.DataAsText);
                    AnalyseMessageData(jsData);
                    break;
                default:
                    Util.LogError(resMessage.DataAsText);
                    break;
            }
        });
    }
    /// <summary>
    /// 解析未读信息
    /// </summary>
    /// <param name="jsData"></param>
    void AnalyseMessageData(object jsData)
    {
        // Round-trips the value through LitJson text to get a JsonData that can be indexed as an
        // array of messages.
        var json = LitJson.JsonMapper.ToJson(jsData);
        var dataJson = LitJson.JsonMapper.ToObject(json);
        for (var i = 0; i < dataJson.Count; i++)
        {
            var messageJson = LitJson.JsonMapper.ToObject(LitJson.JsonMapper.ToJson(dataJson[i]));
            var messagetitle = messageJson["messagetitle"].ToString();
            var isread = messageJson["isread"].ToString();
            var messageID = messageJson["messageid"].ToString();
            // Only the read flag is kept; the title and id are read but unused here.
            listRed.Add(isread);
        }
        IsChangeRed(listRed);
    }
    /// <summary>
    /// 判断是否将消息变0
    /// </summary>
    /// <param name="list"></param>
    void IsChangeRed(List<string> list)
    {
        // One unread entry turns on both dots, the one on the menu root and the one on the message
        // item. Example: ["1", "0"] shows them, and ["1", "1"] or an empty list hides them.
        if (list.Contains("0"))
        {
            manuparent.transform.FindChild("red").gameObject.SetActive(true);
            manuparent.transform.FindChild("MenuItem/Item(消息提醒)/red").gameObject.SetActive(true);
        }
        else
        {
            manuparent.transform.FindChild("red").gameObject.SetActive(false);
            manuparent.transform.FindChild("MenuItem/Item(消息提醒)/red").gameObject.SetActive(false);

        }
    }
    /// <summary>
    /// Collects isread values; Start does not clear it, only OnLeftEnterComplete does.
    /// </summary>
    List<string> listRed = new List<string>();


    /// <summary>
    /// 版本更新
    /// </summary>
    void UpdateInit()
    {
        // Util.IsUpdateFirst is static and becomes true only when the user taps to open the
        // download link, so after that no more checks are sent.
        if (!Util.IsUpdateFirst)
        {
            // Sends the version string "1.0.8" written in this code. Code "100200" and any unknown
            // code leave the page as it is.
            NetworkManagerInstance.GetCheckUpdate("1.0.8", (message) =>
            {
                var res = (BestHTTP.HTTPResponse)message.Body;
                Util.Log(res.DataAsText);
                LitJson.JsonData data = LitJson.JsonMapper.ToObject(res.DataAsText);
                string dataCode = data["code"].ToString();
                string dataMsg = data["msg"].ToString();
                var jsData = data["data"];
                switch (dataCode)
                {
                    case "100200":
                        break;
                    case "000000"://成功
                        //处理 LitJson数据
                        var versionData = LitJson.JsonMapper.ToObject(LitJson.JsonMapper.ToJson(jsData));
                        //获取下载更新地址
                        string updateUrl = versionData["versiondownuri"].ToString();
                        string isforce = versionData["isforce"].ToString();
                        // isforce "0" gives a Yes/No prompt whose No does nothing; "1" gives a
                        // single OK button; any other value shows nothing.
                        if (isforce == "0")
                        {
                            // Sets the shared tip to LoadingFrame with empty text before the
                            // message box opens.
                            ViewBase.TipsDictionary["TipsName"] = "LoadingFrame";
                            ViewBase.TipsDictionary["ContentText"] = string.Empty;
                            TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary);
                            Util.ShowMessage("提示", dataMsg, MessageBoxButtons.YesNo, () =>
                            {
                                Application.OpenURL(updateUrl);
                                Util.IsUpdateFirst = true;
                            }, () => { });
                        }
                        else if (isforce == "1")
                        {
                            ViewBase.TipsDictionary["TipsName"] = "LoadingFrame";
                            ViewBase.TipsDictionary["ContentText"] = string.Empty;
                            TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary);
                            Util.ShowMessage("提示", dataMsg, MessageBoxButtons.OK, () =>
                            {
                                Application.OpenURL(updateUrl);
                                Util.IsUpdateFirst = true;
                            });
                        }
                        break;
                    default:
                        break;
                }
            });
        }

    }
}
