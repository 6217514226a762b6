/*
 * Shows one activity's detail page: it fetches the activity by id, fills the text fields, works
 * out a status from the start and end dates, and loads a thumbnail plus gallery images, each from
 * the disk cache or the network. Start or InitData schedules GetMovieInfo after half a second;
 * that calls APITEST, which sends four resource requests whose results pass through
 * GetResourceImage into SetMovieInfoImage. A favourite toggle is kept locally and sent when the
 * page exits or is destroyed. Opening the scan scene records browse history, downloads the
 * activity's resources and then loads the scene. A static helper stores the activity's quiz
 * questions in the local database.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine.UI;
using LitJson;
using BestHTTP.Extensions;
using Assets.SelfCreated.Scripts.Utility;
using Assets.SelfCreated.Scripts.Framework.Core;

//展示电影简介界面类
public class ActivityItemInfoPanleView : View
{
    /// <summary>
    /// Set in Awake; the static question methods reach the network and database managers through
    /// it.
    /// </summary>
    public static ActivityItemInfoPanleView Instance;
    public static bool isButtom = true;

    public delegate void ReturnPanel();
    public static event ReturnPanel ReturnpanelMoiveEvent;   //从电影简介返回首页

    /// <summary>
    /// Container under the description text that holds both image strips, a vertical one and a
    /// horizontal one.
    /// </summary>
    private Transform ImageParent;
    private RectTransform VerticalPanel;
    private RectTransform HorizontalPanel;
    private Button ShoucangButton;
    private Button OpenBtn_Text;
    private Text JieshaoText;
    private Text MignziText;
    private Text XingText;
    private Text YanyuanText;
    private Text RiqiText;
    private Text LeixingText;
    private Text ChangduText;
    private Image TupianImage;
    private Image ShibietuImage;
    private Image ShouCangSprit;

    /// <summary>
    /// Button icons for the collapsed and expanded description; UnfoldMovieText swaps them.
    /// </summary>
    public Sprite pull_down;
    public Sprite pull_up;
    public Sprite ShouCangOff;
    public Sprite ShouCangOn;
    /// <summary>
    /// Current favourite state, first taken from the server check in APITEST and then flipped by
    /// each tap.
    /// </summary>
    private bool isShouCang;
    /// <summary>
    /// True once the user has tapped the favourite button; only then do the exit handlers send
    /// anything. ClearMovieInfo resets it to false.
    /// </summary>
    private bool isShouCangChanged;

    /// <summary>
    /// Sprites per image type; SetMovieInfoImage only uses their counts, to size the horizontal
    /// strip.
    /// </summary>
    List<Sprite> HorizontalImageList_0 = new List<Sprite>();
    List<Sprite> HorizontalImageList_1 = new List<Sprite>();
    List<Sprite> VerticalImageList = new List<Sprite>();

    List<string> List_Image_Url = new List<string>();

    /// <summary>
    /// Id sent to the detail request; InitData sets it, and GetMovieInfo does nothing while it is
    /// null.
    /// </summary>
    public static string movieId;                                   //展示电影ID

    public static ActivityItemInfoPanleView _instance;           //电影简介窗口单例

    private string userid;

    /// <summary>
    /// Module type sent with browse-history requests; the favourite calls pass the same "4" as a
    /// literal.
    /// </summary>
    string modelType = "4";

    /// <summary>
    /// Activity id from the response ("activityid"), as opposed to movieId; resource, download and
    /// question requests use it.
    /// </summary>
    public static string id;
    private string img;//影片图片路径
    private string name;//影片名称
    private string jieshao;//影片简介
    /// <summary>
    /// Scratch values set by Setpath for the image URL being handled now, and shared across every
    /// image.
    /// </summary>
    private string filename;
    private string path;
    private string locaPath;
    /// <summary>
    /// Running width of the vertical strip; only InitData sets it back to zero.
    /// </summary>
    private int width;
    private string resourceid;
    /// <summary>
    /// The record's own "id" field, sent with browse history; it is separate from the activity id.
    /// </summary>
    private string JdmovieId;
    /// <summary>
    /// Image path exactly as the server sent it, before ServerAPI.Url is prefixed; favourites and
    /// history send this form.
    /// </summary>
    private string HisImg;

    void Awake()
    {
        Instance = this;

        // The listeners are wired once here. The per-activity listeners are added in APITEST and
        // removed in ClearMovieInfo.
        transform.FindChild("Panel/goupiao").GetComponent<Button>().onClick.AddListener(() =>
        {
            Tbonclick();
        });

        #region 扫描游玩界面
        transform.FindChild("Panel/saomiao").GetComponent<Button>().onClick.AddListener(() =>
        {
            LoadSanerScene();
        });
        #endregion

        #region 通过UI界面返回首页
        transform.FindChild("back").GetComponent<Button>().onClick.AddListener(() =>
        {
            // During a resource download the back button also drops the loading flag and empties
            // the pending file queue before leaving; in both cases the tips are hidden and the
            // context is popped.
            if ((BeginDownloadActivityController.GetInstance() != null) && BeginDownloadActivityController.isLading)
            {
                BeginDownloadActivityController.isLading = false;
                ThreadManager.downFileQueue.Clear();
                if (TipsPlanelView.Instance != null)
                    TipsPlanelView.Instance.HideAllTips();
                QuavaVan.ContextManager.Instance.Pop();
            }
            else
            {
                if (TipsPlanelView.Instance != null)
                    TipsPlanelView.Instance.HideAllTips();
                QuavaVan.ContextManager.Instance.Pop();
            }

        });
        #endregion

        // Caches the widgets by fixed hierarchy paths, so renaming a child in the prefab breaks
        // the lookup here.
        OpenBtn_Text = transform.FindChild("Panel/jianjie/OpenBtn").GetComponent<Button>();
        ShoucangButton = transform.FindChild("Panel/shoucang").GetComponent<Button>();
        JieshaoText = transform.FindChild("Panel/JieShao").GetComponent<Text>();
        MignziText = transform.FindChild("Panel/name").GetComponent<Text>();
        XingText = transform.FindChild("Panel/xing").GetComponent<Text>();
        YanyuanText = transform.FindChild("Panel/yanyuan").GetComponent<Text>();
        RiqiText = transform.FindChild("Panel/riqi").GetComponent<Text>();
        LeixingText = transform.FindChild("Panel/leixing").GetComponent<Text>();
        ChangduText = transform.FindChild("Panel/changdu").GetComponent<Text>();
        TupianImage = transform.FindChild("Panel/tupian").GetComponent<Image>();
        ShouCangSprit = transform.FindChild("Panel/shoucang").GetComponent<Image>();
        ImageParent = transform.FindChild("Panel/JieShao/wanFa_1/ScanerBill/SpotBillPanel").transform;

        // The two strips are the "Panel" children; their parents also hold the hidden template
        // items that SetMovieInfoImage clones.
        VerticalPanel = ImageParent.FindChild("VerticalPanel/Panel").GetComponent<RectTransform>();
        HorizontalPanel = ImageParent.FindChild("HorizontalPanel/Panel").GetComponent<RectTransform>();
    }

    void Start()
    {
        // Instance is set in Awake and _instance here; both refer to this component.
        _instance = this;
        ViewBase.TipsDictionary["TipsName"] = "loadPanel";
        TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary);
        // The delay lets InitData set movieId first; whichever scheduled GetMovieInfo runs first
        // cancels the other.
        Invoke("GetMovieInfo", 0.5f);
    }

    //检测用户是否登录
    public bool IsLogin()
    {
        // A user counts as logged in when the stored user string is not empty.
        if (string.IsNullOrEmpty(PlayerPrefs.GetString(PlayerPrefsEnum.User.ToString(), string.Empty)))
        {
            return false;
        }
        return true;
    }
    #region 清除电影信息
    private void ClearMovieInfo()
    {
        // APITEST adds new click listeners on every load, so they must be removed here; otherwise
        // a second load would stack handlers and one tap would toggle twice.
        ShoucangButton.onClick.RemoveAllListeners();
        OpenBtn_Text.onClick.RemoveAllListeners();
        isShouCangChanged = false;
        VerticalImageList.Clear();
        HorizontalImageList_0.Clear();
        HorizontalImageList_1.Clear();
        List_Image_Url.Clear();
        Util.ClearChild(VerticalPanel);
        Util.ClearChild(HorizontalPanel);
        JieshaoText.text = string.Empty;
        MignziText.text = string.Empty;
        XingText.text = string.Empty;
        YanyuanText.text = string.Empty;
        RiqiText.text = string.Empty;
        LeixingText.text = string.Empty;
        ChangduText.text = string.Empty;
        TupianImage.sprite = null;
        // Restores the collapsed description layout (980x200 text inside a 1080x3000 panel) and
        // scrolls the content back to the top, matching the "展开" label that APITEST sets.
        JieshaoText.GetComponent<RectTransform>().sizeDelta = new Vector2(980, 200);
        JieshaoText.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 3000);
        JieshaoText.transform.parent.parent.GetComponent<ScrollRect>().content.localPosition = new Vector3(0f, 0f, 0f);
    }
    #endregion

    #region 获取请求参数
    public void InitData(System.Object obj = null)
    {
        // Clears first, even when obj is null, so old data never shows under a new id.
        ClearMovieInfo();
        if (obj != null)
        {
            // obj must be a string id; any other type throws on the cast.
            string strId = (string)obj;
            movieId = strId;
            Invoke("GetMovieInfo", 0.5f);
            width = 0;
        }
    }
    #endregion

    #region 获取电影详情
    private void GetMovieInfo()
    {
        // The loading tip is shown before the null check, so it appears even when no request is
        // sent.
        ViewBase.TipsDictionary["TipsName"] = "loadPanel";
        TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary);
        if (movieId == null)
            return;
        NetworkManagerInstance.SendGetActivityInfo(movieId, obj =>
        {
            var data = (BestHTTP.HTTPResponse)obj.Body;
            JsonData jsonData = JsonMapper.ToObject(data.DataAsText);
            string code = jsonData["code"].ToString();
            string msg = jsonData["msg"].ToString();
            var movieInfo = jsonData["data"];
            switch (code)
            {
                // Only code "000000" is handled; other codes and the failure callback leave the
                // page empty.
                case "000000":
                    APITEST(movieInfo);
                    break;
                default:
                    break;
            }
        }, obj =>
        {
        });
        // Cancels any other pending scheduled call, so a request scheduled by both Start and
        // InitData goes out only once.
        CancelInvoke("GetMovieInfo");
    }

    /// <summary>
    /// 解析电影信息
    /// </summary>
    /// <param name="movieInfo">电影信息字符串</param>
    public void APITEST(System.Object movieInfo)
    {
        // Only the first element of the data array is used. It is serialized again with CR and LF
        // removed before its fields are read.
        JsonData jsonDataArray = JsonMapper.ToObject(JsonMapper.ToJson(movieInfo));
        JsonData jsonData = JsonMapper.ToObject(JsonMapper.ToJson(jsonDataArray[0]).Replace("\n", string.Empty).Replace("\r", string.Empty));
        
        id = jsonDataArray[0]["activityid"].ToString();
        img = jsonData["activityimg"].ToString().Trim();//影片图片路径
        HisImg = img;
        if (!img.Contains("http://"))
        {
            img = ServerAPI.Url + img;
        }
        jieshao = jsonData["activitycontent"].ToString();//影片简介
        name = jsonData["activityname"].ToString();//影片名称
        
        // The activity name, gift content and gift image URL are handed to ActivityScanView
        // through static fields for use after the scene change.
        ActivityScanView.ActivityName=name;
        string qishiriqi = jsonData["activitystart"].ToString();//起始日期
        string jieshuriqi = jsonData["activityend"].ToString();//结束日期
        string shijian = jsonData["activitystart"].ToString() + "至" + jsonData["activityend"].ToString();//活动时间
        string canyuliang = jsonData["activityclicks"].ToString() ;//浏览量
        ActivityScanView.GiftContent = jsonData["activityawardcontent"].ToString();
        string staues = jsonData["activitystates"].ToString();
        string dizhi = jsonData["activitylocation"].ToString();
        JdmovieId = jsonData["id"].ToString();
        if (!jsonData["activityawardimg"].ToString().Contains("http://"))
        {
            ActivityScanView.GiftImgUrl = ServerAPI.Url + jsonData["activityawardimg"].ToString().Trim();
        }
        else
        {
            ActivityScanView.GiftImgUrl = jsonData["activityawardimg"].ToString().Trim();
        }
        // The folder name is the second '/'-separated part of what Util.GetFileEndPath returns for
        // the image URL. It is stored with the activity name and the current time in sortable "s"
        // format.
        string forlderName = Util.GetFileEndPath(img, "resource");
        forlderName = forlderName.Split('/')[1];
        ForlderDataModel modle = new ForlderDataModel();
        modle.ForlderName = forlderName;
        modle.ResourceName = name;
        modle.UpdateTime = System.DateTime.Now.ToString("s");
        SqlManagerInstance.InsertForlderData(modle);
        RiqiText.text = shijian;
        YanyuanText.text = canyuliang;
        DateTime begin = qishiriqi.ToDateTime();
        DateTime end = jieshuriqi.ToDateTime();
        DateTime now = DateTime.Now;
        // The status is worked out from the dates and overrides the server's "activitystates". A
        // start of yesterday and an end of tomorrow gives "正在进行中". A time exactly at the start or
        // end also falls in the else branch.
        if (now < begin)
        {
            staues = "正在筹划";
        }
        else if (now > end)
        {
            staues = "已结束";
        }
        else
        {
            staues = "正在进行中";
        }
        LeixingText.text = staues;
        ChangduText.text = dizhi;
        MignziText.text = name;
        JieshaoText.text = jieshao;

        // Resets the expand button to its collapsed label and icon. UnfoldMovieText reads this
        // label to decide which way to toggle.
        OpenBtn_Text.transform.GetChild(0).GetComponent<Text>().text = "展开";
        OpenBtn_Text.GetComponent<Image>().sprite = pull_down;
        OpenBtn_Text.onClick.AddListener(() =>
        {
            UnfoldMovieText();
        });

        userid = PlayerPrefs.GetString(PlayerPrefsEnum.User.ToString());
        // Hands the favourite parameters to GetMovieSC, which AddSC and RemoveSC use later in the
        // exit handlers.
        GetMovieSC.SetShouCangInfo(userid, "4", HisImg, movieId, name);
        string url = img;
        //获取当前图片名称
        string fileName = System.IO.Path.GetFileName(img);
        // The thumbnail URL swaps the extension for "-1.jpg": ".../a/b.png" becomes
        // ".../a/b-1.jpg". Only the text before the first dot is kept, so "b.c.png" also becomes
        // "b-1.jpg".
        fileName =fileName.Split('.')[0];
        //拼接成缩略图路径
        url=url.Substring(0,url.LastIndexOf('/'))+"/"+fileName+ "-1.jpg";
        //加载缩略图
        NetworkManagerInstance.SendGetType(url, null, message =>
      {
          var data = (BestHTTP.HTTPResponse)message.Body;
          Texture2D texture = data.DataAsTexture2D;
          TupianImage.sprite = texture.TextureToSprite();
      }, null);

        //检查是否被收藏过     
        NetworkManagerInstance.SendPostSCExist(userid, "4", movieId, message =>
        {
            // "1" sets the state to favourited and shows ShouCangOff; "0" clears it and shows
            // ShouCangOn. Any other value leaves the state unchanged, but it is still stored under
            // ShouCang in PlayerPrefs.
            var data = (BestHTTP.HTTPResponse)message.Body;
            JsonData jsonData1 = JsonMapper.ToObject(data.DataAsText);
            string code = jsonData1["code"].ToString();
            string msg = jsonData1["msg"].ToString();
            string isShou = jsonData1["data"].ToString();
            switch (code)
            {
                case "000000":
                    if ((isShou == "1"))
                    {
                        isShouCang = true;
                        ShouCangSprit.sprite = ShouCangOff;
                    }
                    else if ((isShou == "0"))
                    {
                        isShouCang = false;
                        ShouCangSprit.sprite = ShouCangOn;
                    }
                    PlayerPrefs.SetString(PlayerPrefsEnum.ShouCang.ToString(), isShou);
                    break;
                default:
                    break;
            }

        }, obj =>
        {
        });

        // The toggle only flips local state and the icon. The server is updated only when the view
        // is destroyed or exits, using the final value of isShouCang, and only after a tap here.
        ShoucangButton.onClick.AddListener(() =>
        {
            // Without a stored user id, a tap opens the login panel and the favourite state stays
            // as it is.
            if (!String.IsNullOrEmpty(userid))
            {
                isShouCangChanged = true;
                //切换收藏状态
                Dictionary<string, string> tipsDic = new Dictionary<string, string>();
                tipsDic["TipsName"] = "TipShouCang";
                if (!isShouCang)
                {
                    ShouCangSprit.sprite = ShouCangOff;
                    tipsDic["ContentText"] = "收藏成功";
                    TipsPlanelView.Instance.ShowTips(tipsDic);
                    isShouCang = true;
                }
                else
                {
                    ShouCangSprit.sprite = ShouCangOn;
                    tipsDic["ContentText"] = "已移除收藏";
                    TipsPlanelView.Instance.ShowTips(tipsDic);
                    isShouCang = false;
                }
            }
            else
            {
                QuavaVan.ContextManager.Instance.Push(LoginPanelContext.Instance);
            }
        });

        // Four separate requests, one per image type, each feed GetResourceImage. The "load
        // complete" tip is tied only to the PART_IMAGE reply, so the other types may still be
        // loading when it shows.
        MiniWeChat.UnitySingleton<GetNeteorkResourceInfo>.GetInstance().GetResourceInfo(id, ResourceType.IMAGE, _jsonData =>
        {
            GetResourceImage(_jsonData);
        });
        MiniWeChat.UnitySingleton<GetNeteorkResourceInfo>.GetInstance().GetResourceInfo(id, ResourceType.SHORT_IMAGE, _jsonData =>
        {
            GetResourceImage(_jsonData);
        });
        MiniWeChat.UnitySingleton<GetNeteorkResourceInfo>.GetInstance().GetResourceInfo(id, ResourceType.VERTICAL_IMAGE, _jsonData =>
        {
            GetResourceImage(_jsonData);
        });
        MiniWeChat.UnitySingleton<GetNeteorkResourceInfo>.GetInstance().GetResourceInfo(id, ResourceType.PART_IMAGE, _jsonData =>
        {
            GetResourceImage(_jsonData);
            ViewBase.TipsDictionary["TipsName"] = "loadPanel";
            ViewBase.TipsDictionary["ContentText"] = "加载完成！";
            TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary);
        });
    }
    /// <summary>
    /// The final favourite state is sent when the view is destroyed, whatever the original state
    /// was, if the user tapped the favourite button on this page.
    /// </summary>
    public override void OnDestroy()
    {
        // With no tap on the favourite button nothing is sent. A tap leading to "on" adds the
        // favourite, and a tap leading to "off" removes it.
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
    /// Sends the same favourite update as OnDestroy and then clears the page. Because
    /// ClearMovieInfo resets isShouCangChanged, a later OnDestroy sends nothing again.
    /// </summary>
    public override void OnRightExitComplete()
    {
        base.OnRightExitComplete();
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

    public void GetResourceImage(System.Object imageinfo)
    {
        // Each entry is one image. resourceid and ActivityScanView.ActivityId end up holding the
        // last entry's value.
        JsonData jsonData = JsonMapper.ToObject(JsonMapper.ToJson(imageinfo));
        for (int i = 0; i < jsonData.Count; i++)
        {
            string actresourceid = jsonData[i]["id"].ToString();
            resourceid = jsonData[i]["resourceid"].ToString();
            string type = jsonData[i]["type"].ToString();
            string resourceurl = jsonData[i]["resourceurl"].ToString().Trim();
            if (!resourceurl.Contains("http://"))
            {
                resourceurl = ServerAPI.Url + resourceurl;
            }
            string updateTime = jsonData[i]["updatetime"].ToString();
            string isdelete = jsonData[i]["isdelete"].ToString();
            string resourceName = jsonData[i]["resourcename"].ToString();
            ActivityScanView.ActivityId = resourceid;
            List_Image_Url.Add(resourceurl);
            Setpath(resourceurl);
            // A file already on disk at path+filename is loaded from locaPath by a coroutine.
            // Otherwise the image is downloaded, shown, and saved as PNG so the next visit uses
            // the cache.
            if (File.Exists(path + filename))
            {
                StartCoroutine(GetMovieImage(locaPath, type));
            }
            else
            {
                NetworkManagerInstance.SendGetType(resourceurl, null, message =>
                {
                    var data = (BestHTTP.HTTPResponse)message.Body;
                    Texture2D texture = data.DataAsTexture2D;
                    SetMovieInfoImage(texture, type);

                    // Setpath runs again because the loop may already have overwritten the shared
                    // path fields with a later URL before this reply arrives. Without it the image
                    // could be saved under another entry's name.
                    Setpath(resourceurl);
                    NetworkManagerInstance.SaveMovieImage(path, filename, data.DataAsTexture2D.EncodeToPNG());
                }, obj =>
                {
                    obj.Log();
                });

            }
        }
    }

    /// <summary>
    /// Sets the three shared fields from one URL: the file name, the absolute cache directory under
    /// Util.DataPath, and the URL-style local path that the WWW loader reads.
    /// </summary>
    private void Setpath(string Url)
    {
        filename = Path.GetFileName(Url);
        path = Util.DataPath + Util.GetFileEndPath(Url, "resource");
        locaPath = Util.GetRelativePath() + Util.GetFileEndPath(Url, "resource") + filename;
    }

    #region 从本地图片地址中读取到电影图片
    /// <summary>
    /// Waits for WWW to finish reading the cached file, then places the texture as if it had been
    /// downloaded.
    /// </summary>
    public IEnumerator GetMovieImage(string filePath, string _type)
    {
        WWW www = new WWW(filePath);
        yield return www;
        Texture2D Text2d = www.texture;
        SetMovieInfoImage(Text2d, _type);
    }
    #endregion

    /// <summary>
    /// Type "1" (wide), "2" and "3" (small) items go into the horizontal strip, and type "4" items
    /// go into the vertical strip. Each is cloned from a hidden template beside its strip, then
    /// activated and given the sprite. Other types only trigger the resize.
    /// </summary>
    private void SetMovieInfoImage(Texture2D text2d, string _type)
    {
        Sprite sprite = text2d.TextureToSprite();
        switch (_type)
        {
            case "1":
                HorizontalImageList_1.Add(sprite);
                GameObject ItemBill_l = Instantiate(HorizontalPanel.parent.FindChild("ItemBill_l").gameObject);
                // Setting parent this way keeps the world position, so rotation and scale are
                // reset to fit the strip.
                ItemBill_l.transform.parent = HorizontalPanel;
                ItemBill_l.name = "Item_Billl_1";
                ItemBill_l.transform.localRotation = Quaternion.identity;
                ItemBill_l.transform.localScale = Vector3.one;
                ItemBill_l.gameObject.SetActive(true);
                ItemBill_l.transform.GetComponent<Image>().sprite = sprite;
                break;

            case "2":
                VerticalImageList.Add(sprite);
                GameObject Item_Bilh = Instantiate(HorizontalPanel.parent.FindChild("Item_Bilh").gameObject);
                Item_Bilh.transform.parent = HorizontalPanel;
                Item_Bilh.name = "Item_Bilh_2";
                Item_Bilh.transform.localRotation = Quaternion.identity;
                Item_Bilh.transform.localScale = Vector3.one;
                Item_Bilh.gameObject.SetActive(true);
                Item_Bilh.transform.GetComponent<Image>().sprite = sprite;
                break;

            case "3":
                HorizontalImageList_0.Add(sprite);
                GameObject ItemBill_s = Instantiate(HorizontalPanel.parent.FindChild("ItemBill_s").gameObject);
                ItemBill_s.transform.parent = HorizontalPanel;
                ItemBill_s.name = "Item_Bills_3";
                ItemBill_s.transform.localRotation = Quaternion.identity;
                ItemBill_s.transform.localScale = Vector3.one;
                ItemBill_s.gameObject.SetActive(true);
                ItemBill_s.transform.GetComponent<Image>().sprite = sprite;
                break;

            case "4":
                // Adds the texture width plus a 10-pixel gap: images 300 and 400 wide give 310 +
                // 410 = 720.
                width += text2d.width + 10;
                GameObject ItemBill = Instantiate(VerticalPanel.parent.FindChild("Item_Bill").gameObject);
                ItemBill.transform.parent = VerticalPanel;
                ItemBill.name = "Item_Bill_4";
                ItemBill.transform.localRotation = Quaternion.identity;
                ItemBill.transform.localScale = Vector3.one;
                ItemBill.gameObject.SetActive(true);
                ItemBill.transform.GetComponent<Image>().sprite = sprite;
                break;
            default:
                break;
        }
        VerticalPanel.sizeDelta = new Vector2(width, 332);
        // The horizontal width uses fixed widths per type: 774 per type 1, 500 per type 2, 232 per
        // type 3, with 1020 as the minimum. One type 1 plus one type 3 gives 1006, which becomes
        // 1020; two type 1 give 1548.
        float widthTwo = VerticalImageList.Count * 500 + HorizontalImageList_0.Count * 232 + HorizontalImageList_1.Count * 774;
        if (widthTwo < 1020)
        {
            widthTwo = 1020;
        }
        HorizontalPanel.sizeDelta = new Vector2(widthTwo, 332);

    }
    #endregion

    /// <summary>
    /// Raises the return event once and then drops all subscribers, so each subscription fires at
    /// most once.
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
    /// When logged in, this records browse history, then downloads the activity's resources and
    /// leaves the scene in EndDownLoadCall. The scan scene's return action goes back to MainScene.
    /// When not logged in, it opens the login panel.
    /// </summary>
    public void LoadSanerScene()
    {
        if (IsLogin())
        {
            //设置本地发送浏览记录数据
            SendAddHistory();
            MiniWeChat.UnitySingleton<BeginDownloadActivityController>.GetInstance().DownLoadResource(id, EndDownLoadCall);
            ActivityScanView.ReturnAction = () =>
            {
                Application.LoadLevel("MainScene");
            };

        }
        else
        {
            QuavaVan.ContextManager.Instance.Push(LoginPanelContext.Instance);
        }
    }
    /// <summary>
    /// Runs GetQuestionList on a new thread. That method relies on the static Instance and id, so
    /// APITEST must have run first.
    /// </summary>
    public static void GetQuestionAsync()
    {
        var thread = new Thread(GetQuestionList);
        thread.Start();
    }
    /// <summary>
    /// On code "000000" the question array is parsed and stored; other codes and failures are
    /// ignored.
    /// </summary>
    public static void GetQuestionList()
    {
        Instance.NetworkManagerInstance.SendGetActivityQuestion(id, obj =>
        {
            var data = (BestHTTP.HTTPResponse)obj.Body;
            JsonData jsonData = JsonMapper.ToObject(data.DataAsText);
            string code = jsonData["code"].ToString();
            string msg = jsonData["msg"].ToString();
            var resData = jsonData["data"];
            switch (code)
            {
                case "000000":
                    Instance.AnalyzeQuestionData(resData);
                    break;
                default:
                    break;
            }
        }, null);
    }
    /// <summary>
    /// Each array element becomes one QuestionModel tagged with the current activity id. answer1 to
    /// answer4 map to A to D, and each question is inserted into the local database one at a time.
    /// </summary>
    public void AnalyzeQuestionData(System.Object resData)
    {
        JsonData Jsondata = JsonMapper.ToObject(JsonMapper.ToJson(resData));
        for (int i = 0; i < Jsondata.Count; i++)
        {
            JsonData data = JsonMapper.ToObject(JsonMapper.ToJson(Jsondata[i]));
            QuestionModel question = new QuestionModel();
            question.ActivityId = id;
            question.Type = data["imgid"].ToString();
            question.Id = data["id"].ToString();
            question.Question = data["question"].ToString();
            question.AnswerAmount = data["answercount"].ToString();
            question.A = data["answer1"].ToString();
            question.B = data["answer2"].ToString();
            question.C = data["answer3"].ToString();
            question.D = data["answer4"].ToString();
            question.IsDelete = data["isdelete"].ToString();
            question.Answer = data["correctanswer"].ToString();
            SqlManagerInstance.InsertQuestionData(question);

        }

    }
    //异步回调（必须）
    private void EndDownLoadCall()
    {
        //清空上下文句柄
        QuavaVan.ContextManager.ClearContext();
        // The context stack is cleared before the scene change so no contexts from this scene
        // remain.
        Application.LoadLevel("ActivityScanScene");
    }

    #region 发送添加我的浏览记录
    /// <summary>
    /// 添加浏览记录
    /// </summary>
    private void SendAddHistory()
    {
        // The user id is read again because the page may be used before APITEST has set it.
        // Nothing is sent when no user is stored, and the reply is not acted on.
        userid = PlayerPrefs.GetString(PlayerPrefsEnum.User.ToString());

        if (!string.IsNullOrEmpty(userid))
        {
            NetworkManagerInstance.SendAddHistroyRequest(userid, modelType, HisImg, name, JdmovieId, obj =>
            {
                var data = (BestHTTP.HTTPResponse)obj.Body;
                JsonData jsonData = JsonMapper.ToObject(data.DataAsText);
                string code = jsonData["code"].ToString();
                string msg = jsonData["msg"].ToString();
                switch (code)
                {
                    case "000000":
                        break;
                    default:
                        break;
                }
            }, null);
        }
    }
    #endregion

    /// <summary>
    /// Toggles the description between collapsed and expanded. It only acts on text longer than 100
    /// characters, and it reads the button label to know the current state.
    /// </summary>
    public void UnfoldMovieText()
    {
        // The extra height uses integer division: 260 characters gives 260/26 = 10, then 10*50 -
        // 200 = 300; 130 characters gives 5*50 - 200 = 50. Expanding adds the value to both the
        // text and the panel height, and collapsing subtracts the same value, so the layout
        // returns to where it was.
        float extraHeight = jieshao.Length / 26 * 50 - 200;
        if (jieshao.Length > 100)
        {
            if (OpenBtn_Text.transform.GetChild(0).GetComponent<Text>().text == "收起")
            {

                OpenBtn_Text.GetComponent<Image>().sprite = pull_down;
                OpenBtn_Text.transform.GetChild(0).GetComponent<Text>().text = "展开";
                Vector2 sizeText = JieshaoText.GetComponent<RectTransform>().sizeDelta;
                Vector2 sizePanel = JieshaoText.transform.parent.GetComponent<RectTransform>().sizeDelta;
                JieshaoText.GetComponent<RectTransform>().sizeDelta = new Vector2(980, sizeText.y - extraHeight);
                JieshaoText.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, sizePanel.y - extraHeight);
            }
            else
            {
                OpenBtn_Text.GetComponent<Image>().sprite = pull_up;
                OpenBtn_Text.transform.GetChild(0).GetComponent<Text>().text = "收起";
                Vector2 sizeText = JieshaoText.GetComponent<RectTransform>().sizeDelta;
                Vector2 sizePanel = JieshaoText.transform.parent.GetComponent<RectTransform>().sizeDelta;

                JieshaoText.GetComponent<RectTransform>().sizeDelta = new Vector2(980, sizeText.y + extraHeight);
                JieshaoText.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, sizePanel.y + extraHeight);
            }
        }

    }
}
