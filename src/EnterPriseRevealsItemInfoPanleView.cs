/*
 * Shows the detail page for one enterprise item. Start or InitData schedules GetMovieInfo, which
 * requests the item by the static Id and, on the "000000" code, passes its data to APITEST.
 * APITEST fills the labels, loads the cover, reads the favourite state and starts four
 * image-resource requests. Each resource list arrives in GetResourceImage, which loads every image
 * from the local cache or downloads and saves it; SetMovieInfoImage then places it in one of two
 * strips and resizes them. The favourite button changes only local state and the icon, and
 * GetMovieSC syncs it on exit. ClearMovieInfo resets listeners, lists and layout so the view can
 * be reused.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;
using BestHTTP;
using Assets.SelfCreated.Scripts.Utility;
using Assets.SelfCreated.Scripts.Framework.Core;
using QuavaVan;
using MiniWeChat;
using System;
using DG.Tweening;
using Assets.SelfCreated.Scripts.Framework.Interfaces;

public class EnterPriseRevealsItemInfoPanleView : Assets.SelfCreated.Scripts.Framework.Core.View
{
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

    public Sprite pull_down;
    public Sprite pull_up;

    public Sprite ShouCangOff;
    public Sprite ShouCangOn;
    
    public Sprite occupiedImage;

    /// <summary>
    /// Sprites grouped by resource type: "3" goes to _0, "1" to _1 and "2" to VerticalImageList.
    /// SetMovieInfoImage multiplies their counts to size HorizontalPanel, where all three kinds are
    /// placed.
    /// </summary>
    List<Sprite> HorizontalImageList_0 = new List<Sprite>();
    List<Sprite> HorizontalImageList_1 = new List<Sprite>();
    List<Sprite> VerticalImageList = new List<Sprite>();
    /// <summary>
    /// URLs of every resource image whose type is not "4", joined into one string by
    /// SaveLocalPhoto.
    /// </summary>
    List<string> List_Image_Url = new List<string>();

    /// <summary>
    /// isShouCang holds the current favourite state; isShouCangChanged is set by any tap on the
    /// favourite button and tells the exit handlers to sync with the server.
    /// </summary>
    bool isShouCang = false;
    bool isShouCangChanged;
    
    /// <summary>
    /// 用于解决点击UI 地图点击穿透
    /// </summary>
    public static  bool isButtom=true; 
    /// <summary>
    /// Static item id kept across instances; GetMovieInfo does nothing while it is null. _instance
    /// is assigned in Start.
    /// </summary>
    public static string Id;
    public static EnterPriseRevealsItemInfoPanleView _instance;
    #region FinalData

    /// <summary>
    /// Overwritten by each entry in GetResourceImage, so it holds the last entry's resourceid;
    /// LoadSanerScene downloads with this value.
    /// </summary>
    string resourceid;
    string userid;
    /// <summary>
    /// 获取数据相关
    /// </summary>
    string id;
    string img;
    string name;
    string jieshao;
    /// <summary>
    /// Sent with the favourite-check, favourite and history requests.
    /// </summary>
    string modelType = "2";//类型在多个类型中已知 则视频固定为 1
    /// <summary>
    /// filename, path and locaPath are filled by Setpath and shared by every URL, so each use must
    /// follow its own Setpath call.
    /// </summary>
    string filename;
    string path;
    string locaPath;
    /// <summary>
    /// Running width of the type-"4" strip; InitData resets it to 0.
    /// </summary>
    int width;
    #endregion
   



    /// <summary>
    /// Returns to the enterprise list by pushing its context rather than popping this one.
    /// </summary>
    public  void ReturnMainPanle()
    {

        ContextManager.Instance.Push(EnterPriseRevealsPanleContext.Instance);
    }

    /// <summary>
    /// Wires the fixed buttons and caches components. The open and favourite buttons get their
    /// listeners later in APITEST.
    /// </summary>
    void Awake()
    {
        transform.FindChild("Panel/goupiao").GetComponent<Button>().onClick.AddListener(() => {

            Tbonclick();
        });

        transform.FindChild("Panel/saomiao").GetComponent<Button>().onClick.AddListener(() => {

            LoadSanerScene();
        });

        transform.FindChild("back").GetComponent<Button>().onClick.AddListener(() =>
        {
            // Resets the static loading flag only when the download controller instance exists,
            // then hides tips before leaving.
            if (BeginDownloadActivityController.GetInstance()!=null)
            {
                BeginDownloadActivityController.isLading = false;
            }
            if (TipsPlanelView.Instance != null)
            {
                TipsPlanelView.Instance.HideAllTips();
            }
           ContextManager.Instance.Pop();
        });
        // ClearMovieInfo removes the listeners on these two buttons so a reload does not stack
        // handlers from APITEST.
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
        // Same object as ShoucangButton; its Image shows the favourite state.
        ShouCangSprit= transform.FindChild("Panel/shoucang").GetComponent<Image>();

        ImageParent = transform.FindChild("Panel/JieShao/wanFa_1/ScanerBill/SpotBillPanel").transform;

        VerticalPanel = ImageParent.FindChild("VerticalPanel/Panel").GetComponent<RectTransform>();
        HorizontalPanel = ImageParent.FindChild("HorizontalPanel/Panel").GetComponent<RectTransform>();
    }
    /// <summary>
    /// Schedules a load 0.5 s later using whatever the static Id already holds.
    /// </summary>
    void Start()
    {
        _instance = this;
        Invoke("GetMovieInfo", 0.5f);
    }

    /// <summary>
    /// 清空内容
    /// </summary>
    void ClearMovieInfo()
    {
        ShoucangButton.onClick.RemoveAllListeners();
        isShouCangChanged = false;
        OpenBtn_Text.onClick.RemoveAllListeners();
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
        TupianImage.sprite = occupiedImage;
      
        // UnfoldMovieText adds or subtracts its height relative to these sizes (980x200 text,
        // 1080x3000 parent), so the reset keeps later toggles consistent.
        JieshaoText.GetComponent<RectTransform>().sizeDelta = new Vector2(980, 200);
        JieshaoText.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(1080,3000);

        // Scrolls the content back to the top.
        JieshaoText.transform.parent.parent.GetComponent<ScrollRect>().content.localPosition = new Vector3(0, 0, 0);
    }


    /// <summary>
    /// Clears first. A null obj leaves the page empty with nothing scheduled; otherwise it stores
    /// the id and schedules a load. Width is reset before that load runs 0.5 s later.
    /// </summary>
    public void InitData(object obj = null)
    {
        ClearMovieInfo();
        if (obj != null)
        {
            Id = (string)obj;
            Invoke("GetMovieInfo", 0.5f);
            width = 0;
        }
    }



   
    /// <summary>
    /// Shows the loading tip and requests the item. Only the "000000" code passes the data to
    /// APITEST; any other code logs the message.
    /// </summary>
    void GetMovieInfo()
    {
        if (Id == null)
        {
            return;
        }
        Util.Log(">>>>>>>>>"+Id);
       

        // ViewBase.TipsDictionary is a shared static dictionary; the PART_IMAGE callback in
        // APITEST later reuses it for the completion tip.
        ViewBase.TipsDictionary["TipsName"] = "loadPanel";

        TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary, null, null, null, null);

        NetworkManagerInstance.SendGetEnterpriseInfoRequest(Id,
         obj =>
         {

             HTTPResponse response = obj.Body as HTTPResponse;
             Util.Log(response.DataAsText);

             JsonData jo = JsonMapper.ToObject(response.DataAsText);

             string resultCode = jo["code"].ToString();
             string resultMessage = jo["msg"].ToString();

             object resultData = jo["data"];

             switch (resultCode)
             {
                 case "000000":

                     Util.Log(resultMessage);
                     APITEST(resultData);

                     break;
                 default:
                     Util.LogError(resultMessage);
                     break;

             }

         },
             obj =>
             {
                 // The failure callback only logs.
                 Debug.Log("获取详情页失败");
             });

        // Cancels other pending runs of this method. If Start scheduled one at t=0 and InitData
        // another at t=0.1, the first run at 0.5 s cancels the one due at 0.6 s.
        CancelInvoke("GetMovieInfo");
    }

    /// <summary>
    /// Round-trips the data object through JSON to get an indexable JsonData, then copies fields
    /// out by key.
    /// </summary>
    public void APITEST(System.Object movieInfo)
    {
        JsonData itemInfo = JsonMapper.ToObject(JsonMapper.ToJson(movieInfo));

        id = itemInfo["id"].ToString();
        img = itemInfo["companyimg"].ToString().Trim();
        jieshao = itemInfo["companycontent"].ToString();
        name = itemInfo["companyname"].ToString();
        string companyId = itemInfo["companyid"].ToString();
        string companyMail = itemInfo["companymail"].ToString();
        string companyPhone = itemInfo["companyphone"].ToString();
        string companyWebUrl = itemInfo["companyweburi"].ToString();
        string playAbstract1 = itemInfo["playabstract1"].ToString();
        string playAbstract2 = itemInfo["playabstract2"].ToString();
        string companyClicks = itemInfo["companyclicks"].ToString();

        // Stores the name and web URL in statics for the enterprise button manager.
        EnterPriseMainBunttonManager.produckName = name;
        EnterPriseMainBunttonManager.EnterPriseURL = companyWebUrl;

        
        // Labels are reused for other fields: mail goes to RiqiText, phone to YanyuanText, web URL
        // to XingText, and click count to LeixingText.
        RiqiText.text = companyMail;
        YanyuanText.text = companyPhone;
        XingText.text = companyWebUrl;
        LeixingText.text = companyClicks;

        MignziText.text = name;
        JieshaoText.text = jieshao;

       
        string modelPath = Util.GetFileEndPath(img, "resource");
        // Keeps the second '/'-separated segment of the end path; a result of the form a/b/ yields
        // b. That segment is stored with the name and current time through InsertForlderData.
        modelPath = modelPath.Split('/')[1];
        Debug.Log(name + ">>>>>>>>>>>" + modelPath);

        ForlderDataModel forlderData = new ForlderDataModel();
        forlderData.ForlderName = modelPath;
        forlderData.ResourceName = name;
        forlderData.UpdateTime = System.DateTime.Now.ToString("s");
        SqlManagerInstance.InsertForlderData(forlderData);
        // The label text is the fold state: UnfoldMovieText compares it to "收起" to choose a
        // direction, so it must start as "展开".
        OpenBtn_Text.transform.GetChild(0).GetComponent<Text>().text = "展开";
        OpenBtn_Text.GetComponent<Image>().sprite = pull_down;
        OpenBtn_Text.onClick.AddListener(() =>
        {
            UnfoldMovieText();

        });



        // Empty when no user is stored; the favourite button then opens the login page instead.
        userid = PlayerPrefs.GetString(PlayerPrefsEnum.User.ToString());
        GetMovieSC.SetShouCangInfo(userid, modelType, img, id, name);
        string movieImageUrl = img;
        string fileName = Path.GetFileName(img);
        fileName = fileName.Split('.')[0];
        // Cover URL is the image's folder plus name + "-1.jpg". For example, .../x/pic.png gives
        // .../x/pic-1.jpg. Split keeps only the text before the first dot, so "a.b.png" gives "a".
        movieImageUrl = movieImageUrl.Substring(0, movieImageUrl.LastIndexOf('/')) + "/" + fileName + "-1.jpg";
        string coverPath = Util.DataPath + Util.GetFileEndPath(movieImageUrl, "resource") + fileName + "-1.jpg";

        // Existence is checked under DataPath, but the file is loaded by WWW through the
        // relative-path form.
        if (File.Exists(coverPath))
        {
            coverPath = Util.GetRelativePath() + Util.GetFileEndPath(movieImageUrl, "resource") + fileName + "-1.jpg";
             StartCoroutine(LoadSetLocaImage(coverPath, TupianImage));
        }
        else
        {
            // The downloaded cover is shown but not written to disk.
            NetworkManagerInstance.SendGetType(movieImageUrl, null
            , message =>
            {

                HTTPResponse response = message.Body as HTTPResponse;

                Texture2D Text2d = response.DataAsTexture2D;
                TupianImage.sprite = UISprite.TextureToSprite(Text2d);


            },
             null);
        }
             
       
       

        //已经收藏？？

        NetworkManagerInstance.SendPostSCExist(userid, modelType, id,
            mesage =>
            {
                HTTPResponse response = mesage.Body as HTTPResponse;
                JsonData data = JsonMapper.ToObject(response.DataAsText);

                Debug.Log(">>>>>>>>" + response.DataAsText);

                string resultCode = data["code"].ToString();
                string resultMessage = data["msg"].ToString();

                string result = data["data"].ToString();

                switch (resultCode)
                {
                    case "000000":
                        if (result == "1")
                        {
                            isShouCang = true;
                            ShouCangSprit.sprite = ShouCangOff;
                            Debug.Log(resultMessage);
                        }
                        else if (result == "0")
                        {
                            isShouCang = false;
                            ShouCangSprit.sprite = ShouCangOn;
                            Debug.Log(resultMessage);
                        }

                        //保存，方便下个界面获取
                        PlayerPrefs.SetString(PlayerPrefsEnum.ShouCang.ToString(), result);
                        break;

                    default:
                        Util.Log(resultMessage);
                        break;
                }
            }
            , obj =>
            {
                Util.Log(obj);
            });
        //商业公司相关
        ShoucangButton.onClick.AddListener(() =>
        {
            if (!string.IsNullOrEmpty(userid))
            {
                isShouCangChanged = true;

                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic["TipsName"] = "TipShouCang";

                if (!isShouCang)
                {
                    ShouCangSprit.sprite = ShouCangOff;
                    dic["ContentText"] = "收藏成功";
                    TipsPlanelView.Instance.ShowTips(dic, null, null, null, null);
                    isShouCang = true;
                }
                else
                {
                    ShouCangSprit.sprite = ShouCangOn;
                    dic["ContentText"] = "已移除收藏";
                    TipsPlanelView.Instance.ShowTips(dic, null, null, null, null);
                    isShouCang = false;
                }
            }
            else//直接跳到登录界面
            {
                ContextManager.Instance.Push(LoginPanelContext.Instance);
            
            }
        });

        //影片相关图片获取

        MiniWeChat.UnitySingleton<GetNeteorkResourceInfo>.GetInstance().GetResourceInfo(companyId, ResourceType.IMAGE, (object _jsonData) => { GetResourceImage(_jsonData); });
        MiniWeChat.UnitySingleton<GetNeteorkResourceInfo>.GetInstance().GetResourceInfo(companyId, ResourceType.SHORT_IMAGE, (object _jsonData) => { GetResourceImage(_jsonData); });
        MiniWeChat.UnitySingleton<GetNeteorkResourceInfo>.GetInstance().GetResourceInfo(companyId, ResourceType.VERTICAL_IMAGE, (object _jsonData) => { GetResourceImage(_jsonData); });
        MiniWeChat.UnitySingleton<GetNeteorkResourceInfo>.GetInstance().GetResourceInfo(companyId, ResourceType.PART_IMAGE, (object _jsonData) => { GetResourceImage(_jsonData);
        ViewBase.TipsDictionary["TipsName"] = "loadPanel";
        ViewBase.TipsDictionary["ContentText"] = "加载完成";
        TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary, null, null, null, null);
        });
    }
   /// <summary>
   /// Loads a local file through WWW and turns the texture into a sprite on the given image.
   /// </summary>
   public IEnumerator LoadSetLocaImage(string path,Image image ) 
    {
        WWW www = new WWW(path);
        yield return www;
        Texture2D texture2D = www.texture;
        image.sprite = UISprite.TextureToSprite(texture2D);
    }

    /// <summary>
    /// Sends the final favourite state to the server when the view is destroyed, as
    /// OnRightExitComplete does when leaving to the right, if the user tapped the favourite button.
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

    public override void OnRightExitComplete()
    {
        // Syncs the favourite state, then clears so a reused view starts empty.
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

    /// <summary>
    /// Handles one resource list: for each entry it records the URL and ids, then shows the image
    /// from the local cache or downloads it. The loop's local id shadows the item id field.
    /// </summary>
    public void GetResourceImage(System.Object imageinfo)
    {

        JsonData itemInfo = JsonMapper.ToObject(JsonMapper.ToJson(imageinfo));

        Util.Log("Count:" + itemInfo.Count);
        for (int i = 0; i < itemInfo.Count; i++)
        {

            string id = itemInfo[i]["id"].ToString();
            resourceid = itemInfo[i]["resourceid"].ToString();
            string type = itemInfo[i]["type"].ToString();
            // Server-relative URLs are prefixed with ServerAPI.Url.
            string resourceurl = ServerAPI.Url + itemInfo[i]["resourceurl"].ToString().Trim();
            string updatetime = itemInfo[i]["updatetime"].ToString();
            string isdelete = itemInfo[i]["isdelete"].ToString();
            string resourcename = itemInfo[i]["resourcename"].ToString();

            // Set on every entry, so the statics end up holding the last entry's resourceid.
            EnterPriseLoadController.resourceid = resourceid;
            EnterPriseMainBunttonManager.resourceId = resourceid;
           
            if (type != "4")
            {
                List_Image_Url.Add(resourceurl);

            }
            // Computes path, filename and locaPath for this URL before the cache check. The cached
            // branch passes the locaPath computed here.
            Setpath(resourceurl);

            if (File.Exists(path + filename))
            {
                StartCoroutine(GetMovieImage(locaPath, type));
            }
            else
            {
                NetworkManagerInstance.SendGetType(resourceurl, null
             , (IMessage message) =>
             {

                 HTTPResponse response = message.Body as HTTPResponse;

                 Texture2D Text2d = response.DataAsTexture2D;

                 SetMovieInfoImage(Text2d, type);
                 // Later loop iterations call Setpath too, so the shared fields are recomputed
                 // from this callback's own URL before the file is saved.
                 Setpath(resourceurl);
                 Util.Log(resourceurl + "  保存数据库<><><><>  " + locaPath);
                 Util.Log("  URL 保存图片  到本地  " + locaPath);
                 // Saves the texture as PNG bytes under the URL's file name, so the next visit
                 // finds it through File.Exists.
                 NetworkManagerInstance.SaveMovieImage(path, filename, response.DataAsTexture2D.EncodeToPNG());
             }, (IMessage obj) =>
             {
                 Util.Log(obj);
             });
            }



        }
    }

    /// <summary>
    /// filename is the URL's last segment. path is the directory under DataPath used for the
    /// existence check and saving. locaPath is the relative form plus filename, which WWW loads.
    /// </summary>
    void Setpath(string Url)
    {
        filename = Path.GetFileName(Url);
        path = Util.DataPath + Util.GetFileEndPath(Url, "resource");
        locaPath = Util.GetRelativePath() + Util.GetFileEndPath(Url, "resource") + filename;
    }


    /// <summary>
    /// Coroutine that loads a cached image and places it like a downloaded one.
    /// </summary>
    public IEnumerator GetMovieImage(string filePath, string _type)
    {
        WWW www = new WWW(filePath);
        yield return www;
        Texture2D Text2d = www.texture;
        SetMovieInfoImage(Text2d, _type);
    }

    /// <summary>
    /// Clones a hidden template found beside the target panel, parents it there, resets rotation
    /// and scale, activates it and sets the sprite. Types "1" to "3" go into HorizontalPanel, "4"
    /// into VerticalPanel, and anything else is only logged.
    /// </summary>
    private void SetMovieInfoImage(Texture2D text2d, string _type)
    {
        Sprite sprite = UISprite.TextureToSprite(text2d);
        Util.Log("Type>>>>" + _type);
        switch (_type)
        {
            case "1":
                HorizontalImageList_1.Add(sprite);
                GameObject item_l = GameObject.Instantiate(HorizontalPanel.parent.FindChild("ItemBill_l").gameObject);
                item_l.transform.parent = HorizontalPanel;
                item_l.name = "Item_Billl_1";
                item_l.transform.localRotation = Quaternion.identity;
                item_l.transform.localScale = Vector3.one;
                item_l.gameObject.SetActive(true);
                item_l.transform.GetComponent<Image>().sprite = sprite;
                break;
            case "2":
                VerticalImageList.Add(sprite);
                GameObject item_h = GameObject.Instantiate(HorizontalPanel.parent.FindChild("Item_Bilh").gameObject);
                item_h.transform.parent = HorizontalPanel;
                item_h.name = "Item_Bilh_2";
                item_h.transform.localRotation = Quaternion.identity;
                item_h.transform.localScale = Vector3.one;
                item_h.gameObject.SetActive(true);
                item_h.transform.GetComponent<Image>().sprite = sprite;
                break;
            case "3":
                HorizontalImageList_0.Add(sprite);
                GameObject item_s = GameObject.Instantiate(HorizontalPanel.parent.FindChild("ItemBill_s").gameObject);
                item_s.transform.parent = HorizontalPanel;
                item_s.name = "Item_Bills_3";

                item_s.transform.localRotation = Quaternion.identity;
                item_s.transform.localScale = Vector3.one;
                item_s.gameObject.SetActive(true);
                item_s.transform.GetComponent<Image>().sprite = sprite;
                break;

            case "4":
                // Each type-"4" image widens the strip by its texture width plus 10. Two 300-pixel
                // images give 620.
                width += text2d.width + 10;
                GameObject item = GameObject.Instantiate(VerticalPanel.parent.FindChild("Item_Bill").gameObject);
                item.transform.parent = VerticalPanel;
                item.name = "Item_Bill_4";
                item.transform.localRotation = Quaternion.identity;
                item.transform.localScale = Vector3.one;
                item.gameObject.SetActive(true);
                item.transform.GetComponent<Image>().sprite = sprite;
                break;
            default:

                Debug.Log("没有这个图片 Type" + _type);
                break;
        }
        // Both panels are resized on every call, including for unknown types, with height fixed at
        // 332.
        VerticalPanel.sizeDelta = new Vector2(width, 332);

        // Width per image: 500 for type "2", 232 for type "3", 774 for type "1". One type-"2" plus
        // two type-"3" images give 500+464=964, below 1020, so the strip becomes 1020.
        float stripWidth = VerticalImageList.Count * 500 + HorizontalImageList_0.Count * 232 + HorizontalImageList_1.Count * 774;
        if (stripWidth < 800 + 220)
        {
            stripWidth = 800 + 220;
        }
        HorizontalPanel.sizeDelta = new Vector2(stripWidth, 332);
    }

    /// <summary>
    /// 存储图片地址
    /// </summary>
    public void SaveLocalPhoto()
    {

        string url = string.Empty;
        if (List_Image_Url.Count > 0)
        {
            for (int i = 0; i < List_Image_Url.Count; i++)
            {
                string fileName = Path.GetFileName(List_Image_Url[i]);
                url += Util.GetFileEndPath(List_Image_Url[i], "resource") + fileName.Substring(0, fileName.IndexOf('.')) + ",";

            }
            url = url.Substring(0, url.LastIndexOf(","));

            Debug.Log(url);
            UnityPlugin.Instance.SaveJpg(url);
        }
    }


    /// <summary>
    /// 打开Tip 点击下载app扫描获得信息
    /// </summary>
    /// <param name="isOpen"></param>
    public void OpenTip(bool isOpen)
    {
        Dictionary<string, string> parames = new Dictionary<string, string>();
        parames["TipsName"] = "OptionTips";
        parames["ContentText"] = "www.baidu.com";
        parames["Title"] = "下载地址";
        parames["BtnName1"] = "确定";
        TipsPlanelView.Instance.ShowTips(parames, () =>
        {
            Debug.Log("++++++++++1111");
        }, null, null, null);
    }



    /// <summary>
    /// 购票的回调
    /// </summary>
    public void Tbonclick()
    {

        OpenWebController.GetInstance.Tbonclick();
    }


    /// <summary>
    /// Records history, then downloads the last stored resourceid. When that completes, it clears
    /// all contexts and loads the scanner scene. The return action is set at once and later reloads
    /// MainScene asynchronously.
    /// </summary>
    public void LoadSanerScene()
    {

        SendAddHistory();
        BeginDownloadActivityController.GetInstance().DownLoadResource(resourceid, () =>
        {

            ContextManager.ClearContext();
            Application.LoadLevel("EnterPriseScanner");
           

        });
        EnterPriseMainBunttonManager.RetrenAction = ReturnSence;



    }
    void ReturnSence()
    {
        Application.LoadLevelAsync("MainScene");
    }
    /// <summary>
    /// 添加历史记录
    /// </summary>
    void SendAddHistory()
    {
        userid = PlayerPrefs.GetString(PlayerPrefsEnum.User.ToString());

        if (!string.IsNullOrEmpty(userid))
        {
            NetworkManagerInstance.SendAddHistroyRequest(userid, modelType, img, name, id, obj =>
            {

                HTTPResponse response = obj.Body as HTTPResponse;
                Debug.Log(response.DataAsText);

                JsonData jo = JsonMapper.ToObject(response.DataAsText);

                string resultCode = jo["code"].ToString();
                string resultMessage = jo["msg"].ToString();


                switch (resultCode)
                {
                    case "000000":
                        Util.Log("添加历史成功 " + resultMessage);

                        break;
                    default:
                        Util.LogError(resultMessage);
                        break;
                }
                return;
            },null);
        }
    }
    /// <summary>
    /// 展开或关闭电影介绍
    /// </summary>
    public void UnfoldMovieText()
    {
        // Integer division by 26. A 260-character text gives 10*50-200 = 300.
        int height = (jieshao.Length / 26)*50-200;
        Debug.Log(height + "介绍的长度：" + jieshao.Length);
               
        // Texts of 100 characters or fewer never change size or label.
        if (jieshao.Length>100)
        {
            if (OpenBtn_Text.transform.GetChild(0).GetComponent<Text>().text == "收起")
            {
                OpenBtn_Text.GetComponent<Image>().sprite = pull_down;
                OpenBtn_Text.transform.GetChild(0).GetComponent<Text>().text = "展开";

                Vector2 jieshaoText = JieshaoText.GetComponent<RectTransform>().sizeDelta;
                Vector2 jieshaoParent = JieshaoText.transform.parent.GetComponent<RectTransform>().sizeDelta;
                // Collapsing subtracts the same height that expanding added, so an expand/collapse
                // pair returns to the sizes ClearMovieInfo set, as long as jieshao is unchanged.
                JieshaoText.GetComponent<RectTransform>().sizeDelta = new Vector2(980, jieshaoText.y - height);
                JieshaoText.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, jieshaoParent.y - height);

            }
            else
            {
                OpenBtn_Text.GetComponent<Image>().sprite = pull_up;
                OpenBtn_Text.transform.GetChild(0).GetComponent<Text>().text = "收起";

                Vector2 jieshaoText = JieshaoText.GetComponent<RectTransform>().sizeDelta;
                Vector2 jieshaoParent = JieshaoText.transform.parent.GetComponent<RectTransform>().sizeDelta;
                JieshaoText.GetComponent<RectTransform>().sizeDelta = new Vector2(980, jieshaoText.y + height);
                JieshaoText.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, jieshaoParent.y + height);

            }
        }
    }

}
