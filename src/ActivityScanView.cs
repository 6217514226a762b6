/*
 * Runs a card-scanning prize activity on Vuforia image tracking. The player scans cards, each
 * found target lights its tile in a target list, and once all tiles are lit a prize form can be
 * filled in and uploaded. The view exists twice, a vertical and a horizontal copy: static fields
 * such as TipsPanel, TargetParent and MenuPanel alias the active copy, Init points them at the
 * vertical one and ChangeUI swaps them, while instance fields hold both copies. Start splits the
 * gift text, downloads the questions for type 4_2 into the local database and calls Init, which
 * builds tiles from cached or downloaded images and wires the buttons. Tracking results reach
 * OnTargetBeFound: type 4_1 lights the tile at once, while type 4_2 first asks that target's
 * questions through ShowQuestion and WaitAndCloseTip. JudgeFinish decides when the award prompt
 * and ShowLingJiangPanel are offered.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using BestHTTP;
using Assets.SelfCreated.Scripts.Framework.Core;
using Assets.SelfCreated.Scripts.Framework.Interfaces;
using Assets.SelfCreated.Scripts.Network;
using Assets.SelfCreated.Scripts.Utility;
using MiniWeChat;
using UnityEngine.Events;
using System.Runtime.InteropServices;
using System.Text;
using Debug = UnityEngine.Debug;
using Image = UnityEngine.UI.Image;

/// <summary>
/// 扫描解谜PC端活动稿
/// </summary>
public class ActivityScanView : View
{
    /// <summary>
    /// 实例
    /// </summary>
    public static ActivityScanView Instance;

    /// <summary>
    /// 题目索引
    /// </summary>
    public static int QuestionIndex;

    /// <summary>
    /// 题目数量
    /// </summary>
    public static int QuestionAmount;

    /// <summary>
    /// 答题选项父物体
    /// </summary>
    public static GameObject OptionParent;
    /// <summary>
    /// 横屏答题选项父物体
    /// </summary>
    public GameObject HOptionParent;
    /// <summary>
    /// 竖屏答题选项父物体
    /// </summary>
    public GameObject VOptionParent;

    /// <summary>
    /// Alias of the tips container in the active layout, set by Init and ChangeUI. The code finds
    /// its children DaTi, MuBiaoTiShi and ZhaoDaoLe by name, and its active state counts as "a tip
    /// is open", which makes OnTargetBeFound ignore scans.
    /// </summary>
    public static GameObject TipsPanel;

    public GameObject HTipsPanel;

    public GameObject VTipsPanel;
    /// <summary>
    /// Alias of the award prompt in the active layout. Both H and V copies get the gift sprite when
    /// the set is completed, so the prompt shows the prize in either layout.
    /// </summary>
    public static GameObject LingJiangTiShi;

    public GameObject HLingJiangTiShi;

    public GameObject VLingJiangTiShi;

    /// <summary>
    /// 领奖界面父物体
    /// </summary>
    public static GameObject LingJiangPanel;

    /// <summary>
    /// Both copies of the prize form hold NameInput, PhoneInput and AddressInput under
    /// InformationInputPanel. ShowLingJiangPanel copies the non-empty fields from the hidden copy
    /// into the shown one.
    /// </summary>
    public GameObject HLingJiangPanel;

    public GameObject VLingJiangPanel;

    /// <summary>
    /// Alias of the gift button in the active layout. The listeners live on HGiftPanel and
    /// VGiftPanel, which Init wires and ShowLingJiangPanel and its close and cancel handlers
    /// replace.
    /// </summary>
    public static GameObject GiftPanel;

    public GameObject HGiftPanel;

    public GameObject VGiftPanel;

    /// <summary>
    /// Alias of the fill-in reminder. ShowTipByTime shows it for two seconds after the prize form
    /// is cancelled, or after it is closed before a successful upload.
    /// </summary>
    public static GameObject TianXieTiShiPanel;

    public GameObject HTianXieTiShiPanel;

    public GameObject VTianXieTiShiPanel;

    /// <summary>
    /// Alias of the prize introduction panel. The gift click handlers in Init use the H or V copy
    /// directly, not this alias.
    /// </summary>
    public static GameObject JiangpinJieShaoPanel;

    public GameObject HJiangpinJieShaoPanel;

    public GameObject VJiangpinJieShaoPanel;

    /// <summary>
    /// Alias of the menu panel in the active layout; either menu button flips its active state
    /// after hiding all tips.
    /// </summary>
    public static GameObject MenuPanel;

    public GameObject HMenuPanel;

    public GameObject VMenuPanel;

    /// <summary>
    /// Alias of the return button of the active layout; the return handlers are registered on both
    /// instance copies.
    /// </summary>
    public static Button ReturnButton;

    public Button HReturnButton;

    public Button VReturnButton;

    /// <summary>
    /// Alias of the menu button of the active layout, swapped by ChangeUI together with MenuPanel.
    /// </summary>
    public static Button MenuButton;

    public Button VMenuButton;

    public Button HMenuButton;

    /// <summary>
    /// Both change buttons call ChangeUI, which flips to the other layout from whichever one is
    /// active.
    /// </summary>
    public Button HChangeUI;

    public Button VChangeUI;

    /// <summary>
    /// 是否上传过领奖信息
    /// </summary>
    public static bool IsUploadSuccess;

    /// <summary>
    /// 活动Id
    /// </summary>
    public static string ActivityId;

    /// <summary>
    /// 活动类型（4_1扫描画面找不同，4_2扫描画面情景答题）
    /// </summary>
    public static string ActivityType;

    /// <summary>
    /// URL of the prize image. GiftImage derives the cache file name from it, so its file name must
    /// contain a '.'.
    /// </summary>
    public static string GiftImgUrl;

    /// <summary>
    /// 礼品介绍
    /// </summary>
    public static string GiftContent;
    /// <summary>
    /// 礼品详细介绍
    /// </summary>
    public static string GiftXiangXi;

    /// <summary>
    /// First '|' part of the original GiftContent, set in Start and shown as the prize name.
    /// </summary>
    public static string GiftName;

    /// <summary>
    /// 目标数量
    /// </summary>
    public static int TargetCount;

    /// <summary>
    /// 活动名称
    /// </summary>
    public static string ActivityName;

    /// <summary>
    /// 返回按钮事件
    /// </summary>
    public static Action ReturnAction;

    public static GameObject NameText;

    /// <summary>
    /// Title labels of the two layouts; Init writes ActivityName into both.
    /// </summary>
    public GameObject HNameText;

    public GameObject VNameText;

    /// <summary>
    /// Tile panel used for the 4_2 lookup in OnTargetBeFound. Init and ChangeUI point it at the
    /// active layout's panel, and a correct answer in ShowQuestion repoints it at the object named
    /// GoalsParent until the next ChangeUI.
    /// </summary>
    public static GameObject PanelGo;

    /// <summary>
    /// 横屏目标菜单列表父物体
    /// </summary>
    public GameObject HorPanelGO;

    /// <summary>
    /// 竖屏目标菜单列表父物体
    /// </summary>
    public GameObject VerPanelGO;
    /// <summary>
    /// 横屏目标列表父物体
    /// </summary>
    public static RectTransform TargetParent;

    /// <summary>
    /// Cached RectTransforms of HorPanelGO and VerPanelGO, filled in Init. DiscriminateBill clears
    /// both, and every image resource builds one tile in each.
    /// </summary>
    private RectTransform HorizontalPanel;

    private RectTransform VertivalPanel;

    /// <summary>
    /// Prize sprite, filled later by GiftImage through a coroutine or a download callback. It stays
    /// null until that finishes, so panels opened earlier get a null sprite.
    /// </summary>
    private Sprite GiftSprite;

    /// <summary>
    /// 是否开始扫描 
    /// </summary>
    private bool isStart;
    public GameObject ITParent;

    /// <summary>
    /// Roots of the two layouts. ChangeUI flips both, so one stays hidden while the other shows,
    /// and VerticalUI.activeSelf decides every layout-dependent branch in this class.
    /// </summary>
    public GameObject VerticalUI;

    public GameObject HorizontalUI;

    /// <summary>
    /// Award prompt backgrounds: Start uses JiQiBG for type 4_1 and DaDuiBG for type 4_2.
    /// </summary>
    public Sprite DaDuiBG;

    public Sprite JiQiBG;

    /// <summary>
    /// Sprites collected per resource type. They are read only to compute the tile panel width in
    /// SetMovieInfoImage, and DiscriminateBill empties them.
    /// </summary>
    List<Sprite> HorizontalImageList_s = new List<Sprite>();

    List<Sprite> HorizontalImageList_l = new List<Sprite>();

    List<Sprite> VerticalImageList_h = new List<Sprite>();

    /// <summary>
    /// Questions of the last 4_2 target scanned, as returned by the local database. ShowQuestion
    /// indexes them with QuestionIndex, and WaitAndCloseTip reads entry 0 to find the clue.
    /// </summary>
    private List<QuestionModel> TargetQuestions = new List<QuestionModel>();

    /// <summary>
    /// Runs when the object starts. Scanning stays disabled until the player confirms the start
    /// message, because OnTargetBeFound checks isStart and only the message's OK callback sets it.
    /// </summary>
    void Start()
    {
        // Set first, so the question callback and the static callers reach this object;
        // GetQuestionList uses it on another thread.
        Instance = this;
        isStart = false;
        IsUploadSuccess = false;
        // The message text depends on the activity type, with 4_2 also mentioning questions. The
        // button style follows the active layout. Confirming sets isStart and restarts tracking.
        if (ActivityType == "4_2")
            if (VerticalUI.activeSelf)
                Util.ShowMessage("提示", "根据下方提示，扫描相应卡片并回答问题，全部答对即可获奖哦！", MessageBoxButtons.OK, () => { isStart = true; OpenTracker(); });
            else
                Util.ShowMessage("提示", "根据下方提示，扫描相应卡片并回答问题，全部答对即可获奖哦！", MessageBoxButtons.OKHorizontal, () => { isStart = true; OpenTracker(); });
        else
            if (VerticalUI.activeSelf)
            Util.ShowMessage("提示", "根据下方提示，扫描相应卡片，全部集齐即可获奖哦！", MessageBoxButtons.OK, () => { isStart = true; OpenTracker(); });
        else
            Util.ShowMessage("提示", "根据下方提示，扫描相应卡片，全部集齐即可获奖哦！", MessageBoxButtons.OKHorizontal, () => { isStart = true; OpenTracker(); });
        if (ActivityType == "4_1")
        {
            HLingJiangTiShi.GetComponent<Image>().sprite = JiQiBG;
            VLingJiangTiShi.GetComponent<Image>().sprite = JiQiBG;
        }
        else if (ActivityType == "4_2")
        {
            HLingJiangTiShi.GetComponent<Image>().sprite = DaDuiBG;
            VLingJiangTiShi.GetComponent<Image>().sprite = DaDuiBG;
            // Questions are fetched only for 4_2. They go into the local database, which
            // OnTargetBeFound queries per target.
            GetQuestionAsync();
        }
        // GiftContent must have at least three '|' parts. For example, "A|B|C" gives GiftName "A",
        // GiftContent "B" and GiftXiangXi "C".
        GiftName = GiftContent.Split('|')[0];
        GiftXiangXi = GiftContent.Split('|')[2];
        // GiftContent is overwritten last because the two lines above still read the full string.
        // The original text is not kept afterwards.
        GiftContent = GiftContent.Split('|')[1];
        Init();
    }

    /// <summary>
    /// Caches the panels, selects the vertical layout, starts tile and gift image loading and the
    /// dataset load, and registers all button listeners. Start calls it after the gift text has
    /// been split.
    /// </summary>
    public void Init()
    {
        HorizontalPanel = HorPanelGO.GetComponent<RectTransform>();
        VertivalPanel = VerPanelGO.GetComponent<RectTransform>();

        // The vertical copy is the default; ChangeUI later repoints all of these aliases together.
        PanelGo = VerPanelGO;
        TargetParent = VertivalPanel;
        OptionParent = VOptionParent;

        TipsPanel = VTipsPanel;
        LingJiangTiShi = VLingJiangTiShi;
        LingJiangPanel = VLingJiangPanel;
        GiftPanel = VGiftPanel;
        TianXieTiShiPanel = VTianXieTiShiPanel;

        JiangpinJieShaoPanel = VJiangpinJieShaoPanel;

        MenuPanel = VMenuPanel;
        ReturnButton = VReturnButton;
        MenuButton = VMenuButton;

        // Runs after the panels are cached above, because it clears them and builds the tiles into
        // them.
        DiscriminateBill();

        // An active object named ImageTargets must exist in the scene, because GameObject.Find
        // only returns active objects and the next line adds a component to the result.
        LoadActivityController.MainCameraPlan = Resources.Load<GameObject>("View/VideoImageTarget/MainCameraImageTargetPanel");
        LoadActivityController.ImageTargets = GameObject.Find("ImageTargets");

        LoadActivityController.ImageTargets.AddComponent<SDCardDataSetLoader>();
        UnitySingleton<LoadActivityController>.GetInstance().Load(ActivityId);

        GiftImage();

        HChangeUI.onClick.AddListener(() =>
        {
            ChangeUI();
        });

        VChangeUI.onClick.AddListener(() =>
        {
            ChangeUI();
        });

        // Once the set is complete the gift button opens the prize form. Otherwise it toggles the
        // prize introduction: opening it closes the other tips first, and a second click hides the
        // whole tip layer.
        HGiftPanel.GetComponent<Button>().onClick.AddListener(() =>
        {
            if (JudgeFinish())
                ShowLingJiangPanel();
            else
            {
                if (!HJiangpinJieShaoPanel.activeSelf)
                {
                    TipsPanel.SetActive(true);
                    CloseAllTip();
                    HJiangpinJieShaoPanel.SetActive(true);
                    // GiftSprite may still be null here if the prize image has not loaded yet.
                    HJiangpinJieShaoPanel.transform.FindChild("Image").gameObject.GetComponent<Image>().sprite = GiftSprite;
                    HJiangpinJieShaoPanel.GetComponentInChildren<Text>().text = GiftName;
                    HJiangpinJieShaoPanel.GetComponentInChildren<Button>().onClick.AddListener(() =>
                    {
                        HJiangpinJieShaoPanel.SetActive(false);
                        TipsPanel.SetActive(false);
                    });
                }
                else
                    HideAllTip();

            }
            // Runs in every branch, so tracking restarts after any gift click.
            OpenTracker();
        });

        VGiftPanel.GetComponent<Button>().onClick.AddListener(() =>
        {
            if (JudgeFinish())
                ShowLingJiangPanel();
            else
            {
                if (!VJiangpinJieShaoPanel.activeSelf)
                {
                    TipsPanel.SetActive(true);
                    CloseAllTip();
                    VJiangpinJieShaoPanel.SetActive(true);
                    VJiangpinJieShaoPanel.transform.FindChild("Image").gameObject.GetComponent<Image>().sprite = GiftSprite;
                    VJiangpinJieShaoPanel.GetComponentInChildren<Text>().text = GiftName;
                    VJiangpinJieShaoPanel.GetComponentInChildren<Button>().onClick.AddListener(() =>
                    {
                        VJiangpinJieShaoPanel.SetActive(false);
                        TipsPanel.SetActive(false);
                    });
                }
                else
                    HideAllTip();
            }
            OpenTracker();
        });

        // Shows the loading overlay and then runs ReturnAction if one is assigned; the overlay is
        // not stopped here.
        HReturnButton.onClick.AddListener(() =>
        {
            //返回前签到界面
            ShowLoadingConstroller.Instance.Execute(new Message("Start"), null);
            if (ReturnAction != null)
                ReturnAction();
        });

        VReturnButton.onClick.AddListener(() =>
        {
            //返回前签到界面
            ShowLoadingConstroller.Instance.Execute(new Message("Start"), null);
            if (ReturnAction != null)
                ReturnAction();
        });

        HNameText.GetComponent<Text>().text = ActivityName;
        VNameText.GetComponent<Text>().text = ActivityName;

        // Tips are hidden before the menu is toggled, so the menu never opens over an active tip.
        HMenuButton.onClick.AddListener(() =>
        {
            HideAllTip();
            MenuPanel.SetActive(!MenuPanel.activeSelf);
        });
        VMenuButton.onClick.AddListener(() =>
        {
            HideAllTip();
            MenuPanel.SetActive(!MenuPanel.activeSelf);
        });
    }

    /// <summary>
    /// Switches between the two layouts. The static aliases are repointed at the layout about to
    /// become visible, and then both roots are flipped.
    /// </summary>
    public void ChangeUI()
    {
        // Must run before the aliases change, so it hides and clears the tips of the layout being
        // left.
        HideAllTip();
        if (VerticalUI.activeSelf)
        {
            PanelGo = HorPanelGO;
            TargetParent = HorizontalPanel;
            OptionParent = HOptionParent;
            TipsPanel = HTipsPanel;
            LingJiangTiShi = HLingJiangTiShi;
            LingJiangPanel = HLingJiangPanel;
            GiftPanel = HGiftPanel;
            TianXieTiShiPanel = HTianXieTiShiPanel;

            JiangpinJieShaoPanel = HJiangpinJieShaoPanel;
            MenuPanel = HMenuPanel;
            ReturnButton = HReturnButton;
            MenuButton = HMenuButton;
        }
        else
        {
            PanelGo = VerPanelGO;
            TargetParent = VertivalPanel;
            OptionParent = VOptionParent;
            TipsPanel = VTipsPanel;
            LingJiangTiShi = VLingJiangTiShi;
            LingJiangPanel = VLingJiangPanel;
            GiftPanel = VGiftPanel;
            TianXieTiShiPanel = VTianXieTiShiPanel;
            JiangpinJieShaoPanel = VJiangpinJieShaoPanel;
            MenuPanel = VMenuPanel;
            ReturnButton = VReturnButton;
            MenuButton = VMenuButton;
        }
        // Flipping both roots keeps exactly one visible, provided exactly one was visible before
        // the call.
        VerticalUI.SetActive(!VerticalUI.activeSelf);
        HorizontalUI.SetActive(!HorizontalUI.activeSelf);


    }

    /// <summary>
    /// Stopping and then starting the ObjectTracker restarts tracking. It is called after the start
    /// message and whenever a tip or panel is closed through the helpers below.
    /// </summary>
    public void OpenTracker()
    {
        TrackerManager.Instance.GetTracker<ObjectTracker>().Stop();
        TrackerManager.Instance.GetTracker<ObjectTracker>().Start();
    }


    /// <summary>
    /// 异步下载题目信息
    /// </summary>
    public void GetQuestionAsync()
    {
        // Start does not wait for this thread and nothing joins it, so questions can arrive after
        // scanning has begun.
        Thread thread = new Thread(GetQuestionList);
        thread.Start();
    }

    /// <summary>
    /// 获取题目列表
    /// </summary>
    public void GetQuestionList()
    {
        // Instance was set at the top of Start, before GetQuestionAsync runs, so it is available
        // on this thread.
        Instance.NetworkManagerInstance.SendGetActivityQuestion(ActivityId, (IMessage obj) =>
        {
            HTTPResponse response = (HTTPResponse)obj.Body;
            JsonData jsonData = JsonMapper.ToObject(response.DataAsText);
            string code = jsonData["code"].ToString();
            string msg = jsonData["msg"].ToString();
            var resData = jsonData["data"];
            // Only the success code "000000" stores questions. Any other code is dropped without a
            // message and leaves the local table as it was.
            switch (code)
            {
                case "000000":
                    Instance.AnalyzeQuestionData(resData);
                    break;
            }
        }, null);
    }

    /// <summary>
    /// Turns the returned array into QuestionModel rows and inserts each one into the local
    /// database. resData is serialised and parsed again so it can be indexed as JsonData.
    /// </summary>
    public void AnalyzeQuestionData(object resData)
    {
        JsonData data = JsonMapper.ToObject(JsonMapper.ToJson(resData));

        for (int i = 0; i < data.Count; i++)
        {
            JsonData Modelinfo = JsonMapper.ToObject(JsonMapper.ToJson(data[i]));
            QuestionModel _questionModel = new QuestionModel();
            _questionModel.ActivityId = ActivityId;
            // imgid becomes Type, the target name that OnTargetBeFound later uses to select this
            // target's questions.
            _questionModel.Type = Modelinfo["imgid"].ToString();
            _questionModel.Id = Modelinfo["id"].ToString();
            _questionModel.Question = Modelinfo["question"].ToString();
            _questionModel.AnswerAmount = Modelinfo["answercount"].ToString();
            _questionModel.A = Modelinfo["answer1"].ToString();
            _questionModel.B = Modelinfo["answer2"].ToString();
            _questionModel.C = Modelinfo["answer3"].ToString();
            _questionModel.D = Modelinfo["answer4"].ToString();
            _questionModel.IsDelete = Modelinfo["isdelete"].ToString();
            // ShowQuestion compares the option text with Answer, so correctanswer must hold the
            // same text as one of answer1 to answer4, not a letter.
            _questionModel.Answer = Modelinfo["correctanswer"].ToString();
            // Each element is inserted one by one; the method does not remove rows before
            // inserting.
            SqlManagerInstance.InsertQuestionData(_questionModel);
        }
    }

    /// <summary>
    /// 关闭所有提示
    /// </summary>
    public void CloseAllTip()
    {
        // Hides every child of TipsPanel but leaves TipsPanel itself active. Callers activate
        // TipsPanel, call this, and then show a single child.
        for (int i = 0; i < TipsPanel.transform.childCount; i++)
        {
            // Checked on every pass: while DaTi is active, its Options are cleared with
            // Util.ClearChild, so ShowQuestion starts from an empty list. After the loop hides
            // DaTi, later passes skip the check.
            if (TipsPanel.transform.FindChild("DaTi").gameObject.activeSelf)
                Util.ClearChild(TipsPanel.transform.FindChild("DaTi").FindChild("Options"));
            TipsPanel.transform.GetChild(i).gameObject.SetActive(false);
        }
        // Restarts tracking even though the tip layer stays visible.
        OpenTracker();
    }

    //获取礼品图片
    public void GiftImage()
    {
        // Fills GiftSprite from the local cache through DownGiftImage when the file exists under
        // Util.DataPath. Otherwise it downloads the image and saves it as PNG for later runs. The
        // file name must contain a '.', because the extension is cut at LastIndexOf.
        string filename = Path.GetFileName(GiftImgUrl);
        //截取图片无后缀名
        string name = filename.Substring(0, filename.LastIndexOf("."));
        //保存路径
        string path = Util.DataPath + Util.GetFileEndPath(GiftImgUrl, "resource") + filename;
        //图片本地路径
        string locaPath = Util.GetRelativePath() + Util.GetFileEndPath(GiftImgUrl, "resource") + filename;
        // The existence check uses the absolute DataPath, while the load goes through the relative
        // path that WWW reads.
        if (File.Exists(path))
            StartCoroutine(DownGiftImage(locaPath));
        else
        {
            NetworkManagerInstance.SendGetType(GiftImgUrl, null, (IMessage message) =>
            {
                HTTPResponse response = (HTTPResponse)message.Body;
                Texture2D texture = response.DataAsTexture2D;
                GiftSprite = UISprite.TextureToSprite(texture);
                //截取图片名
                filename = Path.GetFileName(GiftImgUrl);
                //保存路径
                path = Util.DataPath + Util.GetFileEndPath(GiftImgUrl, "resource");
                //图片本地路径
                locaPath = Util.GetRelativePath() + Util.GetFileEndPath(GiftImgUrl, "resource") + filename;
                // SaveBookListImage takes the folder and the file name separately. The data saved
                // is the downloaded texture re-encoded as PNG.
                NetworkManagerInstance.SaveBookListImage(path, filename, response.DataAsTexture2D.EncodeToPNG());
            }, (IMessage obj) =>
            {
                // A failed download is only logged, and GiftSprite keeps its previous value.
                Util.Log(obj);
            });
        }
    }

    /// <summary>
    /// Reads the cached prize image with WWW and converts the texture into GiftSprite once loading
    /// has finished.
    /// </summary>
    IEnumerator DownGiftImage(string path)
    {
        WWW www = new WWW(path);
        yield return www;
        if (www.isDone)
        {
            //将下载的图片赋值给Image.sprite
            Texture2D Text2d = www.texture;

            GiftSprite = UISprite.TextureToSprite(Text2d);
        }
    }

    /// <summary>
    /// Clears both tile panels and the sprite lists, then requests the three image resource types
    /// of the activity. Each response goes to GetResourceImage, which builds tiles in both panels.
    /// </summary>
    private void DiscriminateBill()
    {
        Util.ClearChild(HorizontalPanel);
        Util.ClearChild(VertivalPanel);

        VerticalImageList_h.Clear();
        HorizontalImageList_s.Clear();
        HorizontalImageList_l.Clear();

        // Requests are sent only while this object is active; otherwise the panels stay empty.
        if (this.gameObject.activeSelf)
        {
            UnitySingleton<GetNeteorkResourceInfo>.GetInstance().GetResourceInfo(ActivityId, ResourceType.IMAGE, delegate(object _jsonData)
            {
                GetResourceImage(_jsonData);
            });

            UnitySingleton<GetNeteorkResourceInfo>.GetInstance().GetResourceInfo(ActivityId, ResourceType.SHORT_IMAGE, delegate(object _jsonData)
            {
                GetResourceImage(_jsonData);
            });

            UnitySingleton<GetNeteorkResourceInfo>.GetInstance().GetResourceInfo(ActivityId, ResourceType.VERTICAL_IMAGE, delegate(object _jsonData)
            {
                GetResourceImage(_jsonData);
            });

        }
    }

    /// <summary>
    /// For each image record it builds one tile in the horizontal panel and one in the vertical
    /// panel, from the cached file if present, otherwise from a download that is then cached.
    /// </summary>
    public void GetResourceImage(object imageinfo)
    {
        JsonData data = JsonMapper.ToObject(JsonMapper.ToJson(imageinfo));

        for (int i = 0; i < data.Count; i++)
        {
            string type = data[i]["type"].ToString();
            string resourceurl = data[i]["resourceurl"].ToString();

            if (!resourceurl.Contains("http://"))
            {
                resourceurl = ServerAPI.Url + resourceurl;
            }

            // resourcename becomes the tile label. The clue code splits it at the last '_' into
            // target name and clue text.
            string resourceName = data[i]["resourcename"].ToString();

            //截取图片名
            string filename = Path.GetFileName(resourceurl);
            //截取图片无后缀名
            string name = filename.Substring(0, filename.LastIndexOf("."));
            //保存路径
            string path = Util.DataPath + Util.GetFileEndPath(resourceurl, "resource") + filename;

            //图片本地路径
            string locaPath = Util.GetRelativePath() + Util.GetFileEndPath(resourceurl, "resource") + filename;
            //如果存在就下载本地文件
            if (File.Exists(path))
            {
                // The tile is named by the file name without extension. For example, "3.png" gives
                // "3", which must match the tracked target name and be a number from 1 to
                // TargetCount for the clue search.
                StartCoroutine(GetMovieImage(locaPath, type, name, resourceName, HorizontalPanel));
                StartCoroutine(GetMovieImage(locaPath, type, name, resourceName, VertivalPanel));
            }
            else
            {
                // The failure callback is empty, so a failed download builds no tile and saves
                // nothing.
                NetworkManagerInstance.SendGetType(resourceurl, null, (IMessage message) =>
                {
                    HTTPResponse response = (HTTPResponse)message.Body;
                    Texture2D texture = response.DataAsTexture2D;

                    // One texture feeds both panels; SetMovieInfoImage makes a separate sprite for
                    // each.
                    SetMovieInfoImage(texture, type, name, resourceName, HorizontalPanel);
                    SetMovieInfoImage(texture, type, name, resourceName, VertivalPanel);

                    //截取图片名
                    filename = Path.GetFileName(resourceurl);
                    //保存路径
                    path = Util.DataPath + Util.GetFileEndPath(resourceurl, "resource");
                    //图片本地路径
                    locaPath = Util.GetRelativePath() + Util.GetFileEndPath(resourceurl, "resource") + filename;
                    NetworkManagerInstance.SaveBookListImage(path, filename, response.DataAsTexture2D.EncodeToPNG());

                }, (IMessage obj) =>
                {
                });
            }
        }

    }

    /// <summary>
    /// 弹出答题框
    /// </summary>
    public void ShowQuestion()
    {
        // Shows the quiz for TargetQuestions[QuestionIndex] and builds one option button per
        // answer. The click handler checks the answer, and WaitAndCloseTip then lights the target
        // or moves on to the next question.
        TipsPanel.SetActive(true);
        var DaTiPanel = TipsPanel.transform.FindChild("DaTi").gameObject;
        DaTiPanel.SetActive(true);
        // QuestionIndex must be within TargetQuestions; OnTargetBeFound opens no quiz for a card
        // without rows.
        DaTiPanel.transform.FindChild("TiMu").gameObject.GetComponent<Text>().text = TargetQuestions[QuestionIndex].Question;
        // OptionParent is repointed at this layout's Options container; the click handlers read it
        // to clear and lock the options.
        OptionParent = DaTiPanel.transform.FindChild("Options").gameObject;
        // AnswerAmount must parse as an integer. Only indexes 0 to 3 get text, so a count of 2
        // shows options A and B.
        for (int i = 0; i < int.Parse(TargetQuestions[QuestionIndex].AnswerAmount); i++)
        {
            // The hidden Option child serves as the template, and each clone is activated.
            GameObject OptionButton = Instantiate(DaTiPanel.transform.FindChild("Option").gameObject);
            OptionButton.SetActive(true);
            switch (i)
            {
                case 0:
                    OptionButton.GetComponentInChildren<Text>().text = TargetQuestions[QuestionIndex].A;
                    break;
                case 1:
                    OptionButton.GetComponentInChildren<Text>().text = TargetQuestions[QuestionIndex].B;
                    break;
                case 2:
                    OptionButton.GetComponentInChildren<Text>().text = TargetQuestions[QuestionIndex].C;
                    break;
                case 3:
                    OptionButton.GetComponentInChildren<Text>().text = TargetQuestions[QuestionIndex].D;
                    break;
            }
            // Passing false keeps the template's local layout values under the Options container.
            OptionButton.transform.SetParent(OptionParent.transform, false);
            OptionButton.GetComponent<Button>().onClick.AddListener(() =>
            {
                // Listeners are removed from every option first, so one answer is taken per
                // question and repeated clicks during the one-second delay do nothing.
                for (int j = 0; j < OptionParent.transform.childCount; j++)
                    OptionParent.transform.GetChild(j).gameObject.GetComponent<Button>().onClick.RemoveAllListeners();

                var optionImage = OptionButton.GetComponent<Image>();
                var spriteState = OptionButton.GetComponent<Button>().spriteState;
                // The chosen option keeps its pressed sprite until the options are cleared.
                optionImage.sprite = spriteState.pressedSprite;

                // The displayed option text is compared with the stored Answer text exactly.
                if (OptionButton.GetComponentInChildren<Text>().text == TargetQuestions[QuestionIndex].Answer)
                {
                    // The index is reset before the callbacks run, so the code below reads
                    // TargetQuestions[0].Type. Every row was selected by the scanned Type, so
                    // entry 0 names the same target.
                    QuestionIndex = 0;
                    GameObject ShowAnswer = DaTiPanel.transform.FindChild("ZhengQue").gameObject;
                    ShowAnswer.SetActive(true);
                    ShowAnswer.GetComponent<Toggle>().isOn = true;
                    // After one second the options are cleared and the tip layer hidden
                    // (BeforeClose). Then the target is lit (OnClose), and WaitAndCloseTip may
                    // follow with the next clue.
                    StartCoroutine(WaitAndCloseTip(DaTiPanel, true, 1.0f, () =>
                    {
                        //题目做对清空选项
                        Util.ClearChild(OptionParent.transform);
                        TipsPanel.SetActive(false);
                        ShowAnswer.GetComponent<Toggle>().isOn = false;
                        ShowAnswer.SetActive(false);
                    }, () =>
                    {
                        //关闭提示后亮起物体模型
                        PanelGo = GameObject.Find("GoalsParent");
                        var child = PanelGo.transform.FindChild(TargetQuestions[QuestionIndex].Type).gameObject;
                        child.transform.FindChild("Mask").gameObject.SetActive(false);
                        child.transform.FindChild("Toggle").GetComponent<Toggle>().isOn = true;
                        // Lights the same tile in the other layout, so both copies stay in step
                        // for JudgeFinish and clue searches.
                        if (VerticalUI.activeSelf)
                        {
                            HorPanelGO.transform.FindChild(TargetQuestions[QuestionIndex].Type).FindChild("Toggle").GetComponent<Toggle>().isOn = true;
                            HorPanelGO.transform.FindChild(TargetQuestions[QuestionIndex].Type).gameObject.GetComponent<Image>().material = null;
                        }
                        else
                        {
                            VerPanelGO.transform.FindChild(TargetQuestions[QuestionIndex].Type).FindChild("Toggle").GetComponent<Toggle>().isOn = true;
                            VerPanelGO.transform.FindChild(TargetQuestions[QuestionIndex].Type).gameObject.GetComponent<Image>().material = null;
                        }
                        child.GetComponent<Image>().material = null;
                        //判断集齐物体
                        if (Instance.JudgeFinish())
                        {
                            TipsPanel.SetActive(true);
                            LingJiangTiShi.SetActive(true);
                            VLingJiangTiShi.transform.FindChild("Image").gameObject.GetComponent<Image>().sprite = GiftSprite;
                            HLingJiangTiShi.transform.FindChild("Image").gameObject.GetComponent<Image>().sprite = GiftSprite;
                            LingJiangTiShi.GetComponentInChildren<Button>().onClick.AddListener(() =>
                            {
                                ShowLingJiangPanel();
                                HideAllTip();
                            });
                        }

                    }));

                }
                else
                {
                    // A wrong answer shows CuoWu for one second, clears the options and asks the
                    // next question of the same target.
                    GameObject ShowAnswer = DaTiPanel.transform.FindChild("CuoWu").gameObject;
                    ShowAnswer.SetActive(true);
                    ShowAnswer.GetComponent<Toggle>().isOn = true;
                    StartCoroutine(WaitAndCloseTip(DaTiPanel, false, 1.0f, () =>
                    {
                        ShowAnswer.GetComponent<Toggle>().isOn = false;
                        ShowAnswer.SetActive(false);
                        if (OptionParent.transform == null)
                            return;
                        Util.ClearChild(OptionParent.transform);
                        // The index cycles through the target's questions. With QuestionAmount 3
                        // it goes 0, 1, 2 and then back to 0, so the player keeps answering until
                        // one is right.
                        if (QuestionIndex < QuestionAmount - 1)
                        {
                            QuestionIndex += 1;
                        }
                        else
                        {
                            QuestionIndex = 0;
                        }
                    }, () =>
                      {
                          // Rebuilds the quiz for the new index; TipsPanel stayed active because
                          // this path does not hide it.
                          ShowQuestion();
                      }));
                }
            });

        }
    }

    /// <summary>
    /// Waits, runs BeforeClose, hides tipPanel and runs OnClose. After a correct quiz answer, while
    /// the set is incomplete, it then opens the clue for a target not yet found.
    /// </summary>
    IEnumerator WaitAndCloseTip(GameObject tipPanel, bool IsRight, float delay, Action BeforeClose, Action OnClose)
    {
        yield return new WaitForSeconds(delay);
        // tipPanel is compared with the current layout's DaTi. If the layout changed during the
        // delay, the comparison fails, so this clearing and the clue below are skipped.
        if (tipPanel == TipsPanel.transform.FindChild("DaTi").gameObject)
            yield return Util.ClearChild(TipsPanel.transform.FindChild("DaTi").FindChild("Options"));
        BeforeClose();
        tipPanel.SetActive(false);
        OnClose();
        // Wrong answers, other panels, and a completed set stop here; the award prompt was already
        // handled in OnClose.
        if (IsRight && !JudgeFinish() && tipPanel == TipsPanel.transform.FindChild("DaTi").gameObject)
        {
            yield return new WaitForSeconds(0.5f);
            string resourceName = string.Empty;
            // The clue opens only if it is not already showing. Its close button is rebound each
            // time, so it runs once.
            if (!TipsPanel.transform.FindChild("MuBiaoTiShi").gameObject.activeSelf)
            {
                TipsPanel.SetActive(true);
                CloseAllTip();
                var tishi = TipsPanel.transform.FindChild("MuBiaoTiShi").gameObject;
                tishi.SetActive(true);
                tishi.GetComponentInChildren<Button>().onClick.RemoveAllListeners();
                tishi.GetComponentInChildren<Button>().onClick.AddListener(() =>
                {
                    tishi.SetActive(false);
                    TipsPanel.SetActive(false);
                    OpenTracker();
                });
                // The next-target search runs only when the first question's target tile in the
                // active list is lit. Otherwise resourceName stays empty.
                if ((TargetParent.transform.FindChild(TargetQuestions[0].Type).gameObject.GetComponentInChildren<Toggle>().isOn))
                {
                    // Example: TargetCount 5, first question on target "3", tiles 3, 4 and 5 lit
                    // and tile 1 unlit. The search tries 4, then 5, wraps to 1 and shows tile 1's
                    // clue.
                    if (int.Parse(TargetQuestions[0].Type) < TargetCount)
                    {
                        int NameNumber = int.Parse(TargetQuestions[0].Type) + 1;
                        // The search starts one past the first question's target, skips targets
                        // already lit and wraps from TargetCount to 1. The set is not complete
                        // here, so it ends on an unlit target.
                        while (TargetParent.transform.FindChild(NameNumber.ToString()).gameObject.GetComponentInChildren<Toggle>().isOn)
                            if (NameNumber < TargetCount)
                                NameNumber++;
                            else
                                NameNumber = 1;
                        string targetName = NameNumber.ToString();
                        resourceName = TargetParent.transform.FindChild(targetName).gameObject.GetComponentInChildren<Text>().text;
                    }
                    else
                    {
                        // If the first question's target is TargetCount or higher, the search
                        // counts up from 1 without wrapping. An incomplete set has an unlit tile
                        // at or below TargetCount, so the search stops there.
                        int NameNumber = 1;
                        while (TargetParent.transform.FindChild(NameNumber.ToString()).gameObject.GetComponentInChildren<Toggle>().isOn)
                            if (NameNumber < TargetCount)
                                NameNumber++;
                        string targetName = NameNumber.ToString();
                        resourceName = TargetParent.transform.FindChild(targetName).gameObject.GetComponentInChildren<Text>().text;
                    }
                }
                // The label must contain '_': the text before the last '_' is the target name and
                // the rest is the clue. For example, "A_B_C" gives "A_B" and "C".
                tishi.transform.FindChild("MuBiaoMingCheng").gameObject.GetComponent<Text>().text = resourceName.Substring(0, resourceName.LastIndexOf("_"));
                tishi.transform.FindChild("MuBiaoXianSuoJieShao").gameObject.GetComponent<Text>().text = resourceName.Substring(resourceName.LastIndexOf("_") + 1);
            }
        }
    }

    /// <summary>
    /// Receives the name of a detected image target. Type 4_1 marks the tile found at once; type
    /// 4_2 opens the target's questions. A target already found only shows a notice while the set
    /// is incomplete.
    /// </summary>
    public void OnTargetBeFound(string TargetName)
    {
        Debug.LogError(ActivityType);
        // Scans are ignored until the start message is confirmed, while any tip is open, and while
        // Util.IsShowingTips is true.
        if (isStart && !TipsPanel.activeSelf && !Util.IsShowingTips)
        {
            
            if (ActivityType == "4_1")
            {
                // TargetName must equal a tile name in both panels, because each FindChild result
                // is dereferenced directly.
                GameObject child = VerPanelGO.transform.FindChild(TargetName).gameObject;
                GameObject HorChild = HorPanelGO.transform.FindChild(TargetName).gameObject;
                // The vertical tile's toggle decides whether the target is new. Both copies are
                // lit together, so they agree.
                if (!child.transform.FindChild("Toggle").GetComponent<Toggle>().isOn)
                {
                    // A found tile has its Mask hidden and its Toggle on. Its material is set to
                    // null, so the Image falls back to the default UI material.
                    child.transform.FindChild("Mask").gameObject.SetActive(false);
                    child.transform.FindChild("Toggle").GetComponent<Toggle>().isOn = true;
                    child.GetComponent<Image>().material = null;
                    HorChild.transform.FindChild("Mask").gameObject.SetActive(false);
                    HorChild.transform.FindChild("Toggle").GetComponent<Toggle>().isOn = true;
                    HorChild.GetComponent<Image>().material = null;
                    if (VerticalUI.activeSelf)
                    {
                        HorPanelGO.transform.FindChild(TargetName).FindChild("Toggle").GetComponent<Toggle>().isOn = true;
                        HorPanelGO.transform.FindChild(TargetName).gameObject.GetComponent<Image>().material = null;
                    }
                    else
                    {
                        VerPanelGO.transform.FindChild(TargetName).FindChild("Toggle").GetComponent<Toggle>().isOn = true;
                        VerPanelGO.transform.FindChild(TargetName).gameObject.GetComponent<Image>().material = null;
                    }
                    // On completion the award prompt opens with the gift sprite in both copies.
                    // Otherwise the ZhaoDaoLe tip confirms the find, and its button hides all
                    // tips.
                    if (Instance.JudgeFinish())
                    {
                        TipsPanel.SetActive(true);
                        LingJiangTiShi.SetActive(true);
                        VLingJiangTiShi.transform.FindChild("Image").gameObject.GetComponent<Image>().sprite = GiftSprite;
                        HLingJiangTiShi.transform.FindChild("Image").gameObject.GetComponent<Image>().sprite = GiftSprite;
                        LingJiangTiShi.GetComponentInChildren<Button>().onClick.AddListener(() =>
                        {
                            ShowLingJiangPanel();
                            HideAllTip();
                        });
                    }
                    else
                    {
                        GameObject go = PanelGo.transform.FindChild(TargetName).gameObject;
                        TipsPanel.SetActive(true);
                        TipsPanel.transform.FindChild("ZhaoDaoLe").gameObject.SetActive(true);
                        TipsPanel.transform.FindChild("ZhaoDaoLe").gameObject.GetComponentInChildren<Button>().onClick.AddListener(() =>
                        {
                            HideAllTip();
                        });
                    }
                }
                else if (!TipsPanel.activeSelf && !JudgeFinish())
                {
                    if (VerticalUI.activeSelf)
                        Util.ShowMessage("提示", "已经找到这个了", MessageBoxButtons.OK, () => { });
                    else
                        Util.ShowMessage("提示", "已经找到这个了", MessageBoxButtons.OKHorizontal, () => { });
                }
            }
            else if (ActivityType == "4_2")
            {
                // PanelGo is the active layout's panel, or GoalsParent after a correct answer, so
                // the lookup depends on which one it points to.
                GameObject go = PanelGo.transform.FindChild(TargetName).gameObject;
                // Only targets not yet collected open a quiz. Questions come from the local
                // database filled by AnalyzeQuestionData, so a scan before the download finishes
                // finds no rows and opens nothing; a later scan asks again.
                if (!go.GetComponentInChildren<Toggle>().isOn)
                {
                    // Selects this activity's rows for this target with IsDelete "0".
                    // QuestionIndex keeps its value from earlier answers and is not reset here.
                    QuestionModel _questionModel = new QuestionModel();
                    _questionModel.ActivityId = ActivityId;
                    _questionModel.Type = TargetName;
                    _questionModel.IsDelete = "0";
                    TargetQuestions = SqlManagerInstance.GetQuestionData(_questionModel);
                    QuestionAmount = TargetQuestions.Count;

                    if (QuestionAmount > 0)
                        ShowQuestion();
                    string a = JsonMapper.ToJson(TargetQuestions);
                }
                else if (!TipsPanel.activeSelf && !JudgeFinish())
                {
                    if (VerticalUI.activeSelf)
                        Util.ShowMessage("提示", "已经找到这个了", MessageBoxButtons.OK, () => { });
                    else
                        Util.ShowMessage("提示", "已经找到这个了", MessageBoxButtons.OKHorizontal, () => { });
                }
            }

        }
    }

    /// <summary>
    /// Shows TipGO inside the tip layer for Time seconds and then hides both. A tip opened in the
    /// meantime is hidden with them.
    /// </summary>
    IEnumerator ShowTipByTime(GameObject TipGO, float Time)
    {
        TipsPanel.SetActive(true);
        TipGO.SetActive(true);
        yield return new WaitForSeconds(Time);
        TipGO.SetActive(false);
        TipsPanel.SetActive(false);
    }

    /// <summary>
    /// Opens the prize form of the active layout, carrying over what was typed in the other copy.
    /// It binds close, submit and cancel, and keeps the gift buttons inactive while the form is
    /// open.
    /// </summary>
    public void ShowLingJiangPanel()
    {
        // The camera is stopped while the form is open; close and cancel start it again.
        CameraDevice.Instance.Stop();
        // Only non-empty fields are copied from the hidden copy. Text typed before a layout switch
        // survives, and existing text is not overwritten with blanks.
        if (VerticalUI.activeSelf)
        {

            if (!string.IsNullOrEmpty(HLingJiangPanel.transform.FindChild("InformationInputPanel/NameInput").gameObject.GetComponent<InputField>().text))
                VLingJiangPanel.transform.FindChild("InformationInputPanel/NameInput").gameObject.GetComponent<InputField>().text = HLingJiangPanel.transform.FindChild("InformationInputPanel/NameInput").gameObject.GetComponent<InputField>().text;
            if (!string.IsNullOrEmpty(HLingJiangPanel.transform.FindChild("InformationInputPanel/PhoneInput").gameObject.GetComponent<InputField>().text))
                VLingJiangPanel.transform.FindChild("InformationInputPanel/PhoneInput").gameObject.GetComponent<InputField>().text = HLingJiangPanel.transform.FindChild("InformationInputPanel/PhoneInput").gameObject.GetComponent<InputField>().text;
            if (!string.IsNullOrEmpty(HLingJiangPanel.transform.FindChild("InformationInputPanel/AddressInput").gameObject.GetComponent<InputField>().text))
                VLingJiangPanel.transform.FindChild("InformationInputPanel/AddressInput").gameObject.GetComponent<InputField>().text = HLingJiangPanel.transform.FindChild("InformationInputPanel/AddressInput").gameObject.GetComponent<InputField>().text;
        }
        else
        {
            if (!string.IsNullOrEmpty(VLingJiangPanel.transform.FindChild("InformationInputPanel/NameInput").gameObject.GetComponent<InputField>().text))
                HLingJiangPanel.transform.FindChild("InformationInputPanel/NameInput").gameObject.GetComponent<InputField>().text = VLingJiangPanel.transform.FindChild("InformationInputPanel/NameInput").gameObject.GetComponent<InputField>().text;
            if (!string.IsNullOrEmpty(VLingJiangPanel.transform.FindChild("InformationInputPanel/PhoneInput").gameObject.GetComponent<InputField>().text))
                HLingJiangPanel.transform.FindChild("InformationInputPanel/PhoneInput").gameObject.GetComponent<InputField>().text = VLingJiangPanel.transform.FindChild("InformationInputPanel/PhoneInput").gameObject.GetComponent<InputField>().text;
            if (!string.IsNullOrEmpty(VLingJiangPanel.transform.FindChild("InformationInputPanel/AddressInput").gameObject.GetComponent<InputField>().text))
                HLingJiangPanel.transform.FindChild("InformationInputPanel/AddressInput").gameObject.GetComponent<InputField>().text = VLingJiangPanel.transform.FindChild("InformationInputPanel/AddressInput").gameObject.GetComponent<InputField>().text;
        }
        LingJiangPanel.transform.FindChild("GiftImage").gameObject.GetComponent<Image>().sprite = GiftSprite;
        LingJiangPanel.transform.FindChild("GiftImage/jiangpinmincheng").gameObject.GetComponent<Text>().text = GiftName;
        LingJiangPanel.transform.FindChild("GiftImage/jiangpinjieshao").gameObject.GetComponent<Text>().text = GiftContent;
        LingJiangPanel.transform.FindChild("GiftImage/jiangpinxiangxijieshao").gameObject.GetComponent<Text>().text = GiftXiangXi;

        // Clearing both gift buttons keeps them from reopening the form or showing the
        // introduction until close or cancel rebinds them.
        VGiftPanel.GetComponent<Button>().onClick.RemoveAllListeners();
        HGiftPanel.GetComponent<Button>().onClick.RemoveAllListeners();
        LingJiangPanel.SetActive(true);
        // The success summary is shown only after an upload succeeded in this session;
        // IsUploadSuccess is reset in Start.
        if (!IsUploadSuccess)
            LingJiangPanel.transform.FindChild("tijiaochenggongPanel").gameObject.SetActive(false);
        else
            LingJiangPanel.transform.FindChild("tijiaochenggongPanel").gameObject.SetActive(true);
        // Each call to ShowLingJiangPanel replaces the listeners of close, submit and cancel, so
        // repeated opens still run them once.
        LingJiangPanel.transform.FindChild("CloseButton").gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
        LingJiangPanel.transform.FindChild("CloseButton").gameObject.GetComponent<Button>().onClick.AddListener(() =>
        {
            // Close restarts the camera and hides the form. The fill-in reminder shows only if
            // nothing was uploaded yet.
            CameraDevice.Instance.Start();
            LingJiangPanel.transform.FindChild("tijiaochenggongPanel").gameObject.SetActive(true);
            LingJiangPanel.SetActive(false);
            if (!IsUploadSuccess)
                StartCoroutine(ShowTipByTime(TianXieTiShiPanel, 2.0f));
            // Both gift buttons are marked with their toggle on and rebound to reopen this form,
            // in either layout.
            VGiftPanel.transform.FindChild("Toggle").GetComponent<Toggle>().isOn = true;
            VGiftPanel.GetComponent<Button>().onClick.RemoveAllListeners();
            VGiftPanel.GetComponent<Button>().onClick.AddListener(() =>
            {
                VGiftPanel.transform.FindChild("Toggle").GetComponent<Toggle>().isOn = true;
                ShowLingJiangPanel();
            });
            HGiftPanel.transform.FindChild("Toggle").GetComponent<Toggle>().isOn = true;
            HGiftPanel.GetComponent<Button>().onClick.RemoveAllListeners();
            HGiftPanel.GetComponent<Button>().onClick.AddListener(() =>
            {
                HGiftPanel.transform.FindChild("Toggle").GetComponent<Toggle>().isOn = true;
                ShowLingJiangPanel();
            });
        });
        // Both success panels are captured here because the submit callback fills the copy of each
        // layout.
        GameObject Htijiaochenggong = HLingJiangPanel.transform.FindChild("tijiaochenggongPanel").gameObject;
        GameObject Vtijiaochenggong = VLingJiangPanel.transform.FindChild("tijiaochenggongPanel").gameObject;

        // Submit shows a loading overlay before any check; the tip for incomplete fields hides it.
        LingJiangPanel.transform.FindChild("ButtonPanel/tijiao").gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
        LingJiangPanel.transform.FindChild("ButtonPanel/tijiao").gameObject.GetComponent<Button>().onClick.AddListener(() =>
        {
            ShowLoadingConstroller.Instance.Execute(new Message("Start", "正在提交领奖信息"), null);
            // The user id comes from PlayerPrefs; the three fields come from the form of the
            // active layout.
            string UserId = PlayerPrefs.GetString(PlayerPrefsEnum.User.ToString());
            string UserName = LingJiangPanel.transform.FindChild("InformationInputPanel/NameInput").gameObject.GetComponent<InputField>().text;
            string UserPhone = LingJiangPanel.transform.FindChild("InformationInputPanel/PhoneInput").gameObject.GetComponent<InputField>().text;
            string UserAddress = LingJiangPanel.transform.FindChild("InformationInputPanel/AddressInput").gameObject.GetComponent<InputField>().text;
            if (string.IsNullOrEmpty(UserId))
            {
                string userTemp = System.Guid.NewGuid().ToString();
                // Guid.ToString gives five groups separated by '-'. Replacing the first group with
                // "UserTemp" gives an id like "UserTemp-xxxx-xxxx-xxxx-xxxxxxxxxxxx". It is not
                // stored in PlayerPrefs.
                userTemp = userTemp.Replace(userTemp.Split('-')[0], "UserTemp");
                UserId = userTemp;
            }
            // UserId is never empty at this point, so the upload depends on name, phone and
            // address being non-empty.
            if (!string.IsNullOrEmpty(UserId) && !string.IsNullOrEmpty(UserName) && !string.IsNullOrEmpty(UserPhone) && !string.IsNullOrEmpty(UserAddress))
            {
                NetworkManagerInstance.UploadLingJiangXinXi(UserId, ActivityId, UserName, UserPhone, UserAddress, (IMessage obj) =>
                {
                    HTTPResponse response = (HTTPResponse)obj.Body;
                    JsonData data = JsonMapper.ToObject(response.DataAsText);

                    string code = data["code"].ToString();
                    string msg = data["msg"].ToString();

                    // The loading overlay is stopped when a response arrives; the failure
                    // callback below stops it when the request fails.
                    ShowLoadingConstroller.Instance.Execute(new Message("Stop"), null);

                    switch (code)
                    {
                        // On success the summary of name, phone and address is written into both
                        // success panels, so either layout shows it after a switch.
                        case "000000":
                            if (VerticalUI.activeSelf)
                            {
                                Vtijiaochenggong.SetActive(true);
                                Vtijiaochenggong.transform.FindChild("xingmingdianhuadizhiTEXT").gameObject.GetComponent<Text>().text = "姓名： " + UserName + "\n电话： " + UserPhone + "\n地址： " + UserAddress;
                            }
                            else
                            {
                                Htijiaochenggong.SetActive(true);
                                Htijiaochenggong.transform.FindChild("xingmingdianhuadizhiTEXT").gameObject.GetComponent<Text>().text = "姓名： " + UserName + "\n电话： " + UserPhone + "\n地址： " + UserAddress;
                            }
                            Vtijiaochenggong = VLingJiangPanel.transform.FindChild("tijiaochenggongPanel").gameObject;
                            Vtijiaochenggong.SetActive(true);
                            Vtijiaochenggong.transform.FindChild("xingmingdianhuadizhiTEXT").gameObject.GetComponent<Text>().text = "姓名： " + UserName + "\n电话： " + UserPhone + "\n地址： " + UserAddress;
                            Htijiaochenggong = HLingJiangPanel.transform.FindChild("tijiaochenggongPanel").gameObject;
                            Htijiaochenggong.SetActive(true);
                            Htijiaochenggong.transform.FindChild("xingmingdianhuadizhiTEXT").gameObject.GetComponent<Text>().text = "姓名： " + UserName + "\n电话： " + UserPhone + "\n地址： " + UserAddress;
                            // Setting this makes later opens show the summary, and closing the
                            // form no longer shows the reminder.
                            IsUploadSuccess = true;
                            break;
                        // Any other code shows the server's msg text in an OptionTips tip, and the
                        // form stays open for another try.
                        default:
                            Dictionary<string, string> tsInfo = new Dictionary<string, string>();
                            tsInfo["TipsName"] = "OptionTips";
                            tsInfo["ContentText"] = msg;
                            TipsPlanelView.Instance.ShowTips(tsInfo, null);
                            break;
                    }

                }, (IMessage obj) =>
                {
                    ShowLoadingConstroller.Instance.Execute(new Message("Stop"), null);
                    Dictionary<string, string> tsInfo = new Dictionary<string, string>();
                    tsInfo["TipsName"] = "OptionTips";
                    // A failed request shows the failure message body as tip text.
                    tsInfo["ContentText"] = obj.Body.ToString();
                    TipsPlanelView.Instance.ShowTips(tsInfo, null);
                });
            }
            else
            {
                Dictionary<string, string> errTip = new Dictionary<string, string>();
                errTip["TipsName"] = "OptionTips";
                errTip["ContentText"] = "请补全信息后提交";
                TipsPlanelView.Instance.ShowTips(errTip, null);
            }

        });

        // Cancel works like close, but it always shows the fill-in reminder. The rebound gift
        // buttons also clear their toggle and close other tips after reopening the form.
        LingJiangPanel.transform.FindChild("ButtonPanel/quxiao").gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
        LingJiangPanel.transform.FindChild("ButtonPanel/quxiao").gameObject.GetComponent<Button>().onClick.AddListener(() =>
        {
            CameraDevice.Instance.Start();
            LingJiangPanel.transform.FindChild("tijiaochenggongPanel").gameObject.SetActive(true);
            LingJiangPanel.SetActive(false);
            StartCoroutine(ShowTipByTime(TianXieTiShiPanel, 2.0f));
            HGiftPanel.transform.FindChild("Toggle").GetComponent<Toggle>().isOn = true;
            HGiftPanel.GetComponent<Button>().onClick.RemoveAllListeners();
            HGiftPanel.GetComponent<Button>().onClick.AddListener(() =>
            {
                // The reminder may still be visible from the two-second timer, so it is hidden
                // before the form opens.
                if (TianXieTiShiPanel.activeSelf)
                    TianXieTiShiPanel.SetActive(false);
                HGiftPanel.GetComponentInChildren<Toggle>().isOn = false;
                ShowLingJiangPanel();
                CloseAllTip();
            });
            VGiftPanel.transform.FindChild("Toggle").GetComponent<Toggle>().isOn = true;
            VGiftPanel.GetComponent<Button>().onClick.RemoveAllListeners();
            VGiftPanel.GetComponent<Button>().onClick.AddListener(() =>
            {
                if (TianXieTiShiPanel.activeSelf)
                    TianXieTiShiPanel.SetActive(false);
                VGiftPanel.GetComponentInChildren<Toggle>().isOn = false;
                ShowLingJiangPanel();
                CloseAllTip();
            });
        });

    }

    /// <summary>
    /// Same loop as CloseAllTip, but it also hides TipsPanel itself, so OnTargetBeFound accepts
    /// scans again. Then it restarts tracking.
    /// </summary>
    public void HideAllTip()
    {
        for (int i = 0; i < TipsPanel.transform.childCount; i++)
        {
            if (TipsPanel.transform.FindChild("DaTi").gameObject.activeSelf)
                Util.ClearChild(TipsPanel.transform.FindChild("DaTi").FindChild("Options"));
            TipsPanel.transform.GetChild(i).gameObject.SetActive(false);
        }
        TipsPanel.SetActive(false);
        OpenTracker();
    }

    /// <summary>
    /// 判断目标物体是否已经集齐
    /// </summary>
    /// <returns></returns>
    public bool JudgeFinish()
    {
        // Checks the toggles of the active layout's tile panel. GetComponentsInChildren without
        // includeInactive skips inactive objects, so hidden tiles do not count.
        if (VerticalUI.activeSelf)
        {
            // With no tiles yet, for example before any image has loaded, both loops are empty and
            // the method returns true.
            Toggle[] toggles = VerPanelGO.GetComponentsInChildren<Toggle>();
            foreach (Toggle toggle in toggles)
            {
                if (!toggle.isOn)
                    return false;
            }
            // When the set is complete, every tile's button loses its listeners, so tile clicks no
            // longer open clues. This side effect happens on every call that returns true.
            foreach (Toggle toggle in toggles)
            {
                toggle.gameObject.transform.parent.GetComponentInChildren<Button>().onClick.RemoveAllListeners();
            }
            return true;
        }
        else
        {
            Toggle[] toggles = HorPanelGO.GetComponentsInChildren<Toggle>();
            foreach (Toggle toggle in toggles)
            {
                if (!toggle.isOn)
                    return false;
            }

            foreach (Toggle toggle in toggles)
            {
                toggle.gameObject.transform.parent.GetComponentInChildren<Button>().onClick.RemoveAllListeners();
            }
            return true;
        }
    }

    private static ActivityScanView _instance = null;

    /// <summary>
    /// Reads a cached tile image with WWW and passes the texture to SetMovieInfoImage.
    /// GetResourceImage starts it once per panel, so each cached file is read twice.
    /// </summary>
    public IEnumerator GetMovieImage(string filePath, string _type, string name, string resourceName, RectTransform parent)
    {
        WWW www = new WWW(filePath);
        yield return www;

        //将下载的图片赋值给Image.sprite
        Texture2D Text2d = www.texture;

        SetMovieInfoImage(Text2d, _type, name, resourceName, parent);
    }

    /// <summary>
    /// Builds one tile for an image record in the given panel, picking the template by type. It
    /// then resizes the panel from the sprite counts so the horizontal list fits all tiles.
    /// </summary>
    private void SetMovieInfoImage(Texture2D text2d, string _type, string name, string resourceName, RectTransform parent)
    {
        // A new sprite is made on each call, so the two panels do not share a sprite object.
        Sprite spt = UISprite.TextureToSprite(text2d);

        switch (_type)
        {
            case "1":
                HorizontalImageList_l.Add(spt);
                // Type "1" clones the ItemBill_l template, which is a sibling of the panel under
                // the same parent.
                var itemBill_l = Instantiate(parent.parent.FindChild("ItemBill_l").gameObject);
                // Assigning transform.parent keeps world position. The rotation and scale are then
                // reset so the clone matches the panel.
                itemBill_l.transform.parent = parent;

                // The tile name is the file name without extension. Lookups by target name and by
                // number depend on it.
                itemBill_l.name = name;

                itemBill_l.transform.localRotation = Quaternion.identity;
                itemBill_l.transform.localScale = Vector3.one;

                itemBill_l.gameObject.SetActive(true);

                itemBill_l.transform.FindChild("Text").GetComponent<Text>().text = resourceName;

                // A click toggles the clue. If MuBiaoTiShi is already showing, all tips are
                // hidden; otherwise the other tips close and the clue opens.
                itemBill_l.GetComponent<Button>().onClick.AddListener(() =>
                {
                    if (!TipsPanel.transform.FindChild("MuBiaoTiShi").gameObject.activeSelf)
                    {
                        TipsPanel.SetActive(true);
                        CloseAllTip();
                        var tishi = TipsPanel.transform.FindChild("MuBiaoTiShi").gameObject;
                        tishi.SetActive(true);
                        tishi.GetComponentInChildren<Button>().onClick.RemoveAllListeners();
                        tishi.GetComponentInChildren<Button>().onClick.AddListener(() =>
                        {
                            tishi.SetActive(false);
                            TipsPanel.SetActive(false);
                            OpenTracker();
                        });
                        // An unlit tile shows its own clue. resourceName is this call's parameter,
                        // captured by the closure, so a lit tile's search overwrites it for later
                        // clicks of this tile.
                        if ((itemBill_l.GetComponentInChildren<Toggle>().isOn))
                        {
                            // Example: TargetCount 4, tile "2" lit, tiles 3 and 4 lit, tile 1
                            // unlit. The search goes 3, 4, 1 and shows tile 1's clue. With all
                            // tiles lit it goes 3, 4, 1, 2 and stops on this tile.
                            if (int.Parse(itemBill_l.name) < TargetCount)
                            {
                                int NameNumber = int.Parse(itemBill_l.name) + 1;
                                // This is the same next-unfound search as the one after a correct
                                // answer. It starts after this tile's number and wraps from
                                // TargetCount to 1; with every target lit (the other layout's tiles
                                // keep their listeners after JudgeFinish) it ends back on this tile.
                                // Tile names must be "1".."TargetCount" for the lookups to succeed.
                                while (parent.FindChild(NameNumber.ToString()).gameObject.GetComponentInChildren<Toggle>().isOn && NameNumber.ToString() != itemBill_l.name)
                                    if (NameNumber < TargetCount)
                                        NameNumber++;
                                    else
                                        NameNumber = 1;
                                string targetName = NameNumber.ToString();
                                resourceName = parent.FindChild(targetName).gameObject.GetComponentInChildren<Text>().text;
                            }
                            else
                            {
                                // For a tile numbered TargetCount or higher, the search counts up
                                // from 1 without wrapping and stops at the first unlit tile or at
                                // this tile. For example, TargetCount 4, tile "4", tiles 1 and 2
                                // lit, tile 3 unlit gives 3.
                                int NameNumber = 1;
                                while (parent.FindChild(NameNumber.ToString()).gameObject.GetComponentInChildren<Toggle>().isOn && NameNumber.ToString() != itemBill_l.name)
                                    if (NameNumber < TargetCount)
                                        NameNumber++;
                                string targetName = NameNumber.ToString();
                                resourceName = parent.FindChild(targetName).gameObject.GetComponentInChildren<Text>().text;
                            }
                        }
                        // Same split as after a correct answer: the label needs a '_', with the
                        // target name before the last one and the clue after it.
                        tishi.transform.FindChild("MuBiaoMingCheng").gameObject.GetComponent<Text>().text = resourceName.Substring(0, resourceName.LastIndexOf("_"));
                        tishi.transform.FindChild("MuBiaoXianSuoJieShao").gameObject.GetComponent<Text>().text = resourceName.Substring(resourceName.LastIndexOf("_") + 1);
                    }
                    else
                        HideAllTip();
                }); itemBill_l.GetComponent<UnityEngine.UI.Image>().sprite = spt;
                break;
            // Type "2" works like type "1", but it clones the Item_Bill_h template and counts its
            // sprite in HorizontalImageList_s.
            case "2":
                HorizontalImageList_s.Add(spt);
                var ItemBill_h = Instantiate(parent.parent.FindChild("Item_Bill_h").gameObject);
                ItemBill_h.transform.parent = parent;

                ItemBill_h.name = name;

                ItemBill_h.transform.localRotation = Quaternion.identity;
                ItemBill_h.transform.localScale = Vector3.one;

                ItemBill_h.gameObject.SetActive(true);

                ItemBill_h.transform.FindChild("Text").GetComponent<Text>().text = resourceName;

                ItemBill_h.GetComponent<Button>().onClick.AddListener(() =>
                {
                    if (!TipsPanel.transform.FindChild("MuBiaoTiShi").gameObject.activeSelf)
                    {
                        TipsPanel.SetActive(true);
                        CloseAllTip();
                        var tishi = TipsPanel.transform.FindChild("MuBiaoTiShi").gameObject;
                        tishi.SetActive(true);
                        tishi.GetComponentInChildren<Button>().onClick.RemoveAllListeners();
                        tishi.GetComponentInChildren<Button>().onClick.AddListener(() =>
                        {
                            tishi.SetActive(false);
                            TipsPanel.SetActive(false);
                            OpenTracker();
                        });
                        if (ItemBill_h.GetComponentInChildren<Toggle>().isOn)
                        {
                            if (int.Parse(ItemBill_h.name) < TargetCount)
                            {
                                int NameNumber = int.Parse(ItemBill_h.name) + 1;
                                while (parent.FindChild(NameNumber.ToString()).gameObject.GetComponentInChildren<Toggle>().isOn && NameNumber.ToString() != ItemBill_h.name)
                                    if (NameNumber < TargetCount)
                                        NameNumber++;
                                    else
                                        NameNumber = 1;
                                string targetName = NameNumber.ToString();
                                resourceName = parent.FindChild(targetName).gameObject.GetComponentInChildren<Text>().text;
                            }
                            else
                            {
                                int NameNumber = 1;
                                while (parent.FindChild(NameNumber.ToString()).gameObject.GetComponentInChildren<Toggle>().isOn && NameNumber.ToString() != ItemBill_h.name)
                                    if (NameNumber < TargetCount)
                                        NameNumber++;
                                string targetName = NameNumber.ToString();
                                resourceName = parent.FindChild(targetName).gameObject.GetComponentInChildren<Text>().text;
                            }
                        }
                        tishi.transform.FindChild("MuBiaoMingCheng").gameObject.GetComponent<Text>().text = resourceName.Substring(0, resourceName.LastIndexOf("_"));
                        tishi.transform.FindChild("MuBiaoXianSuoJieShao").gameObject.GetComponent<Text>().text = resourceName.Substring(resourceName.LastIndexOf("_") + 1);
                    }
                    else
                        HideAllTip();
                });
                ItemBill_h.GetComponent<UnityEngine.UI.Image>().sprite = spt;
                break;
            // Type "3" clones the ItemBill_s template and counts its sprite in
            // VerticalImageList_h, which the width formula halves.
            case "3":
                VerticalImageList_h.Add(spt);
                var ItemBill_s = Instantiate(parent.parent.FindChild("ItemBill_s").gameObject);
                ItemBill_s.transform.parent = parent;

                ItemBill_s.name = name;

                ItemBill_s.transform.localRotation = Quaternion.identity;
                ItemBill_s.transform.localScale = Vector3.one;

                ItemBill_s.gameObject.SetActive(true);

                ItemBill_s.transform.FindChild("Text").GetComponent<Text>().text = resourceName;

                ItemBill_s.GetComponent<Button>().onClick.AddListener(() =>
                {
                    if (!TipsPanel.transform.FindChild("MuBiaoTiShi").gameObject.activeSelf)
                    {
                        TipsPanel.SetActive(true);
                        CloseAllTip();
                        var tishi = TipsPanel.transform.FindChild("MuBiaoTiShi").gameObject;
                        tishi.SetActive(true);
                        tishi.GetComponentInChildren<Button>().onClick.RemoveAllListeners();
                        tishi.GetComponentInChildren<Button>().onClick.AddListener(() =>
                        {
                            tishi.SetActive(false);
                            TipsPanel.SetActive(false);
                            OpenTracker();
                        });

                        if (ItemBill_s.GetComponentInChildren<Toggle>().isOn)
                        {
                            if (int.Parse(ItemBill_s.name) < TargetCount)
                            {
                                int NameNumber = int.Parse(ItemBill_s.name) + 1;
                                while (parent.FindChild(NameNumber.ToString()).gameObject.GetComponentInChildren<Toggle>().isOn && NameNumber.ToString() != ItemBill_s.name)
                                    if (NameNumber < TargetCount)
                                        NameNumber++;
                                    else
                                        NameNumber = 1;
                                string targetName = NameNumber.ToString();
                                resourceName = parent.FindChild(targetName).gameObject.GetComponentInChildren<Text>().text;
                            }
                            else
                            {
                                int NameNumber = 1;
                                while (parent.FindChild(NameNumber.ToString()).gameObject.GetComponentInChildren<Toggle>().isOn && NameNumber.ToString() != ItemBill_s.name)
                                    if (NameNumber < TargetCount)
                                        NameNumber++;
                                string targetName = NameNumber.ToString();
                                resourceName = parent.FindChild(targetName).gameObject.GetComponentInChildren<Text>().text;
                            }
                        }
                        tishi.transform.FindChild("MuBiaoMingCheng").gameObject.GetComponent<Text>().text = resourceName.Substring(0, resourceName.LastIndexOf("_"));
                        tishi.transform.FindChild("MuBiaoXianSuoJieShao").gameObject.GetComponent<Text>().text = resourceName.Substring(resourceName.LastIndexOf("_") + 1);
                    }
                    else
                        HideAllTip();
                });
                ItemBill_s.GetComponent<UnityEngine.UI.Image>().sprite = spt;
                break;
            // Other types build no tile, but the panel size below is still recalculated.
            default:
                break;
        }
        // This spacing-and-padding width is replaced by the next assignment, so the final width
        // comes only from the sprite counts.
        float width = ((parent.gameObject.GetComponent<HorizontalLayoutGroup>().spacing * 2)) +
          parent.gameObject.GetComponent<HorizontalLayoutGroup>().padding.left +
          parent.gameObject.GetComponent<HorizontalLayoutGroup>().padding.right;
        parent.sizeDelta = new Vector2(width, 0);

        // The lists are shared by both panels and each image reaches both. Two type "1" images
        // give 4 entries, adding 4*520 = 2080. Three type "3" entries give 3/2 = 1, adding 205.
        // The value is recomputed on each call, so each panel grows as images arrive.
        float length = HorizontalImageList_l.Count * 520 + VerticalImageList_h.Count / 2 * 205 + HorizontalImageList_s.Count * 794;
        parent.sizeDelta = new Vector2(length, 0);

        // A pivot of (0,0) anchors the panel at its bottom-left corner, so a wider size extends it
        // to the right.
        parent.pivot = new Vector2(0, 0);
    }

    private void Update()
    {

    }
}
