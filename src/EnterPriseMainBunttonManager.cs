/*
 * Drives the on-screen control layer of an AR viewer. It switches between a vertical and a
 * horizontal copy of the same UI, sends every button press through one name-based dispatcher, and
 * keeps a favourite flag in PlayerPrefs that is reported to GetMovieSC when the object is
 * destroyed. Awake finds the scene objects, shows the vertical layout and starts
 * EnterPriseLoadController. IsOrientation then points every UI reference and button listener at
 * whichever layout is active, so later handlers act on the visible copy. Menu actions open
 * sub-panels under TipsButton, fill them from network resource lists or cached files, and switch
 * the tracked target between video, a model child and a captured picture.
 */
using System.IO;
using Assets.SelfCreated.Scripts.Utility;
using LitJson;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;
using System;
using Assets.SelfCreated.Scripts.Framework.Core;
using Assets.SelfCreated.Scripts.Framework.Interfaces;
using BestHTTP;
using MiniWeChat;
using Vuforia;


/// <summary>
/// Derives from ViewBase and overrides its OnDestroy. It needs an AudioSource and a BookFullScreen
/// on the same object, plus children named VerticalUI and HerizontalUI, each holding TopBar,
/// BottomBar, MenuPanel and Frame.
/// </summary>
public class EnterPriseMainBunttonManager :ViewBase {

    #region UI面板上的组件

    /// <summary>
    /// 下面的第一个Return按钮
    /// </summary>
    public UnityEngine.UI.Button Reset_Button_H;


    /// <summary>
    /// 上面的第一个Return按钮
    /// </summary>
    public UnityEngine.UI.Button Reset_Button_V;

    /// <summary>
    /// 播放或者暂停的图片
    /// </summary>
    public UnityEngine.UI.Image PlayOrPause;

    /// <summary>
    /// 全屏的Image
    /// </summary>
    public Image FullScreen;

    /// <summary>
    /// 截图的声音 
    /// </summary>
    public AudioClip PhotoClip;


    /// <summary>
    /// 横版视频进度条
    /// </summary>
    public Slider Progress;



    /// <summary>
    /// 声音调节
    /// </summary>
    public Slider VolumPanel;


    #endregion

    #region 私有成员

    /// <summary>
    /// Root of the active layout's menu. IsOrientation reassigns it on every layout switch, so
    /// every menu method reads the copy under whichever of VerticalUI or HerizontalUI is shown.
    /// </summary>
    private UnityEngine.GameObject MenuPanel;

    /// <summary>
    /// 判断是否动画状态
    /// </summary>
    public bool isMenu=false;

    /// <summary>
    /// ARCamera父级 和画板 
    /// </summary>
    public static GameObject CameraPlan;
    /// <summary>
    /// Both scene references are found by exact GameObject name in Awake and stay null if no object
    /// carries that name.
    /// </summary>
    public static GameObject ARCameraParent;

    /// <summary>
    /// 标记全屏模式的对象 
    /// </summary>
    public GameObject FarmeGameObject;




    /// <summary>
    /// 竖着全屏播放的时候横版面板
    /// </summary>
    private RectTransform HorizontalPanel;

    /// <summary>
    /// 菜单显示省略画外音
    /// </summary>
    private List<Dictionary<string, string>> imageInfoList;
    #endregion


    #region 全局静态成员

    /// <summary>
    /// The ten control buttons of the active layout. IsOrientation clears and refills this list on
    /// each call, so listeners go only to the visible copy.
    /// </summary>
    private List<GameObject> listBtn = new List<GameObject>();

    /// <summary>
    /// Sprites gathered for the share panel, one list per image type. After insertion only their
    /// counts matter, because SetMovieInfoImage sizes the scroll content from them.
    /// DiscriminateBill clears all three before each new fetch.
    /// </summary>
    private List<Sprite> HorizontalImageList_s = new List<Sprite>();
    private List<Sprite> HorizontalImageList_l = new List<Sprite>();
    private List<Sprite> VerticalImageList_h = new List<Sprite>();


    /// <summary>
    /// One-shot callback for the Return button. It is set to null right after it runs, so a second
    /// press does nothing until some script assigns it again.
    /// </summary>
    public static Action RetrenAction;

    /// <summary>
    /// Must be set before Awake, which copies it into EnterPriseLoadController. The menu's resource
    /// requests also read it.
    /// </summary>
    public static string resourceId;

    /// <summary>
    /// 企业URL链接
    /// </summary>
    public static string EnterPriseURL;

    /// <summary>
    /// 产品名字
    /// </summary>
    public static string produckName;


    /// <summary>
    /// 当前竖直屏幕：True 或 水平屏幕 ：False
    /// </summary>
    public static bool isOrientation = false;

    /// <summary>
    /// URL of the video last chosen through ChangeVideo. UpAndDownMovieInvoke looks it up in
    /// EnterPriseLoadController.resourceUrlList to step forward or back.
    /// </summary>
    public static string CurrentMovieUrl;


    private EnterPriseCameraCaptureStar m_capture;
    /// <summary>
    /// Each read runs a full scene search with FindObjectOfType and overwrites the cached field. It
    /// yields null when no such component exists at that moment.
    /// </summary>
    protected EnterPriseCameraCaptureStar CaptureMgr
    {
        get
        {
            m_capture = FindObjectOfType<EnterPriseCameraCaptureStar>();
            return m_capture;
        }
    }



    private EnterPrisePlayModoule m_playMedoule;
     /// <summary>
     /// Same per-read scene lookup as CaptureMgr, here for the play module that applies the pause
     /// state and receives the active sliders.
     /// </summary>
     protected EnterPrisePlayModoule PlayMedoulMgr
     {
         get
         {
             m_playMedoule = FindObjectOfType<EnterPrisePlayModoule>();
             return m_playMedoule;
         }
     }
    #endregion

