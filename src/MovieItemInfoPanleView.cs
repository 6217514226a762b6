/*
 * Drives a Unity detail panel for a single film. Start or InitData schedules GetMovieInfo, which
 * requests the film record; on code "000000" it passes the data to APITEST, which fills the texts,
 * poster and favourite state and starts four image-resource requests. Each image reply goes
 * through GetResourceImage, which loads a cached file or downloads and saves it; SetMovieInfoImage
 * then adds a sprite item to one of two scrolling strips and resizes them. Favourite toggles are
 * kept in isShouCang and isShouCangChanged and only reach GetMovieSC's AddSC or RemoveSC when the
 * panel exits or is destroyed. ClearMovieInfo must run before another film is shown, because
 * APITEST adds new button listeners each time.
 */
using Assets.SelfCreated.Scripts.Framework.Core;
using Assets.SelfCreated.Scripts.Framework.Interfaces;
using Assets.SelfCreated.Scripts.Utility;
using BestHTTP;
using LitJson;
using MiniWeChat;
using QuavaVan;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lifecycle hooks inherited from UToWeb are overridden below; OnRightExitComplete is where pending
/// favourite changes are applied and the panel is reset.
/// </summary>
public class MovieItemInfoPanleView : UToWeb
{
    /// <summary>
    /// Signature of the one-shot handlers that OnClickEventReturnPanel fires and then drops.
    /// </summary>
    public delegate void ReturnPanel();

    private Transform ImageParent;
    private RectTransform VerticalPanel;
    private RectTransform HorizontalPanel;

    private Button DownloadImageButton;
    private Button ShoucangButton;
    private Button OpenBtn_Text;

    public static bool isButtom = true;

    private Text InterstText;
    private Text JieshaoText;
    private Text MignziText;
    private Text XingText;
    private Text YanyuanText;
    private Text RiqiText;
    private Text LeixingText;
    private Text ChangduText;

    private Image TupianImage;//电影图片
    private Image ShibietuImage;
    private Image ShouCangSprit;

    public Sprite pull_down; //需要黑色图片。
    /// <summary>
    /// Shown on the intro toggle button while the intro text is expanded; pull_down is shown while
    /// it is folded.
    /// </summary>
    public Sprite pull_up;

    public Sprite ShouCangOff; //收藏之前的图片
    public Sprite ShouCangOn;

    public Sprite occupiedImage; //屏幕加载图片

    private bool isShouCang = false; //是否已经收藏
    /// <summary>
    /// Set by any favourite click, even two clicks that restore the first state; ClearMovieInfo
    /// resets it so a later OnDestroy does not repeat the add or remove.
    /// </summary>
    private bool isShouCangChanged;
    public static string movieId;
    /// <summary>
    /// Cleared when a fetch starts and set by APITEST; downloaded strip images are displayed only
    /// while it is true, but they are saved either way.
    /// </summary>
    private bool isSuspend = false;//是否停止
    /// <summary>
    /// Points to the panel that ran Start most recently.
    /// </summary>
    public static MovieItemInfoPanleView _instance;

    private string userid;
    private string id;
    private string img;
    private string name;
    private string jieshao;
    /// <summary>
    /// filename, path and locaPath are shared scratch values that Setpath overwrites for each image
    /// URL, so read them right after calling it.
    /// </summary>
    private string filename;
    private string path;
    private string locaPath;
    private string modelType = "1";
    /// <summary>
    /// Running width of VerticalPanel: each type "4" image adds its texture width plus 10. InitData
    /// resets it to 0 when a new film id arrives.
    /// </summary>
    private int width;
    /// <summary>
    /// Holds the resourceid of the last image entry processed; the scanner download and the
    /// download-button check read it.
    /// </summary>
    private string resourceid;
    /// <summary>
    /// Sprites of type "3" images; each one counts 232 units in the HorizontalPanel width.
    /// </summary>
    private List<Sprite> HorizontalImageList_0 = new List<Sprite>();
    /// <summary>
    /// Sprites of type "1" images; each one counts 774 units in the HorizontalPanel width.
    /// </summary>
    private List<Sprite> HorizontalImageList_1 = new List<Sprite>();
    /// <summary>
    /// Sprites of type "2" images; despite its name, their items are placed in HorizontalPanel, and
    /// each one counts 500 units.
    /// </summary>
    private List<Sprite> VerticalImageList = new List<Sprite>();
    /// <summary>
    /// URLs of every image entry except type "4", used by SaveLocalPhoto.
    /// </summary>
    private List<string> List_Image_Url = new List<string>();

    /// <summary>
    /// Static, so subscribers outlive any single panel until OnClickEventReturnPanel clears them.
    /// </summary>
    public static event ReturnPanel ReturnpanelMoiveEvent;

    void Awake()
    {
        // Child lookups use fixed paths; if a child is renamed, FindChild returns null and the
        // GetComponent call throws.
        transform.FindChild("Panel/goupiao").GetComponent<Button>().onClick.AddListener(() =>
        {
            Tbonclick();//购票
        });
        transform.FindChild("Panel/saomiao").GetComponent<Button>().onClick.AddListener(() =>
        {
            LoadSanerScene();//启动扫描器
        });

        // Both branches hide tips and pop the context; when a download is in progress, the first
        // branch also stops it by clearing the flag and the pending file queue.
        transform.FindChild("back").GetComponent<Button>().onClick.AddListener(() =>
        {
            if (BeginDownloadActivityController.GetInstance() != null && BeginDownloadActivityController.isLading)
            {
                BeginDownloadActivityController.isLading = false;
                ThreadManager.downFileQueue.Clear();
                if (TipsPlanelView.Instance != null)
                {
                    TipsPlanelView.Instance.HideAllTips();
                }
                ContextManager.Instance.Pop();
            }
            else
            {
                if (TipsPlanelView.Instance != null)
                {
                    TipsPlanelView.Instance.HideAllTips();
                }
                ContextManager.Instance.Pop();
            }
        });

        // Starts with the normal labels visible and the interest text hidden.
        ShowOrHideText(true);
        DownloadImageButton = transform.FindChild("Panel/DownloadImageButton").GetComponent<Button>();//下载本地图片的按钮
        OpenBtn_Text = transform.FindChild("Panel/jianjie/OpenBtn").GetComponent<Button>();//简介下面的点击照射
        ShoucangButton = transform.FindChild("Panel/shoucang").GetComponent<Button>();//收藏按键

        JieshaoText = transform.FindChild("Panel/JieShao").GetComponent<Text>();//电影介绍内容。
        MignziText = transform.FindChild("Panel/name").GetComponent<Text>();//电影名称
        XingText = transform.FindChild("Panel/xing").GetComponent<Text>();//主演
        YanyuanText = transform.FindChild("Panel/yanyuan").GetComponent<Text>();//演员
        RiqiText = transform.FindChild("Panel/riqi").GetComponent<Text>();//日期
        LeixingText = transform.FindChild("Panel/leixing").GetComponent<Text>();//类型
        ChangduText = transform.FindChild("Panel/changdu").GetComponent<Text>();//长度

        TupianImage = transform.FindChild("Panel/tupian").GetComponent<Image>();//电影图片
        ShouCangSprit = transform.FindChild("Panel/shoucang").GetComponent<Image>();

        // Both strips live under this parent, and SetMovieInfoImage clones its template items from
        // the strips' parents.
        ImageParent = transform.FindChild("Panel/JieShao/wanFa_1/ScanerBill/SpotBillPanel").transform;
        VerticalPanel = ImageParent.FindChild("VerticalPanel/Panel").GetComponent<RectTransform>();
        HorizontalPanel = ImageParent.FindChild("HorizontalPanel/Panel").GetComponent<RectTransform>();
    }

    void Start()
    {
        _instance = this;
        // The delay lets other setup run first; GetMovieInfo returns at once while movieId is
        // still null.
        Invoke("GetMovieInfo", 0.5f);
    }