    /// <summary>
    /// The order matters here. The static scene references and the data-set loader must exist
    /// before the loader's Load call. isOrientation is forced to false so the IsOrientation toggle
    /// lands on the vertical layout and leaves the flag true.
    /// </summary>
    private void Awake()
    {
        ARCameraParent =GameObject.Find("ARCamera Obj Parent");
        CameraPlan = GameObject.Find("MainCameraPanel");

        EnterPriseLoadController.ImageTargets = GameObject.Find("ImageTargets");
        // Find returns null when no object is named ImageTargets, and AddComponent then fails with
        // a NullReferenceException.
        EnterPriseLoadController.ImageTargets.AddComponent<SDCardDataSetLoader>();

        EnterPriseLoadController.resourceid = resourceId;
        isOrientation = false;
        IsOrientation();
        // Loading starts only after IsOrientation has run, so the play module already holds this
        // layout's Progress and VolumPanel sliders.
        UnitySingleton<EnterPriseLoadController>.GetInstance().Load();
    }

    #region EventButton


    /// <summary>
    /// 小工具播放界面监听的按钮 
    /// </summary>
    /// <param name="go"></param>
    public void OnCustomClick(GameObject go)
    {
        
        // Dispatches on the GameObject name, so renaming a button in either layout drops its
        // action without any error. Both layouts use the same child names, which lets one handler
        // serve both.
        switch (go.name)
        {
            case "Return":
                Debug.Log("返回上一个界面");
                ShowLoadingConstroller.Instance.Execute(new Message("Start"), null);
                if (RetrenAction != null)
                {
                    RetrenAction();
                    RetrenAction = null;
                }
    
          
                break;
            case "PlayOrPause":
                // The static pause flag is flipped before IsPlayAudio runs, so that call sees the
                // new value.
                EnterPrisePlayModoule.Paues = !EnterPrisePlayModoule.Paues;
                PlayMedoulMgr.IsPlayAudio();
                break;

            case "FullScreen":
                Debug.Log("全屏播放");
                GetComponent<BookFullScreen>().PlayBtnOnClick();

                // Entering fullscreen from the vertical layout (isOrientation true) also swaps to
                // the horizontal layout. The frame marker is then hidden while the model object is
                // showing.
                if (isOrientation) 
                {
                    IsOrientation();
                    if (EnterPriseChangeComand.ObjModle.activeSelf)
                    {
                        FarmeGameObject.SetActive(false);
                    }
                }
                break;
            case "Menu":
                OpenMenu();
                break;
            case "Volume":
                Debug.Log("打开音量调节按钮");
                // The slider's parent is the whole volume popup. Opening it closes the menu button
                // list so only one popup is visible; closing it leaves the menu alone.
                if (VolumPanel.transform.parent.gameObject.activeSelf)
                {
                    VolumPanel.transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    VolumPanel.transform.parent.gameObject.SetActive(true);
                    if (MenuPanel.transform.FindChild("Buttons").gameObject.activeSelf)
                    {
                        MenuPanel.transform.FindChild("Buttons").gameObject.SetActive(false);
                    }
                }

                break;
            case "Recording":
                Debug.Log("录屏");
                break;
            case "Photo":
                Debug.Log("截图");
              StartCoroutine(ScreenShot());

                break;
            case "ChangeUI":
                Debug.Log("横竖 屏幕切换");
                // Fullscreen is left first. Then the old layout's popups are closed before
                // IsOrientation repoints MenuPanel and VolumPanel; if the two calls were swapped,
                // HideAllMenusUI would act on the new layout's panels instead.
                if (BookFullScreen.state == VideoStates.FULLSCREEN)
                {
                    GetComponent<BookFullScreen>().PlayBtnOnClick();
                }

                HideAllMenusUI();
                IsOrientation();

                if (EnterPriseChangeComand.ObjModle.activeSelf)
                {
                    FarmeGameObject.SetActive(false);
                }
                break;
            case "Left_Button":
                // false steps to the previous playlist entry and true to the next; both directions
                // wrap around.
                UpAndDownMovieInvoke(false);
                break;
            case "Right_Button":
                UpAndDownMovieInvoke(true);
                break;
                
        }
    }


    /// <summary>
    /// Hides every UI Graphic under this object so the saved PNG holds only the camera view. It
    /// starts the save, then restores the graphics after a fixed half-second wait rather than when
    /// the save finishes.
    /// </summary>
    private IEnumerator ScreenShot()
    {
        // The file name is the current time as a long time string, so two shots within the same
        // second produce the same name.
        string PhotoName = DateTime.Now.ToLongTimeString();
        Debug.Log(PhotoName);
        // Requires an AudioSource on this object. PhotoClip plays once, on top of any sound
        // already playing.
        GetComponent<AudioSource>().PlayOneShot(PhotoClip);

        // 把自己 和 所有的 绘图控件禁用掉 
        var renderers = gameObject.GetComponentsInChildren<Graphic>(); foreach (var renderer in renderers)
            renderer.enabled = false;


        // Runs as a separate coroutine, so this method does not wait for the save before its own
        // timed wait starts.
        StartCoroutine(UnityPlugin.Instance.SavePngToSD(PhotoName));


        yield return new WaitForSeconds(0.5f);
        // 截图结束 恢复自己和所有的绘图控件
        foreach (var renderer in renderers)
            renderer.enabled = true;
    }