    void ClearMovieInfo()
    {
        // Listeners are removed because APITEST adds a new favourite and intro listener for each
        // film; without this a click would run once per film viewed.
        ShoucangButton.onClick.RemoveAllListeners();
        isShouCangChanged = false;
        OpenBtn_Text.onClick.RemoveAllListeners();
        VerticalImageList.Clear();
        HorizontalImageList_0.Clear();
        HorizontalImageList_1.Clear();
        List_Image_Url.Clear();
        Util.ClearChild(VerticalPanel);
        Util.ClearChild(HorizontalPanel);

        DownloadImageButton.gameObject.SetActive(true);

        JieshaoText.text = string.Empty;
        MignziText.text = string.Empty;
        XingText.text = string.Empty;
        YanyuanText.text = string.Empty;
        RiqiText.text = string.Empty;
        LeixingText.text = string.Empty;
        ChangduText.text = string.Empty;
        TupianImage.sprite = occupiedImage;
        // Restores the folded intro size, which UnfoldMovieText grows and shrinks by fixed
        // amounts.
        JieshaoText.GetComponent<RectTransform>().sizeDelta = new Vector2(980, 200);
        JieshaoText.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 3000);

        // Scrolls the detail view back to the top.
        JieshaoText.transform.parent.parent.GetComponent<ScrollRect>().content.localPosition = new Vector3(0, 0, 0);
    }

    void ShowOrHideText(bool isShow)
    {
        // isShow true shows the five label objects and hides InterstText; false does the reverse.
        var parentpanel = transform.FindChild("Panel");
        parentpanel.FindChild("xing (1)").gameObject.SetActive(isShow);
        parentpanel.FindChild("riqi (1)").gameObject.SetActive(isShow);
        parentpanel.FindChild("changdu (1)").gameObject.SetActive(isShow);
        parentpanel.FindChild("leixing (1)").gameObject.SetActive(isShow);
        parentpanel.FindChild("yanyuan (1)").gameObject.SetActive(isShow);
        parentpanel.FindChild("InterstText").gameObject.SetActive(!isShow);
    }

    public void InitData(object obj = null)
    {
        // A null argument only clears the panel and keeps the previous movieId.
        ClearMovieInfo();
        if (obj != null)
        {
            movieId = (string)obj;
            // Both Start and InitData can schedule the fetch; GetMovieInfo cancels any other
            // pending call once it has sent its request.
            Invoke("GetMovieInfo", 0.5f);
            width = 0;
        }
    }

    private void GetMovieInfo()
    {
        // Nothing is requested until an id has been set through InitData.
        if (movieId == null) return;

        // Shows the loading tip; the PART_IMAGE reply in APITEST later shows the completion text
        // in the same tip.
        ViewBase.TipsDictionary["TipsName"] = "loadPanel";
        TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary, null, null, null, null);

        // The id "20" swaps the labels for a fixed interest text, and APITEST also blanks the star
        // and length fields for it.
        if (movieId == "20")
        {
            ShowOrHideText(false);
            InterstText = transform.FindChild("Panel/InterstText").GetComponent<Text>();
            InterstText.text = "扫描身边的人民币，观看近期热映大片，还有更多有趣的事情等您发现。";
        }
        else
        {
            ShowOrHideText(true);
        }

        // Resets the display gate so that image replies from a previous film are not shown until
        // APITEST sets it again.
        if (isSuspend)
        {
            isSuspend = false;
        }
        // The response is parsed as JSON with code, msg and data; only code "000000" continues to
        // APITEST, and any other code is only logged.
        NetworkManagerInstance.SendGetMovieInfoRequest(movieId, (IMessage obj) =>
        {
            HTTPResponse response = obj.Body as HTTPResponse;
            JsonData json = JsonMapper.ToObject(response.DataAsText);
            string code = json["code"].ToString();
            string msg = json["msg"].ToString();
            object data = json["data"];
            switch (code)
            {
                case "000000":
                    Util.Log(msg);
                    APITEST(data);
                    break;
                default:
                    Util.LogError(msg);
                    break;
            }
        }, (IMessage obj) =>
        {
            Debug.Log("获取详情页失败");
        });
        // Removes any GetMovieInfo call still scheduled, so one film id produces a single request.
        CancelInvoke("GetMovieInfo");
    }

    public void APITEST(object movieInfo)
    {
        // Serialising and parsing again turns the untyped data object into JsonData with
        // string-keyed access; a missing key fails on ToString.
        JsonData jsondata = JsonMapper.ToObject(JsonMapper.ToJson(movieInfo));

        id = jsondata["id"].ToString();
        img = jsondata["movieimg"].ToString();
        jieshao = jsondata["movieabstract"].ToString();
        name = jsondata["moviename"].ToString();
        string playAbstact1 = jsondata["playabstract1"].ToString();
        string playAbstact2 = jsondata["playabstract2"].ToString();
        string date = jsondata["moviedate"].ToString();
        string yanyuan = jsondata["movieactor"].ToString();
        string xing = jsondata["moviestars"].ToString();
        string leixing = jsondata["movietype"].ToString();
        string Long = jsondata["movielong"].ToString();
        string resourceId = jsondata["movieid"].ToString();

        // Publishes the film name through a static so other code can read it.
        MainBunttonManager.MovieName = name;

        // The folder name is the second '/'-separated segment of the path Util.GetFileEndPath
        // returns; the row is stored with the film name and the current time in sortable "s"
        // format.
        string folderName = Util.GetFileEndPath(img, "resource");
        folderName = folderName.Split('/')[1];
        ForlderDataModel forlderData = new ForlderDataModel();
        forlderData.ForlderName = folderName;
        forlderData.ResourceName = name;
        forlderData.UpdateTime = System.DateTime.Now.ToString("s");
        SqlManagerInstance.InsertForlderData(forlderData);

        RiqiText.text = date;
        YanyuanText.text = yanyuan;
        LeixingText.text = leixing;
        MignziText.text = name;

        JieshaoText.text = jieshao;
        if (movieId == "20")
        {
            XingText.text = string.Empty;
            ChangduText.text = string.Empty;
        }
        else
        {
            XingText.text = xing + "星";
            ChangduText.text = Long + "分钟";
        }
        OpenBtn_Text.transform.GetChild(0).GetComponent<Text>().text = "展开";
        OpenBtn_Text.GetComponent<Image>().sprite = pull_down;
        OpenBtn_Text.onClick.AddListener(UnfoldMovieText);
        // An empty user id makes the favourite button open the login panel and makes
        // SendAddHistory skip its request.
        userid = PlayerPrefs.GetString(PlayerPrefsEnum.User.ToString());
        // Registers this film with GetMovieSC, so the later AddSC or RemoveSC calls act on it.
        GetMovieSC.SetShouCangInfo(userid, "1", img, id, name);
        //视频图片
        string smallUrl = img;
        string pictureName = Path.GetFileName(img);
        pictureName = pictureName.Split('.')[0];
        // Thumbnail URL example: a poster URL ending in "/x/poster.png" becomes "/x/poster-1.jpg"
        // in the same folder; Split takes the text before the first dot.
        smallUrl = smallUrl.Substring(0, smallUrl.LastIndexOf('/')) + "/" + pictureName + "-1.jpg";
        string path = Util.DataPath + Util.GetFileEndPath(smallUrl, "resource") + pictureName + "-1.jpg";

        // A cached thumbnail under Util.DataPath is loaded through the relative-path form with
        // WWW; otherwise it is downloaded but not saved.
        if (File.Exists(path))
        {
            path = Util.GetRelativePath() + Util.GetFileEndPath(smallUrl, "resource") + pictureName + "-1.jpg";
            StartCoroutine(LoadSetLocaImage(path, TupianImage));
        }
        else
        {
            NetworkManagerInstance.SendGetType(smallUrl, null, (IMessage message) =>
            {
                HTTPResponse response = message.Body as HTTPResponse;
                Texture2D texture = response.DataAsTexture2D;
                TupianImage.sprite = UISprite.TextureToSprite(texture);
            }, null);
        }

        //是否被收藏
        NetworkManagerInstance.SendPostSCExist(userid, "1", id, (IMessage mesage) =>
         {
             HTTPResponse response = mesage.Body as HTTPResponse;
             JsonData json = JsonMapper.ToObject(response.DataAsText);
             Debug.Log(">>>>>>>>" + response.DataAsText);
             string code = json["code"].ToString();
             string msg = json["msg"].ToString();
             string data = json["data"].ToString();
             switch (code)
             {
                 case "000000":
                     // Here the sprite named Off marks a bookmarked film and On an unbookmarked
                     // one, matching the favourite toggle below; any data other than "1" or "0"
                     // leaves flag and sprite as they were but is still stored in PlayerPrefs.
                     if (data == "1")
                     {
                         isShouCang = true;
                         ShouCangSprit.sprite = ShouCangOff;
                     }
                     else if (data == "0")
                     {
                         isShouCang = false;
                         ShouCangSprit.sprite = ShouCangOn;
                     }
                     PlayerPrefs.SetString(PlayerPrefsEnum.ShouCang.ToString(), data);
                     break;
                 default:
                     Util.Log(msg);
                     break;
             }
         }, (IMessage obj) =>
         {
             Util.Log(obj);
         });

        //收藏按钮的监听
        ShoucangButton.onClick.AddListener(() =>
        {
            if (!string.IsNullOrEmpty(userid))
            {
                isShouCangChanged = true;
                Dictionary<string, string> ShouCangTipsDict = new Dictionary<string, string>();
                ShouCangTipsDict["TipsName"] = "TipShouCang";

                if (!isShouCang)
                {
                    ShouCangSprit.sprite = ShouCangOff;
                    ShouCangTipsDict["ContentText"] = "收藏成功";
                    TipsPlanelView.Instance.ShowTips(ShouCangTipsDict, null, null, null, null);
                    isShouCang = true;
                }
                else
                {
                    ShouCangSprit.sprite = ShouCangOn;
                    ShouCangTipsDict["ContentText"] = "已移除收藏";
                    TipsPlanelView.Instance.ShowTips(ShouCangTipsDict, null, null, null, null);
                    isShouCang = false;
                }
            }
            else
            {
                ContextManager.Instance.Push(LoginPanelContext.Instance);
            }
        });
        // The four requests share resourceId and each reply goes through GetResourceImage; the
        // order in which replies arrive decides the final resourceid value.
        GetNeteorkResourceInfo.GetInstance().GetResourceInfo(resourceId, ResourceType.IMAGE, delegate (object _jsonData)  //获取资源默认图片
         {
             GetResourceImage(_jsonData);
             // If the resourceid left by the IMAGE reply equals this fixed id, the download button
             // is hidden; any other id shows it.
             if (resourceid == "f69dc29b-9a23-4a14-8a66-ee70b0fa8f20")
             {
                 DownloadImageButton.gameObject.SetActive(false);
             }
             else
             {
                 DownloadImageButton.gameObject.SetActive(true);
             }

         });
        // Set here, after the IMAGE request has been sent, so replies to this film's requests pass
        // the display gate.
        isSuspend = true;
        GetNeteorkResourceInfo.GetInstance().GetResourceInfo(resourceId, ResourceType.SHORT_IMAGE, (object _jsonData) =>
         {
             GetResourceImage(_jsonData);
         });
        GetNeteorkResourceInfo.GetInstance().GetResourceInfo(resourceId, ResourceType.VERTICAL_IMAGE, (object _jsonData) =>
        {
            GetResourceImage(_jsonData);
        });
        GetNeteorkResourceInfo.GetInstance().GetResourceInfo(resourceId, ResourceType.PART_IMAGE, (object _jsonData) =>
        {
            GetResourceImage(_jsonData);

            // The completion text is tied to the PART_IMAGE reply only, so it can show while other
            // image replies are still pending.
            ViewBase.TipsDictionary["TipsName"] = "loadPanel";
            ViewBase.TipsDictionary["ContentText"] = "加载完成！";
            TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary, null, null, null, null);
        });
    }

    /// <summary>
    /// Loads a file through WWW and puts it on the given Image as a sprite once loading finishes.
    /// </summary>
    public IEnumerator LoadSetLocaImage(string path, Image image)
    {
        WWW www = new WWW(path);
        yield return www;
        Texture2D texture2D = www.texture;
        image.sprite = UISprite.TextureToSprite(texture2D);
    }

    public override void OnRightEnter()
    {
        base.OnRightEnter();
    }

    /// <summary>
    /// Applies a pending favourite change: if the state changed and is now bookmarked, AddSC runs;
    /// if it changed and is now cleared, RemoveSC runs; otherwise nothing is sent.
    /// </summary>
    public override void OnDestroy()
    {
        if (isShouCangChanged && isShouCang)
        {
            GetMovieSC.Instance.AddSC();
        }
        else if (isShouCangChanged)
        {
            GetMovieSC.Instance.RemoveSC();
        }
    }

    /// <summary>
    /// Same favourite rule as OnDestroy, then ClearMovieInfo resets isShouCangChanged, so a later
    /// OnDestroy sends nothing more.
    /// </summary>
    public override void OnRightExitComplete()
    {
        if (isShouCangChanged && isShouCang)
        {
            GetMovieSC.Instance.AddSC();
        }
        else if (isShouCangChanged)
        {
            GetMovieSC.Instance.RemoveSC();
        }
        ClearMovieInfo();
    }

    /// <summary>
    /// Expects a JSON array of image entries; an empty array adds nothing and leaves resourceid
    /// unchanged.
    /// </summary>
    public void GetResourceImage(object imageinfo)
    {
        JsonData jsondata = JsonMapper.ToObject(JsonMapper.ToJson(imageinfo));
        for (int i = 0; i < jsondata.Count; i++)
        {
            string pictureid = jsondata[i]["id"].ToString();
            // Each entry overwrites resourceid, so after all replies it holds the last entry's
            // value; the download started by the scanner button and APITEST's id check use that
            // value.
            resourceid = jsondata[i]["resourceid"].ToString();
            string type = jsondata[i]["type"].ToString();
            string resourceurl = jsondata[i]["resourceurl"].ToString();
            string updatetime = jsondata[i]["updatetime"].ToString();
            string isdelete = jsondata[i]["isdelete"].ToString();
            string resourcename = jsondata[i]["resourcename"].ToString();
            MainBunttonManager.resourceId = resourceid;
            // Type "4" URLs are left out of the list that SaveLocalPhoto uses.
            if (type != "4")
            {
                List_Image_Url.Add(resourceurl);
            }
            // Derives the cache folder, file name and WWW path from this URL and stores them in
            // the shared fields before they are tested.
            Setpath(resourceurl);
            if (File.Exists(path + filename))
            {
                // locaPath is passed by value here, so later Setpath calls in the loop do not
                // change which file this coroutine loads.
                StartCoroutine(GetMovieImage(locaPath, type));
            }
            else
            {
                NetworkManagerInstance.SendGetType(resourceurl, null, (IMessage message) =>
                {
                    HTTPResponse response = message.Body as HTTPResponse;
                    if (isSuspend)
                    {
                        Texture2D text2d = response.DataAsTexture2D;
                        SetMovieInfoImage(text2d, type);
                    }
                    // Called again because later loop iterations may have overwritten the shared
                    // path fields before this reply arrived; the captured resourceurl restores the
                    // right ones.
                    Setpath(resourceurl);
                    NetworkManagerInstance.SaveMovieImage(path, filename, response.DataAsTexture2D.EncodeToPNG());
                }, (IMessage obj) =>
                {
                    Util.Log(obj);
                });
            }
        }
    }

    /// <summary>
    /// Example: for a URL ending in "a/b.jpg", filename is "b.jpg", path is Util.DataPath plus the
    /// resource-relative folder, and locaPath is the relative-path prefix plus that folder and
    /// file.
    /// </summary>
    private void Setpath(string Url)
    {
        filename = Path.GetFileName(Url);
        path = Util.DataPath + Util.GetFileEndPath(Url, "resource");
        locaPath = Util.GetRelativePath() + Util.GetFileEndPath(Url, "resource") + filename;
    }

    /// <summary>
    /// Cached-file counterpart of the download branch: the image is always displayed here, with no
    /// isSuspend check.
    /// </summary>
    public IEnumerator GetMovieImage(string filePath, string _type)
    {
        WWW www = new WWW(filePath);
        yield return www;
        Texture2D Text2d = www.texture;
        SetMovieInfoImage(Text2d, _type);
    }

    private void SetMovieInfoImage(Texture2D text2d, string _type)
    {
        Sprite spri = UISprite.TextureToSprite(text2d);
        // Type "1", "2" and "3" images are cloned into HorizontalPanel and type "4" into
        // VerticalPanel; any other type only logs, but both strips are still resized.
        switch (_type)
        {
            case "1":
                HorizontalImageList_1.Add(spri);
                GameObject item_l = Instantiate(HorizontalPanel.parent.FindChild("ItemBill_l").gameObject);
                item_l.transform.parent = HorizontalPanel;
                item_l.name = "Item_Billl_1";
                item_l.transform.localRotation = Quaternion.identity;
                item_l.transform.localScale = Vector3.one;
                item_l.gameObject.SetActive(true);
                item_l.transform.GetComponent<Image>().sprite = spri;
                break;
            case "2":
                VerticalImageList.Add(spri);
                GameObject item_h = Instantiate(HorizontalPanel.parent.FindChild("Item_Bilh").gameObject);
                item_h.transform.parent = HorizontalPanel;
                item_h.name = "Item_Bilh_2";
                item_h.transform.localRotation = Quaternion.identity;
                item_h.transform.localScale = Vector3.one;
                item_h.gameObject.SetActive(true);
                item_h.transform.GetComponent<Image>().sprite = spri;
                break;
            case "3":
                HorizontalImageList_0.Add(spri);

                GameObject item_s = Instantiate(HorizontalPanel.parent.FindChild("ItemBill_s").gameObject);
                item_s.transform.parent = HorizontalPanel;
                item_s.name = "Item_Bills_3";
                item_s.transform.localRotation = Quaternion.identity;
                item_s.transform.localScale = Vector3.one;
                item_s.gameObject.SetActive(true);
                item_s.transform.GetComponent<Image>().sprite = spri;
                break;
            case "4":
                // Example: two type "4" textures 400 and 300 wide give width 410 + 310 = 720, so
                // VerticalPanel becomes 720 by 332.
                width += text2d.width + 10;

                GameObject item = Instantiate(VerticalPanel.parent.FindChild("Item_Bill").gameObject);
                item.transform.parent = VerticalPanel;
                item.name = "Item_Bill_4";
                item.transform.localRotation = Quaternion.identity;
                item.transform.localScale = Vector3.one;
                item.gameObject.SetActive(true);
                item.transform.GetComponent<Image>().sprite = spri;
                break;
            default:
                Debug.Log("没有这个图片 Type" + _type);
                break;
        }
        // Both strips are resized after every image, so their widths grow as replies arrive.
        VerticalPanel.sizeDelta = new Vector2(width, 332);
        // Example: one type "2" and two type "3" images give 500 + 464 = 964, which is below 1020
        // and is raised to it; one type "1" image alone gives 774, which is also raised to 1020.
        float movieImageWidth = VerticalImageList.Count * 500 + HorizontalImageList_0.Count * 232 + HorizontalImageList_1.Count * 774;
        if (movieImageWidth < 1020)
        {
            movieImageWidth = 1020;
        }
        HorizontalPanel.sizeDelta = new Vector2(movieImageWidth, 332);
    }

    /// <summary>
    /// 保存本地图片到手机
    /// </summary>
    public void SaveLocalPhoto()
    {
        // Does nothing when no URLs were collected.
        string imageUrl = string.Empty;
        if (List_Image_Url.Count > 0)
        {
            for (int i = 0; i < List_Image_Url.Count; i++)
            {
                string picturename = Path.GetFileName(List_Image_Url[i]);
                // Each entry is Util.GetFileEndPath's path for the URL plus the file name cut at
                // its first dot, followed by a comma.
                imageUrl = imageUrl + Util.GetFileEndPath(List_Image_Url[i], "resource") + picturename.Substring(0, picturename.IndexOf('.')) + ",";
            }
            // Drops the trailing comma, so "a/x,b/y," becomes "a/x,b/y" before it is passed to the
            // plugin.
            imageUrl = imageUrl.Substring(0, imageUrl.LastIndexOf(","));
            Debug.Log(imageUrl);
            UnityPlugin.Instance.SaveJpg(imageUrl);
        }
    }

    /// <summary>
    /// Fires all current subscribers once and then clears the event, so each subscription runs at
    /// most one time.
    /// </summary>
    public static void OnClickEventReturnPanel()
    {
        if (ReturnpanelMoiveEvent != null)
        {
            ReturnpanelMoiveEvent();
            ReturnpanelMoiveEvent = null;
        }
    }

    public void Tbonclick()
    {
        OpenWebController.GetInstance.Tbonclick();
    }

    /// <summary>
    /// Records history, then downloads the last resourceid seen and, when that download completes,
    /// opens the scanner scene; the return action loads the main scene asynchronously.
    /// </summary>
    public void LoadSanerScene()
    {
        SendAddHistory();  //增加历史浏览记录
        BeginDownloadActivityController.GetInstance().DownLoadResource(resourceid, EndDownLoadCall);
        MainBunttonManager.RetrenAction = MovieScanerSenceReturn;
    }

    private void EndDownLoadCall()
    {
        // Contexts are cleared before the scene load, so the panel stack is not kept across the
        // scene switch.
        ContextManager.ClearContext();
        Application.LoadLevel("VideoScanner");

    }

    void MovieScanerSenceReturn()
    {
        Application.LoadLevelAsync("MainScene");
    }

    /// <summary>
    /// 增加历史浏览记录
    /// </summary>
    private void SendAddHistory()
    {
        // The user id is read again, so a login made after APITEST ran is used here.
        userid = PlayerPrefs.GetString(PlayerPrefsEnum.User.ToString());
        if (!string.IsNullOrEmpty(userid))
        {
            // Sends modelType "1" with the film image, name and id; a non-success code is logged
            // as an error, and no failure callback is given.
            NetworkManagerInstance.SendAddHistroyRequest(userid, modelType, img, name, id, delegate (IMessage obj)
            {
                HTTPResponse response = obj.Body as HTTPResponse;
                Debug.Log(response.DataAsText);
                JsonData json = JsonMapper.ToObject(response.DataAsText);
                string code = json["code"].ToString();
                string msg = json["msg"].ToString();
                switch (code)
                {
                    case "000000":
                        break;
                    default:
                        Util.LogError(msg);
                        break;
                }
            }, null);
        }
    }

    public void UnfoldMovieText()
    {
        // Integer division: a 260-character intro gives (260 / 26) * 50 - 200 = 300 units of extra
        // height for both the text and its parent.
        int unfoldLength = (jieshao.Length / 26) * 50 - 200;
        // Intros of 100 characters or fewer never change size, and the button label stays on its
        // initial text.
        if (jieshao.Length > 100)
        {
            // The button label holds the state: the collapse text means the intro is open, so this
            // branch shrinks it back.
            if (OpenBtn_Text.transform.GetChild(0).GetComponent<Text>().text == "收起")
            {
                OpenBtn_Text.GetComponent<Image>().sprite = pull_down;
                OpenBtn_Text.transform.GetChild(0).GetComponent<Text>().text = "展开";
                Vector2 textSize = JieshaoText.GetComponent<RectTransform>().sizeDelta;
                Vector2 parentSize = JieshaoText.transform.parent.GetComponent<RectTransform>().sizeDelta;
                // Width stays at 980 and the parent at 1080; only the height moves, by the same
                // amount the expand branch adds, so expanding and then collapsing restores the
                // starting size.
                JieshaoText.GetComponent<RectTransform>().sizeDelta = new Vector2(980, textSize.y - unfoldLength);
                JieshaoText.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, parentSize.y - unfoldLength);
            }
            else
            {
                OpenBtn_Text.GetComponent<Image>().sprite = pull_up;
                OpenBtn_Text.transform.GetChild(0).GetComponent<Text>().text = "收起";
                Vector2 textSize = JieshaoText.GetComponent<RectTransform>().sizeDelta;
                Vector2 parentSize = JieshaoText.transform.parent.GetComponent<RectTransform>().sizeDelta;
                JieshaoText.GetComponent<RectTransform>().sizeDelta = new Vector2(980, textSize.y + unfoldLength);
                JieshaoText.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, parentSize.y + unfoldLength);
            }
        }
    }
}