    /// <summary>
    /// Leaves every sub-panel under TipsButton inactive. If the menu button list was open, it is
    /// closed and the TipsButton container is shown, so a caller can then activate a single child
    /// panel in place of the list.
    /// </summary>
    private void ChangeTabTipsButton(GameObject go = null)
    {
        if (MenuPanel.transform.FindChild("Buttons").gameObject.activeSelf)
        {
            MenuPanel.transform.FindChild("Buttons").gameObject.SetActive(false);
            MenuPanel.transform.FindChild("TipsButton").gameObject.SetActive(true);
        }
        GameObject tipsParent = MenuPanel.transform.FindChild("TipsButton").gameObject;
        int length = tipsParent.transform.childCount;
        for (int i = 0; i < length; i++)
        {
            tipsParent.transform.GetChild(i).gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 隐藏所有菜单UI界面
    /// </summary>
    public void HideAllMenusUI()
    {
        // Closes the tip sub-panels and the volume popup of whichever layout MenuPanel and
        // VolumPanel currently point to.
        ChangeTabTipsButton();
        VolumPanel.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// 菜单面板上面的按钮
    /// </summary>
    private void MenuPlanButton()
    {
   
        // Wires each child of Buttons to OnCustomClikMenu. Any child that already has an
        // EventTriggerListener is skipped, so reopening the menu does not attach a second handler.
        Transform tf = MenuPanel.transform.FindChild("Buttons").transform;
        for (int i = 0; i < tf.childCount; i++)
        {
            Button btn = tf.GetChild(i).GetComponent<Button>();

            if (btn.GetComponent<EventTriggerListener>() == null)
            {
                EventTriggerListener trigger = EventTriggerListener.AddEvent(btn.gameObject);
                trigger.OnCustomClick = OnCustomClikMenu;
            }
        }

        //判断是否要禁用 模块  
        string userid = PlayerPrefs.GetString(PlayerPrefsEnum.User.ToString());
        // With no stored user id, the favourite entry (Button_1) is greyed and its event removed.
        // PlayerPrefs returns an empty string for a missing key, and that counts as empty here.
        if (string.IsNullOrEmpty(userid))
        {
            ProhibitButton(MenuPanel.transform.FindChild("Buttons/Button_1/Text").transform, "添加收藏");
        }
    }

    /// <summary>
    /// 菜单面板 内部界面按钮 的OnClick
    /// </summary>
    private void OnCustomClikMenu(GameObject bt)
    {
        // Button names here must match the children of MenuPanel/Buttons. Button_0 opens the
        // poster panel, Button_1 toggles the favourite flag and Button_2 opens the company link.
        switch (bt.name)
        {
            case "MenuON":
                OpenMenu();
                break;
            case "Button_0"://扫码
                ChangeTabTipsButton();
                // ChangeTabTipsButton runs first so the poster panel is the only active child.
                // DiscriminateBill then checks that this panel is active before loading images.
                bt.transform.parent.parent.FindChild("TipsButton/CanScannerPosterPanel").gameObject.SetActive(true);
                DiscriminateBill();
                break;
            case "Button_1"://收藏
                // The favourite flag is the string "1" or "0". Any other value, including the
                // empty string of an unset key, matches no case: the label and flag stay unchanged
                // and the tip is shown without ContentText.
                string shouCangState = PlayerPrefs.GetString(PlayerPrefsEnum.ShouCang.ToString());

                Dictionary<string, string> tipsDataDic = new Dictionary<string, string>();
                tipsDataDic["TipsName"] = "TipShouCang";
                if (shouCangState != null)
                {
                    // Both branches flip the flag the same way. Only the horizontal layout
                    // (isOrientation false) adds a Title entry to the tip data.
                    if (!isOrientation)
                    {
                        if (shouCangState == "1")
                        {
                           
                            bt.transform.GetChild(0).transform.GetComponent<Text>().text ="添加收藏";
                            tipsDataDic["ContentText"] = "已移除收藏";
                            tipsDataDic["Title"] = "Heroizont";
                            PlayerPrefs.SetString(PlayerPrefsEnum.ShouCang.ToString(), "0");
                        }
                        else if (shouCangState == "0")
                        {
                       
                            bt.transform.GetChild(0).transform.GetComponent<Text>().text = "移除收藏";
                            tipsDataDic["ContentText"] = "已添加收藏";
                            tipsDataDic["Title"] = "Heroizont";
                            PlayerPrefs.SetString(PlayerPrefsEnum.ShouCang.ToString(), "1");
                        }
                    }
                    else
                    {
                        switch (shouCangState)
                        {
                            case "1":
                                bt.transform.GetChild(0).transform.GetComponent<Text>().text = "添加收藏";
                                tipsDataDic["ContentText"] = "已移除收藏";
                                PlayerPrefs.SetString(PlayerPrefsEnum.ShouCang.ToString(), "0");
                                break;
                            case "0":
                                bt.transform.GetChild(0).transform.GetComponent<Text>().text = "移除收藏";
                                tipsDataDic["ContentText"] = "已添加收藏";
                                PlayerPrefs.SetString(PlayerPrefsEnum.ShouCang.ToString(), "1");
                                break;
                        }
                    }

                      TipsPlanelView.Instance.ShowTips(tipsDataDic,null,null,null,null);
                }


                // The flag is only saved here and not sent anywhere; OnDestroy reports it. Closing
                // the panels and clearing isMenu leave the menu shut.
                ChangeTabTipsButton();
                isMenu = false;
                break;

            case "Button_2":

                // Only a null link is skipped; an empty string is still passed to OpenURL.
                if (EnterPriseURL != null)
                {
                    Application.OpenURL(EnterPriseURL);
                }
                break;
        }
    }

    /// <summary>
    /// 打开菜单
    /// </summary>
    private void OpenMenu()
    {
        Debug.Log("打开菜单项");
        // isMenu flips on every call, whether or not the button list below ends up shown.
        isMenu = !isMenu;


        // Syncs Button_1's label with the stored favourite flag before the list appears. An unset
        // flag leaves the label as it was.
        string shouCangState = PlayerPrefs.GetString(PlayerPrefsEnum.ShouCang.ToString());
        if (shouCangState != null)
        {
            switch (shouCangState)
            {
                case "1":
                    MenuPanel.transform.FindChild("Buttons/Button_1").transform.GetChild(0).GetComponent<Text>().text = "移除收藏";
                    break;
                case "0":
                    MenuPanel.transform.FindChild("Buttons/Button_1").transform.GetChild(0).GetComponent<Text>().text = "添加收藏";
                    break;
            }
        }




        // Works as a toggle. An open list closes; otherwise the volume popup and any tip sub-panel
        // close, the list is shown and its buttons are wired.
        if (MenuPanel.transform.FindChild("Buttons").gameObject.activeSelf)
        {
            MenuPanel.transform.FindChild("Buttons").gameObject.SetActive(false);
        }
        else
        {


            if (VolumPanel.transform.parent.gameObject.activeSelf)
            {
                VolumPanel.transform.parent.gameObject.SetActive(false);
            }


            MenuPanel.transform.FindChild("Buttons").gameObject.SetActive(true);
            MenuPanel.transform.FindChild("TipsButton").gameObject.SetActive(false);
            MenuPlanButton();



        }
    }
    /// <summary>
    /// Disables a menu entry. The label is wrapped in a rich-text color tag, and the click event is
    /// removed from the label's parent, which is the button itself.
    /// </summary>
    private void ProhibitButton(Transform tf, string ButtonName)
    {
        tf.GetComponent<Text>().text = "<color=#828282FF>" + ButtonName + "</color>";
        EventTriggerListener.RemoveEvent(tf.parent.gameObject);
       

    }
    /// <summary>
    /// Restores a label by wrapping it in a different color tag. Unlike ProhibitButton, it does not
    /// touch click events.
    /// </summary>
    private void StartButton(Transform tf, string Buttonname)
    {
        tf.GetComponent<Text>().text = "<color=#323232FF>" + Buttonname + "</color>";
    }
    #endregion


    /// <summary>
    /// 退出小工具的时候 记录  收藏状态 
    /// </summary>
    public override void OnDestroy()
    {
        // The favourite flag collected during the session is sent once, on destruction. "1" adds
        // the favourite, "0" removes it, and a missing or other value is only logged.
        string state = PlayerPrefs.GetString(PlayerPrefsEnum.ShouCang.ToString());
        Debug.Log(state);

        switch (state)
        {
            case "1":
                GetMovieSC.Instance.AddSC();
                break;
            case "0":
                GetMovieSC.Instance.RemoveSC();
                break;
            default:
                Util.Log("NUll");
                break;
        }
    }


    /// <summary>
    /// 显示或者隐藏模型  按标记按钮（底下的第一个按钮）
    /// </summary>
    private void ShowOrHideModle()
    {
        // Acts only while the image target is tracked; otherwise nothing changes.
        if (EnterPriseTrackableEventHandler.IsFound)
        {

            EnterPriseLoadController.VideoPlanel.GetComponent<Renderer>().enabled = false; EnterPriseLoadController.VideoPlanel.gameObject.SetActive(false);

            // The model is taken to be the third child (index 2) of the video plane's grandparent.
            // With fewer children, GetChild fails.
            GameObject ObjModle = EnterPriseLoadController.VideoPlanel.parent.parent.GetChild(2).gameObject;

            // Toggles between model and video. Hiding the model stops this object's AudioSource
            // and shows the video plane; showing it starts the audio and hides the plane. The
            // captured picture is hidden either way.
            if (ObjModle.activeSelf)
            {
                transform.GetComponent<AudioSource>().Stop();
                ObjModle.gameObject.SetActive(false);

                EnterPriseLoadController.VideoPlanel.GetComponent<Renderer>().enabled = true;
                EnterPriseLoadController.VideoPlanel.gameObject.SetActive(true);
                EnterPriseCameraCaptureStar.renderer.gameObject.SetActive(false);
            }
            else
            {
                transform.GetComponent<AudioSource>().Play();
                ObjModle.gameObject.SetActive(true);
                EnterPriseLoadController.VideoPlanel.GetComponent<Renderer>().enabled = false;
                EnterPriseLoadController.VideoPlanel.gameObject.SetActive(false);
                EnterPriseCameraCaptureStar.renderer.gameObject.SetActive(false);
            }
        }
    }



    #region 画页码


    /// <summary>
    /// 分享打破菜单面板上用户墙上面那个按钮
    /// </summary>
    private void DiscriminateBill()
    {

        // HorizontalPanel is set here and read later by SetMovieInfoImage, so image callbacks must
        // arrive only after this method has run.
        GameObject mainPanel = MenuPanel.transform.FindChild("TipsButton/CanScannerPosterPanel").gameObject;
        HorizontalPanel = mainPanel.transform.FindChild("HorizontalPanel/Panel").GetComponent<RectTransform>();

        // The children and the three sprite lists are cleared together, so the width computed from
        // the counts stays in step with the items actually shown.
        HorizontalPanel.ClearChild();
        VerticalImageList_h.Clear();
        HorizontalImageList_s.Clear();
        HorizontalImageList_l.Clear();
        if (mainPanel.activeSelf)
        {
            // Pressing the close button hides the tip panels and, in fullscreen, also clears
            // isMenu.
            mainPanel.transform.FindChild("Colse").GetComponent<Button>().onClick.AddListener(delegate
            {
                ChangeTabTipsButton();
                if (BookFullScreen.state == VideoStates.FULLSCREEN)
                {
                    isMenu = false;
                }

            });

            Debug.Log(HorizontalPanel.name + "::::");

            // Three separate requests, one per image type. Items are appended in the order the
            // responses are handled, not grouped by type.
            UnitySingleton<GetNeteorkResourceInfo>.GetInstance().GetResourceInfo(resourceId, ResourceType.IMAGE, delegate(object _jsonData)
            {
                GetResourceImage(_jsonData);
            });
            UnitySingleton<GetNeteorkResourceInfo>.GetInstance().GetResourceInfo(resourceId, ResourceType.SHORT_IMAGE, delegate(object _jsonData)
            {
                GetResourceImage(_jsonData);
            });
            UnitySingleton<GetNeteorkResourceInfo>.GetInstance().GetResourceInfo(resourceId, ResourceType.VERTICAL_IMAGE, delegate(object _jsonData)
            {
                GetResourceImage(_jsonData);
            });
        }


    }

    public void GetResourceImage(object imageinfo)
    {
        // Serialising and then parsing turns whatever object the callback passed into a LitJson
        // JsonData array. Each element needs type and resourceurl fields.
        JsonData SDKImage = JsonMapper.ToObject(JsonMapper.ToJson(imageinfo));
        for (int i = 0; i < SDKImage.Count; i++)
        {
            //Type 1为正式资源名称，Type 2 为短名称，Type 3 为竖版图片 
            string type = SDKImage[i]["type"].ToString();
            string resourceurl = SDKImage[i]["resourceurl"].ToString();
            string filename = Path.GetFileName(resourceurl);
            // path is the absolute cache location checked with File.Exists. locaPath is the form
            // passed to WWW to load that same file.
            string path = Util.DataPath + Util.GetFileEndPath(resourceurl, "resource") + filename;
            string locaPath = Util.GetRelativePath() + Util.GetFileEndPath(resourceurl, "resource") + filename;

            // A cached file is loaded locally. Otherwise the image is downloaded, shown at once
            // and written to the cache, so the next fetch finds it on disk.
            if (File.Exists(path))
            {
                StartCoroutine(GetMovieImage(locaPath, type));

            }
            else
            {
                NetworkManagerInstance.SendGetType(resourceurl, null, delegate(IMessage message)
                {
                    HTTPResponse www = (HTTPResponse)message.Body;
                    Texture2D text2d = www.DataAsTexture2D;
                    // The sprite is placed before the PNG is saved, so the item already appears
                    // even if the save fails.
                    SetMovieInfoImage(text2d, type);

                    filename = Path.GetFileName(resourceurl);
                    // Here path holds only the directory, because SaveBookListImage takes the
                    // directory and the file name separately.
                    path = Util.DataPath + Util.GetFileEndPath(resourceurl, "resource");
                    locaPath = Util.GetRelativePath() + Util.GetFileEndPath(resourceurl, "resource") + filename;
                    NetworkManagerInstance.SaveBookListImage(path, filename, www.DataAsTexture2D.EncodeToPNG());

                }, delegate(IMessage obj)
                {
                    // Download errors are only logged, and that image is simply missing from the
                    // panel.
                    Util.Log(obj);
                });
            }
        }
    }
    /// <summary>
    /// Waits until the WWW request completes, then passes the texture on with the same type code.
    /// </summary>
    public IEnumerator GetMovieImage(string filePath, string _type)
    {

        WWW www = new WWW(filePath);
        yield return www;
        Texture2D Text2d = www.texture;
        SetMovieInfoImage(Text2d, _type);

    }

    /// <summary>
    /// 设置点击分享展示的图片   (type 1横版，type 2 短横版，type 3竖版图片)
    /// </summary>
    /// <param name="text2d"></param>
    /// <param name="_type"></param>
    private void SetMovieInfoImage(Texture2D text2d, string _type)
    {
        Sprite sp = UISprite.TextureToSprite(text2d);
        // Type "1" clones the ItemBill_l template, "2" clones Item_Bilh and "3" clones ItemBill_s;
        // each template is a sibling of the content panel. The sprite is added to the list whose
        // count drives the width.
        switch (_type)
        {
            case "1"://横版
                HorizontalImageList_l.Add(sp);
                GameObject Item_l = Instantiate(HorizontalPanel.parent.FindChild("ItemBill_l").gameObject);
                // Assigning parent directly keeps the clone's world position. Local rotation and
                // scale are then reset so it matches the panel.
                Item_l.transform.parent = HorizontalPanel;
                Item_l.name = "Item_Billl_1";
                Item_l.transform.localRotation = Quaternion.identity;
                Item_l.transform.localScale = Vector3.one;
                Item_l.gameObject.SetActive(true);
                Item_l.transform.GetComponent<Image>().sprite = sp;
                break;
            case "2"://短横版
                HorizontalImageList_s.Add(sp);
                GameObject Item_s = Instantiate(HorizontalPanel.parent.FindChild("Item_Bilh").gameObject);
                Item_s.transform.parent = HorizontalPanel;
                Item_s.name = "Item_Bilh_2";
                Item_s.transform.localRotation = Quaternion.identity;
                Item_s.transform.localScale = Vector3.one;
                Item_s.gameObject.SetActive(true);
                Item_s.transform.GetComponent<Image>().sprite = sp;
                break;
            case "3"://竖版
                VerticalImageList_h.Add(sp);
                 GameObject Item_h = Instantiate(HorizontalPanel.parent.FindChild("ItemBill_s").gameObject);
                 Item_h.transform.parent = HorizontalPanel;
                 Item_h.name = "Item_Bills_3";
                 Item_h.transform.localRotation = Quaternion.identity;
                 Item_h.transform.localScale = Vector3.one;
                 Item_h.gameObject.SetActive(true);
                Item_h.transform.GetComponent<Image>().sprite = sp;
                break;

            // An unknown type adds no item, but the size below is still recomputed from the
            // unchanged counts.
            default:
                Debug.Log("没有这个图片 Type" + _type);
                break;
        }
        // Width is the sum of fixed item widths: 232 per vertical, 500 per short and 774 per long
        // image. For example, one vertical, two short and one long give 232 + 1000 + 774 = 2006,
        // with the height fixed at 332.
        HorizontalPanel.sizeDelta = new Vector2(VerticalImageList_h.Count * 232 + HorizontalImageList_s.Count * 500 + HorizontalImageList_l.Count * 774, 332);
    }


    #endregion

    #region 生成 书页角

    /// <summary>
    /// 画页码  现实书页角s
    /// </summary>
    private void ChangeStarPhoto()
    {
        // Builds the page-corner list under GroupOptionsPanel from the ALPHA_IMAGE resource list.
        // Each entry's Url is bound to its own button for OnStarClick.
        GameObject mainPanel = MenuPanel.transform.FindChild("TipsButton/GroupOptionsPanel/Panel").gameObject;
        RectTransform parentPanel = mainPanel.transform.FindChild("Panel").GetComponent<RectTransform>();
        parentPanel.ClearChild();

        if (mainPanel.activeSelf)
        {
            mainPanel.transform.parent.FindChild("Colse").GetComponent<Button>().onClick.AddListener(delegate
            {
                ChangeTabTipsButton();
                if (BookFullScreen.state == VideoStates.FULLSCREEN)
                {
                    isMenu = false;
                }
            });
            // The callback data must be a List of dictionaries with Name and Url keys; the cast
            // throws on any other shape.
            UnitySingleton<GetNeteorkResourceInfo>.GetInstance().GetResourceInfo(resourceId, ResourceType.ALPHA_IMAGE, delegate(object DataList)
            {
                imageInfoList = (List<Dictionary<string, string>>)DataList;
                int starY = -45;
                for (int n = 0; n < imageInfoList.Count; n++)
                {
                    string value = imageInfoList[n]["Name"];
                    // Url and InsBtn are declared inside the loop, so each button's lambda
                    // captures its own values rather than the last ones.
                    string Url = imageInfoList[n]["Url"];
                    GameObject InsBtn = Instantiate(mainPanel.transform.FindChild("StarName").gameObject);
                    InsBtn.transform.parent = parentPanel;
                    InsBtn.gameObject.SetActive(true);

                    // starY drops by 117 before each placement, so the first item sits at -162 and
                    // the second at -279.
                    starY -= 117;
                    InsBtn.transform.localPosition = new Vector3(-251, starY, 0);
                    InsBtn.transform.localRotation = Quaternion.identity;
                    InsBtn.transform.localScale = Vector3.one;
                    InsBtn.name = "StarName_" + n;
                    InsBtn.transform.FindChild("Text").GetComponent<Text>().text = value;
                    InsBtn.GetComponent<Button>().onClick.AddListener(() => OnStarClick(InsBtn, Url));

                }
                // Height is the child count times one grid cell plus spacing; the width is fixed
                // at 540.
                parentPanel.sizeDelta = new Vector2(540, parentPanel.childCount * (parentPanel.GetComponent<GridLayoutGroup>().cellSize.y + parentPanel.GetComponent<GridLayoutGroup>().spacing.y));

            });

        }
    }

    /// <summary>
    /// 画页码  里能够的按钮  ( 用来改变书页角) 
    /// </summary>
    /// <param name="go"></param>
    /// <param name="URl"></param>
    private void OnStarClick(GameObject go, string URl)
    {
        // Acts only while the options panel is visible. The clicked button is matched by name
        // among the list's children; then the video is hidden, the captured picture is shown and
        // CaptureMgr switches to the image at that URL.
        GameObject mainPanel = MenuPanel.transform.FindChild("TipsButton/GroupOptionsPanel").gameObject;
        if (mainPanel.activeSelf)
        {
            for (int i = 0; i < mainPanel.transform.FindChild("Panel/Panel").transform.childCount; i++)
            {
                Transform tf = mainPanel.transform.FindChild("Panel/Panel").GetChild(i);
                if (tf.name == go.name)
                {
                    //得到ID 处理数据 
                    EnterPriseLoadController.VideoPlanel.GetComponent<Renderer>().enabled = false;
                    EnterPriseLoadController.VideoPlanel.gameObject.SetActive(false);
                    EnterPriseCameraCaptureStar.renderer.gameObject.SetActive(true);

                    CaptureMgr.ChangeSprite(URl);
                    ChangeTabTipsButton();
                    if (BookFullScreen.state == VideoStates.FULLSCREEN)
                    {
                        isMenu = false;
                    }
                }
            }
        }
    }

    #endregion

    #region 目录显示


    /// <summary>
    ///制作书的目录索引
    /// </summary>
    private void SetmovieButton()
    {
        // Creates one button per name in resourceMovienameLiaList. Button i must correspond to
        // resourceUrlList[i], because OnVideoClick turns the clicked button's sibling index into a
        // playlist index.
        GameObject mainPanel = MenuPanel.transform.FindChild("TipsButton/ChooseVideo").gameObject;
        GameObject parentPanel = mainPanel.transform.FindChild("Panel/Panel").gameObject;
        parentPanel.transform.ClearChild();

        if (mainPanel.activeSelf)
        {
            mainPanel.transform.FindChild("Colse").GetComponent<Button>().onClick.AddListener(delegate
            {
                ChangeTabTipsButton();

                if (BookFullScreen.state == VideoStates.FULLSCREEN)
                {

                    isMenu = false;
                }
            });
            for (int i = 0; i < EnterPriseLoadController.resourceMovienameLiaList.Count; i++)
            {
                GameObject ItemBtn = Instantiate(parentPanel.transform.parent.FindChild("Button").gameObject);
                ItemBtn.transform.parent = parentPanel.transform;
                ItemBtn.SetActive(true);

                ItemBtn.name = "Button_" + i;
                ItemBtn.transform.localRotation = Quaternion.identity;
                ItemBtn.transform.localScale = Vector3.one;
                ItemBtn.GetComponent<Button>().onClick.RemoveAllListeners();
                // ItemBtn is declared per iteration, so each button passes itself to OnVideoClick.
                ItemBtn.GetComponent<Button>().onClick.AddListener(() => OnVideoClick(ItemBtn));
                ItemBtn.transform.FindChild("Text").GetComponent<Text>().text = EnterPriseLoadController.resourceMovienameLiaList[i];
            }



            // Height uses the name count rather than childCount, so it covers only the buttons
            // just created.
            parentPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(540, EnterPriseLoadController.resourceMovienameLiaList.Count * (parentPanel.GetComponent<GridLayoutGroup>().cellSize.y + parentPanel.GetComponent<GridLayoutGroup>().spacing.y));



        }

    }
    private void OnVideoClick(GameObject btchange)
    {
        GameObject mainPanel = MenuPanel.transform.FindChild("TipsButton/ChooseVideo").gameObject;
        Transform parentPanel = mainPanel.transform.FindChild("Panel/Panel").transform;

        if (mainPanel.activeSelf)
        {
            // Clicks are ignored while no target is tracked and the view is in the UNFILL state.
            if (!EnterPriseTrackableEventHandler.IsFound && BookFullScreen.state == VideoStates.UNFILL)
            {
                return;
            }
            for (int i = 0; i < parentPanel.childCount; i++)
            {
                // The matching button's sibling index is the playlist index. For example, the
                // child at index 2 plays resourceUrlList[2].
                if (parentPanel.GetChild(i).name == btchange.name)
                {
                    ChangeVideo(i);
                }
            }

        }
    }

    #endregion

    #region 上下播放切换




    /// <summary>
    /// 修改播放的视频 
    /// </summary>
    /// <param name="count"></param>
    public void ChangeVideo(int count)
    {
        // Guards the GetChild(2) call: the model child is looked up only when the grandparent has
        // at least three children. If the model is showing, it is hidden and its audio stopped.
        if (EnterPriseLoadController.VideoPlanel.parent.parent.childCount >= 3)
        {
            GameObject ObjModle = EnterPriseLoadController.VideoPlanel.parent.parent.GetChild(2).gameObject;
            if (ObjModle.activeSelf)
            {
                transform.GetComponent<AudioSource>().Stop();
                ObjModle.gameObject.SetActive(false);
            }
        }
        // The captured picture is hidden and the video plane shown and enabled, so the video
        // replaces whatever content was on the target.
        EnterPriseCameraCaptureStar.renderer.gameObject.SetActive(false);
        EnterPriseLoadController.VideoPlanel.gameObject.SetActive(true);
        EnterPriseLoadController.VideoPlanel.GetComponent<Renderer>().enabled = true;
        // The chosen entry becomes the current video and plays on the found target's player.
        CurrentMovieUrl = EnterPriseLoadController.resourceUrlList[count];
        // The index was used on the line above, so an out-of-range count throws there and nothing
        // is loaded.
        BookPlayVideo.mediaPlayer.Load(CurrentMovieUrl);
        BookPlayVideo.mediaPlayer.Play();
        ChangeTabTipsButton();
    }

    /// <summary>
    /// 播放列表的 前一个 views 后一个views
    /// </summary>
    /// <param name="Context">前一个 views 后一个views</param>
    private void UpAndDownMovieInvoke(bool Context)
    {
        if (EnterPriseLoadController.resourceUrlList.Count > 0)
        {
            // Stepping needs a current URL, a tracked target and a visible video plane. While the
            // model or picture is showing, the buttons only log.
            if (CurrentMovieUrl != null && EnterPriseTrackableEventHandler.IsFound && EnterPriseLoadController.VideoPlanel.GetComponent<Renderer>().enabled)
            {
                for (int i = 0; i < EnterPriseLoadController.resourceUrlList.Count; i++)
                {
                    // The current URL is found by linear search. If it is not in the list, no case
                    // matches and nothing changes.
                    if (CurrentMovieUrl == EnterPriseLoadController.resourceUrlList[i])
                    {
                        if (Context)
                        {
                            // Next wraps around: with three URLs, index 0 goes to 1 and index 2
                            // goes back to 0.
                            if (i < EnterPriseLoadController.resourceUrlList.Count - 1)
                            {
                                ChangeVideo(i + 1);

                                // The break matters because ChangeVideo updates CurrentMovieUrl to
                                // the next entry. Without it, the loop would match that later
                                // index and step again.
                                break;
                            }
                            if (i >= EnterPriseLoadController.resourceUrlList.Count - 1)
                            {
                                ChangeVideo(0);

                                break;

                            }
                        }
                        else
                        {
                            // Previous wraps the other way: index 0 goes to the last entry, Count
                            // - 1.
                            if (i <= 0)
                            {
                                int length = EnterPriseLoadController.resourceUrlList.Count;
                                ChangeVideo(length - 1);
                                break;
                            }
                            if (i > 0 && i <= EnterPriseLoadController.resourceUrlList.Count - 1)
                            {
                                ChangeVideo(i - 1);

                                break;
                            }

                        }
                    }
                }
            }
            else
            {
                Util.Log("当前无播放视频");
            }
        }
        else
        {
            Util.Log("没有 视频播放列表 ");
        }
    }

    #endregion




    #region 水平垂直切换

    private void IsOrientation()
    {
        // Works as a toggle on the static flag. true switches to HerizontalUI and clears the flag;
        // false switches to VerticalUI and sets it. Afterwards, true means the vertical layout is
        // showing.
        listBtn.Clear();
        if (isOrientation)
        {
            transform.FindChild("VerticalUI").gameObject.SetActive(false);
            transform.FindChild("HerizontalUI").gameObject.SetActive(true);
            isOrientation = false;
            GameObject judgeObj = transform.Find("HerizontalUI").gameObject;

            listBtn.Add(judgeObj.transform.FindChild("TopBar/Return").gameObject);
            listBtn.Add(judgeObj.transform.FindChild("TopBar/PlayOrPause").gameObject);
            listBtn.Add(judgeObj.transform.FindChild("TopBar/FullScreen").gameObject);
            listBtn.Add(judgeObj.transform.FindChild("TopBar/Menu").gameObject);
            listBtn.Add(judgeObj.transform.FindChild("TopBar/Volume").gameObject);
            listBtn.Add(judgeObj.transform.FindChild("BottomBar/Recording").gameObject);
            listBtn.Add(judgeObj.transform.FindChild("BottomBar/Photo").gameObject);
            listBtn.Add(judgeObj.transform.FindChild("BottomBar/ChangeUI").gameObject);
            listBtn.Add(judgeObj.transform.FindChild("BottomBar/Left_Button").gameObject);
            listBtn.Add(judgeObj.transform.FindChild("BottomBar/Right_Button").gameObject);


            // Every public UI reference is reassigned to the active layout, so handlers such as
            // OnCustomClick touch only the visible copy.
            PlayOrPause = judgeObj.transform.FindChild("TopBar/PlayOrPause").GetComponent<Image>();
            FullScreen = judgeObj.transform.FindChild("TopBar/FullScreen").GetComponent<Image>();
            VolumPanel = judgeObj.transform.FindChild("TopBar/VolumPanel/Slider").GetComponent<Slider>();
            Progress = judgeObj.transform.FindChild("TopBar/Progress").GetComponent<Slider>();
            MenuPanel = transform.FindChild("HerizontalUI/MenuPanel").gameObject;
            FarmeGameObject = judgeObj.transform.FindChild("Frame").gameObject;
            FarmeGameObject.transform.FindChild("name").GetComponent<Text>().text = "展示>"+produckName;

            // When a model exists, the reset button turns it back to a rotation of 30 degrees
            // about the y axis.
            Reset_Button_H.onClick.AddListener(delegate
            {
                if (EnterPriseChangeComand.ObjModle)
                {
                    EnterPriseChangeComand.ObjModle.transform.localRotation =Quaternion.Euler(0,30,0);
                }
            });

        }
        else
        {
            transform.FindChild("VerticalUI").gameObject.SetActive(true);
            transform.FindChild("HerizontalUI").gameObject.SetActive(false);
            isOrientation = true;
            GameObject judgeObj = transform.Find("VerticalUI").gameObject;

            listBtn.Add(judgeObj.transform.FindChild("TopBar/Return").gameObject);
            listBtn.Add(judgeObj.transform.FindChild("TopBar/PlayOrPause").gameObject);
            listBtn.Add(judgeObj.transform.FindChild("TopBar/FullScreen").gameObject);
            listBtn.Add(judgeObj.transform.FindChild("TopBar/Menu").gameObject);
            listBtn.Add(judgeObj.transform.FindChild("TopBar/Volume").gameObject);
            listBtn.Add(judgeObj.transform.FindChild("BottomBar/Recording").gameObject);
            listBtn.Add(judgeObj.transform.FindChild("BottomBar/Photo").gameObject);
            listBtn.Add(judgeObj.transform.FindChild("BottomBar/ChangeUI").gameObject);
            listBtn.Add(judgeObj.transform.FindChild("BottomBar/Left_Button").gameObject);
            listBtn.Add(judgeObj.transform.FindChild("BottomBar/Right_Button").gameObject);

            PlayOrPause = judgeObj.transform.FindChild("TopBar/PlayOrPause").GetComponent<Image>();
            FullScreen = judgeObj.transform.FindChild("TopBar/FullScreen").GetComponent<Image>();
            VolumPanel = judgeObj.transform.FindChild("TopBar/VolumPanel/Slider").GetComponent<Slider>();
            Progress = judgeObj.transform.FindChild("TopBar/Progress").GetComponent<Slider>();
            MenuPanel = transform.FindChild("VerticalUI/MenuPanel").gameObject;
            FarmeGameObject = judgeObj.transform.FindChild("Frame").gameObject;
            FarmeGameObject.transform.FindChild("name").GetComponent<Text>().text = "展示>" + produckName;

            Reset_Button_V.onClick.AddListener(delegate
            {
                if (EnterPriseChangeComand.ObjModle)
                {
                    EnterPriseChangeComand.ObjModle.transform.localRotation = Quaternion.Euler(0, 30, 0);
                }
            });
        }

        // The active sliders are handed to the play module's statics before ChangeUIValue runs, so
        // that call updates the sliders on screen.
        EnterPrisePlayModoule.Progress = this.Progress;
        EnterPrisePlayModoule.VolumPanel = this.VolumPanel;
        PlayMedoulMgr.ChangeUIValue();

        
        // OnCustomClick is assigned rather than added, so each listener returned here holds
        // exactly one click handler.
        for (int i = 0; i < listBtn.Count; i++)
        {
            EventTriggerListener listener = EventTriggerListener.AddEvent(listBtn[i]);
            listener.OnCustomClick = OnCustomClick; 
        }

        Debug.Log("listBtn.Count:" + listBtn.Count);
    }

    #endregion
}
