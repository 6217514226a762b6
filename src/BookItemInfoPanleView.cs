/*
 * Shows one book's detail page and prepares the downloads its scene needs. InitData or Start
 * schedules GetBookInfo, which fetches the book record. APITEST then fills the text fields, loads
 * the cover and checks the collection state. It also starts requests for images, config and
 * dat/xml files, asset bundles and MP3s. The bundle and MP3 responses add URLs to urlList, which
 * ChangeScen passes to BeginDownload. Download callbacks only set flags, and Update reads them to
 * load "BookScen". A collection toggle changes only local state until exit, when AddCancelCollent
 * sends any difference from the state the server reported.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.SelfCreated.Scripts.Framework.Core;
using QuavaVan;
using UnityEngine.Events;
using System;
using BestHTTP;
using System.IO;
using Assets.SelfCreated.Scripts.Framework.Interfaces;
using Assets.SelfCreated.Scripts.Utility;
using System.Xml;
using LitJson;
using MiniWeChat;
using DG.Tweening;

/// <summary>
/// Static fields (instance, bookId, bookID, histroyPicture and the event) let other code reach the
/// current panel and book without holding a reference.
/// </summary>
public class BookItemInfoPanleView : Assets.SelfCreated.Scripts.Framework.Core.View
{
    /// <summary>
    /// Signature for ReturnMinepanelEvent, which only OnClickEventMineReturnPanel raises.
    /// </summary>
    public delegate void ReturnMinePanel();
    public static event ReturnMinePanel ReturnMinepanelEvent;
    /// <summary>
    /// Numeric id passed to the book info request; InitData sets it from its argument.
    /// </summary>
    public static int bookId = 0;


    //书名
    private Text bookName;
    //作者
    private Text bookWriter;
    //出版社
    private Text bookCompany;
    //浏览次数
    private Text viewCount;
    //书介绍text
    private Text bookJieshao;
    //收藏按钮
    private Button collentBook;
    //open 播放
    private Button playOpen;
    //书本的图片
    private Image bookPicture;
    //图片弹出控制
    private Button OpenButtonText;
    //扫描
    private Button ScanButton;
    /// <summary>
    /// openDow goes with the collapsed "展开" label and openUp with the expanded "收起" label of the
    /// description button.
    /// </summary>
    public Sprite openDow;
    public Sprite openUp;
    /// <summary>
    /// Assigned in Start, so it stays null until this component has started.
    /// </summary>
    public static BookItemInfoPanleView instance;
    /// <summary>
    /// Set when a StreamingAssets.unity3d download is queued and cleared by Update once no download
    /// is running.
    /// </summary>
    private bool isStop = true;
    //收藏的图片按钮
    private GameObject bookCollectButton;
    public Sprite collectON;
    public Sprite collectOff;
    private bool isCollect = false;//对应已经收藏的
    private bool isCollectTrue = false;//对应没收藏的

    /// <summary>
    /// Category value sent with the collection, cancel, exist and history requests;
    /// GetResourceImage and GetXMLData declare their own local type that hides it.
    /// </summary>
    private string type = "3";

    /// <summary>
    /// path and locaPath hold whatever the most recent GetResourceImage iteration or download
    /// callback computed; each new image overwrites them.
    /// </summary>
    private string path;

    private GameObject load;
    /// <summary>
    /// Running sum of the pixel widths of type "4" images, used as VerticalPanel's width; InitData
    /// and Begin reset it to 0.
    /// </summary>
    private int width = 0;

    /// <summary>
    /// Download list for ChangeScen, filled asynchronously by GetModelData (bundle pairs) and
    /// SaveVideoData (MP3s).
    /// </summary>
    private List<string> urlList = new List<string>();

    public bool isJumpView = true;

    /// <summary>
    /// Latest progress text from the download thread; it stays null until the first progress
    /// report, and CheckNetwork relies on that.
    /// </summary>
    private string Context = null;

    /// <summary>
    /// Set by LoadScence when the queued downloads finish; Update clears it and loads the scene.
    /// </summary>
    private bool isOk = false;

    /// <summary>
    /// Set by each progress callback; while it and isLading are true, Update re-sends the loading
    /// message every frame.
    /// </summary>
    private bool Showloding = false;

    /// <summary>
    /// True while BeginDownload's queue is running; ReturnMainPanle and CancelDonwLoad clear it
    /// together with the download queue.
    /// </summary>
    public bool isLading = false;

    /// <summary>
    /// Collection state the server reported when the page loaded ("1" gives true). AddCancelCollent
    /// compares it with isCollect.
    /// </summary>
    private bool isNoChange = false;


    /// <summary>
    /// bookID comes from the record's "id" field and is used for collection and history. scid comes
    /// from "bookid" and keys every resource request.
    /// </summary>
    public static string bookID;
    public string scid;
    private string name = string.Empty;
    private string jieshao = string.Empty;
    /// <summary>
    /// Absolute cover URL; histroyPicture keeps the raw server value.
    /// </summary>
    public string picture = string.Empty;
    private string urlpicture = string.Empty;
    private string userid = string.Empty;
    /// <summary>
    /// Placeholder sprite that Init puts on the cover image until the large cover arrives.
    /// </summary>
    public Sprite spritePic;

    /// <summary>
    /// dateSavePath is the QCAR folder. xmlUrl, dataUrl, xmlName and datName describe the latest
    /// DAT_XML entry. BeginDownload also reads xmlName to find TargetConfig.xml.
    /// </summary>
    private string dateSavePath = string.Empty;
    private string xmlUrl = string.Empty;
    private string dataUrl = string.Empty;
    private string xmlName = string.Empty;
    private string datName = string.Empty;

    /// <summary>
    /// Set by BeginDownload when urlList is empty, so that Update loads the scene on its next
    /// frame.
    /// </summary>
    private bool isLoadCompent = false;

    private string locaPath = string.Empty;

    private RectTransform VerticalPanel;

    private RectTransform HorizontalPanel;

    /// <summary>
    /// File name to md5 attribute, read from TargetConfig.xml by BeginDownload and passed to each
    /// download job it can match.
    /// </summary>
    private Dictionary<string, string> ResourceMD5 = new Dictionary<string, string>();

    /// <summary>
    /// These three lists are only counted, to work out HorizontalPanel's width in SetBookInfoImage;
    /// the sprites themselves sit on the cloned items.
    /// </summary>
    private List<Sprite> HorizontalImageList_0 = new List<Sprite>();
    private List<Sprite> HorizontalImageList_1 = new List<Sprite>();
    private List<Sprite> VerticalImageList = new List<Sprite>();

    /// <summary>
    /// Raw "bookimg" value without the server prefix. The collection and history requests send
    /// this.
    /// </summary>
    public static string histroyPicture = string.Empty;

    List<string> List_Image_Url = new List<string>();
    /// <summary>
    /// Local paths of every image whose type is not "4"; DownLocalPhoto turns them into the list it
    /// hands to SaveJpg.
    /// </summary>
    private List<string> listPath = new List<string>();
    private bool isFirest = true;

    private bool isChangeSence = false;
    /// <summary>
    /// Init dereferences the UI fields, so Begin must have run first. With a null argument the page
    /// is only cleared. Otherwise Convert.ToInt32 turns the argument into bookId, so a non-numeric
    /// value throws.
    /// </summary>
    public void InitData(object obj = null)
    {
        Init();

        if (obj != null)
        {
            int id = Convert.ToInt32(obj);
            bookId = id;
            width = 0;

            // GetBookInfo calls CancelInvoke on itself when it runs. If Start and this line both
            // schedule it, the first call to fire drops the other pending one, and the book is
            // requested only once.
            this.Invoke("GetBookInfo", 0.5f);
        }
    }

    /// <summary>
    /// Both branches pop the current context and hide tips. The loading branch also clears the
    /// shared download queue and isLading, dropping any queued jobs.
    /// </summary>
    public void ReturnMainPanle()
    {
        if (isLading)
        {
            ContextManager.Instance.Pop();
            isLading = false;
            ThreadManager.downFileQueue.Clear();
            if (TipsPlanelView.Instance != null)
            {
                TipsPlanelView.Instance.HideAllTips();
            }
        }
        else
        {
            ContextManager.Instance.Pop();
            if (TipsPlanelView.Instance != null)
            {
                TipsPlanelView.Instance.HideAllTips();
            }
        
        }
    }
    /// <summary>
    /// Caches the UI by fixed hierarchy paths, so renaming any of these objects breaks the lookup
    /// with a null reference.
    /// </summary>
    public override void Begin()
    {
        width = 0;

        VerticalPanel = transform.FindChild("Panel/jieshao/wanfa/SlideView/SpotBillPanel/VerticalPanel/Panel").GetComponent<RectTransform>();
        HorizontalPanel = transform.FindChild("Panel/jieshao/wanfa/SlideView/SpotBillPanel/HorizontalPanel/Panel").GetComponent<RectTransform>();

        bookName = GameObject.Find("Canvas/BookItemInfoPanleView/Panel/bookName").GetComponent<Text>();
        bookWriter = GameObject.Find("Canvas/BookItemInfoPanleView/Panel/zuoche (1)").GetComponent<Text>();
        bookCompany = GameObject.Find("Canvas/BookItemInfoPanleView/Panel/companyName (1)").GetComponent<Text>();
        viewCount = GameObject.Find("Canvas/BookItemInfoPanleView/Panel/viewCount (1)").GetComponent<Text>();
        bookJieshao = GameObject.Find("Canvas/BookItemInfoPanleView/Panel/jieshao").GetComponent<Text>();
        bookPicture = GameObject.Find("Canvas/BookItemInfoPanleView/Panel/xiangingtu").GetComponent<Image>();
        OpenButtonText = GameObject.Find("Canvas/BookItemInfoPanleView/Panel/jianjie/ButtonOpen").GetComponent<Button>();
        ScanButton = GameObject.Find("Canvas/BookItemInfoPanleView/Panel/saomiao").GetComponent<Button>();

        bookCollectButton = UnityEngine.GameObject.Find("Canvas/BookItemInfoPanleView/Panel/ButtonCollent").gameObject;

        // Clearing first keeps repeated Begin calls from stacking toggle handlers on the collect
        // button.
        bookCollectButton.GetComponent<Button>().onClick.RemoveAllListeners();

        // Init removes every listener on this button. The unfold button therefore responds only if
        // Begin has run after the most recent Init.
        OpenButtonText.onClick.AddListener(delegate { UnfoldMovieText(); });

        bookCollectButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            IsChangeImage();
        });
    }
    public override void OnRightEnter()
    {
        base.OnRightEnter();

        // Shows the loading tip while the panel slides in; APITEST's PART_IMAGE callback later
        // replaces it with the completion tip.
        ViewBase.TipsDictionary["TipsName"] = "loadPanel";
        TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary, () => {
        });
    }

    public override void OnRightEnterComplete()
    {
        base.OnRightEnterComplete();
        // Clears URLs left from a previous book before Begin rebinds the UI.
        urlList.Clear();
        isFirest = false;
        Begin();
    }

    void Start()
    {
        instance = this;
        this.Invoke("GetBookInfo", 0.5f);
    }
    /// <summary>
    /// Empties both image strips and their counting lists, blanks the text fields and puts the
    /// placeholder back on the cover. The sprite is set to null first and then to spritePic.
    /// </summary>
    void Init()
    {

        Util.ClearChild(VerticalPanel.transform);

        Util.ClearChild(HorizontalPanel.transform);

        VerticalImageList.Clear();
        OpenButtonText.onClick.RemoveAllListeners();

        HorizontalImageList_0.Clear();
        HorizontalImageList_1.Clear();

        urlList.Clear();

        bookPicture.sprite = null;
        bookName.text = "";
        bookWriter.text = "";
        bookCompany.text = "";
        viewCount.text = "";
        bookJieshao.text = "";
        bookPicture.sprite = spritePic;
    }
    /// <summary>
    /// Restores the layout sizes that UnfoldMovieText and SetBookInfoImage change (969x332 strip,
    /// 1080x3159 content) and scrolls back to the top. It then sends the pending collection change
    /// before clearing the page.
    /// </summary>
    public override void OnRightExitComplete()
    {
        base.OnRightExitComplete();
        VerticalPanel.sizeDelta = new Vector2(969, 332);

        listPath.Clear();

        AddCancelCollent();

        bookJieshao.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 3159);

        bookJieshao.transform.parent.parent.GetComponent<ScrollRect>().content.localPosition = new Vector3(0,0,0);

        Init();
    }

    /// <summary>
    /// 添加取消 收藏记录
    /// </summary>
    void AddCancelCollent() 
    {

        // Adds the book only when it is collected now but was not when loaded. Example: the server
        // said "0" (isNoChange false), the user tapped once, isCollect is true, so an add request
        // goes out.
        if (isCollect == true && isNoChange != true)
        {

            // The response is parsed, but neither outcome changes state or shows anything.
            NetworkManagerInstance.SendAddSCRequest(userid, type, bookID, histroyPicture, name, delegate(IMessage P)
            {

                BestHTTP.HTTPResponse res = (BestHTTP.HTTPResponse)P.Body;
                JsonData jd = JsonMapper.ToObject(res.DataAsText);
                string code = jd["code"].ToString();
                string msg = jd["msg"].ToString();
                switch (code)
                {
                    case ConstDefine.Code000000:
                        {
                        }
                        break;

                    default:
                        break;
                }

            }, null);

        }

        // Cancels only when the server had the book ("1", isNoChange true) and the user has since
        // un-collected it. When both flags agree, no request is sent.
        if (isNoChange == true && isCollect == false)
        {

            NetworkManagerInstance.SendCancelSCRequest(userid, type, bookID, delegate(IMessage obj)
            {
                HTTPResponse res = (HTTPResponse)obj.Body;
                JsonData jd = JsonMapper.ToObject(res.DataAsText);
                string code = jd["code"].ToString();
                string msg = jd["msg"].ToString();
                switch (code)
                {
                    case ConstDefine.Code000000:

                        {
                        }

                        break;

                    default:
                        break;
                }

            }, null);
        }
    }

    /// <summary>
    /// Raises ReturnMinepanelEvent only when something has subscribed; with no subscriber the event
    /// is null and nothing happens.
    /// </summary>
    public static void OnClickEventMineReturnPanel()
    {
        if (ReturnMinepanelEvent != null)
        {


            ReturnMinepanelEvent();
        }
    }


    //预览详细信息

    void GetBookInfo()
    {


        // GetBookInfo shows the loading tip, reads the stored user id (empty when no one is logged
        // in) and requests the book by bookId. Only code Code000000 moves on to APITEST, and the
        // error callback does nothing, so on failure the loading tip is left up.
        ViewBase.TipsDictionary["TipsName"] = "loadPanel";
        TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary, () => {
        });

        userid = PlayerPrefs.GetString(PlayerPrefsEnum.User.ToString(), string.Empty);

        NetworkManagerInstance.SendGetBookInfoRequest(bookId, delegate(IMessage obj)
        {

            HTTPResponse res = (HTTPResponse)obj.Body;

            JsonData jd = JsonMapper.ToObject(res.DataAsText);
            string code = jd["code"].ToString();
            string msg = jd["msg"].ToString();
            object data = jd["data"];
            switch (code)
            {
                case ConstDefine.Code000000:
                    {
                        APITEST(data);



                    }

                    break;

                default:
                    break;
            }

        }, delegate(IMessage obj)
        {



        });

        // This runs right after the request is sent, not when the reply arrives. It removes any
        // other pending scheduled GetBookInfo.
        this.CancelInvoke("GetBookInfo");
    }

    void APITEST(object resData)
    {
        // Serialising and parsing again turns the data object into a JsonData that can be indexed
        // by field name.
        JsonData jsonTmp = JsonMapper.ToObject(JsonMapper.ToJson(resData));

        #region 测试

        bookID = jsonTmp["id"].ToString();
        scid = jsonTmp["bookid"].ToString();
        name = jsonTmp["bookname"].ToString();
        jieshao = jsonTmp["bookintroduce"].ToString();
        string playAbstract1 = jsonTmp["playabstract1"].ToString();
        string playAbstract2 = jsonTmp["playabstract2"].ToString();
        string writtrName = jsonTmp["bookauthor"].ToString();
        string prointName = jsonTmp["bookpublish"].ToString();
        string bName = jsonTmp["bookname"].ToString();
        string clickCount = jsonTmp["bookclicks"].ToString();
        picture = jsonTmp["bookimg"].ToString();

        histroyPicture = picture;

        if (!picture.Contains("http://"))
        {
            picture = ServerAPI.Url + picture.Trim();

        }
        PlayerPrefs.SetString(PlayerPrefsEnum.BookID.ToString(), scid);
        PlayerPrefs.SetString(PlayerPrefsEnum.BookName.ToString(), name);

        ForlderDataModel data = new ForlderDataModel();

        // Builds the folder name from the cover URL. Example: ".../upload/abc_12/cover.jpg" splits
        // on '_' into ".../upload/abc" and "12/cover.jpg", giving "abc_12". If the URL has no '_',
        // or no '/' after it, this throws.
        string[] pictureParts = picture.Split(new char[1] { '_' });

        data.ForlderName = pictureParts[0].Substring(pictureParts[0].LastIndexOf('/') + 1) + "_" + pictureParts[1].Substring(0, pictureParts[1].IndexOf('/'));
        data.ResourceName = bName;
        // The "s" pattern gives a sortable yyyy-MM-ddTHH:mm:ss timestamp.
        data.UpdateTime = DateTime.Now.ToString("s");

        SqlManagerInstance.InsertForlderData(data);

        bookName.text = bName;
        bookJieshao.text = "" + jieshao;
        bookWriter.text = writtrName;
        viewCount.text = clickCount;
        bookCompany.text = prointName;

        // Returns the description to its collapsed size and label. UnfoldMovieText picks its
        // direction from this label text.
        bookJieshao.GetComponent<RectTransform>().sizeDelta = new Vector2(950, 200);

        OpenButtonText.transform.GetChild(0).GetComponent<Text>().text = "展开";
        OpenButtonText.GetComponent<Image>().sprite = openDow;


        // Derives the large cover from the normal one. Example: ".../img/cover.jpg" becomes
        // ".../img/cover-1.jpg". Split('.')[0] keeps the file name only up to its first dot.
        string BIGpicture = "";
        BIGpicture += picture.Substring(0, picture.LastIndexOf('/')) + "/";
        BIGpicture += Path.GetFileName(picture).Split('.')[0] + "-1.jpg";

        NetworkManagerInstance.SendGetType(BIGpicture, null, delegate(IMessage message)
        {
            HTTPResponse response = (HTTPResponse)message.Body;
            bookPicture.sprite = UISprite.TextureToSprite(response.DataAsTexture2D);
        });


        IsJudgeCollect(this.userid, type, bookID);


        // Clears the strips before requesting images so a repeated visit does not add duplicates.
        // The items then appear in the order the callbacks arrive, not the order requested.
        VerticalImageList.Clear();
        HorizontalImageList_0.Clear();
        HorizontalImageList_1.Clear();
        List_Image_Url.Clear();


        Util.ClearChild(VerticalPanel);
        Util.ClearChild(HorizontalPanel);


        UnitySingleton<GetNeteorkResourceInfo>.GetInstance().GetResourceInfo(scid, ResourceType.IMAGE, delegate(object _jsonData)
        {

            GetResourceImage(_jsonData);


        });


        UnitySingleton<GetNeteorkResourceInfo>.GetInstance().GetResourceInfo(scid, ResourceType.SHORT_IMAGE, delegate(object _jsonData)
        {

            GetResourceImage(_jsonData);


        });


        UnitySingleton<GetNeteorkResourceInfo>.GetInstance().GetResourceInfo(scid, ResourceType.VERTICAL_IMAGE, delegate(object _jsonData)
        {

            GetResourceImage(_jsonData);


        });


        // Only this last request's callback shows the completion tip, whether or not the other
        // three have returned.
        UnitySingleton<GetNeteorkResourceInfo>.GetInstance().GetResourceInfo(scid, ResourceType.PART_IMAGE, delegate(object _jsonData)
        {

            GetResourceImage(_jsonData);

            ViewBase.TipsDictionary["TipsName"] = "loadPanel";
            ViewBase.TipsDictionary["ContentText"] = "加载完成";
            TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary);

        });



        // All three calls return at once. GetModelData and SaveVideoData fill urlList only when
        // their replies arrive, so ChangeScen downloads only what has arrived by then.
        GetXMLData();
        GetModelData();
        SaveVideoData();
        #endregion

    }

    /// <summary>
    /// Sends the exist check only when the stored userid field is not empty. A data value of "1"
    /// marks the book as collected and "0" as not; any other value leaves the flags and sprite
    /// unchanged.
    /// </summary>
    void IsJudgeCollect(string useID, string type, string bookID)
    {
        if (!string.IsNullOrEmpty(userid))
        {
            NetworkManagerInstance.SendPostSCExist(userid, type, bookID, delegate (IMessage message)
            {
                HTTPResponse response = (HTTPResponse)message.Body;

                JsonData jd = JsonMapper.ToObject(response.DataAsText);
                string code = jd["code"].ToString();
                string msg = jd["msg"].ToString();
                string data = jd["data"].ToString();

                switch (code)
                {

                    case ConstDefine.Code000000:
                        {
                            if (data == "1")
                            {
                                isNoChange = true;
                                isCollect = true;
                                bookCollectButton.GetComponent<Image>().sprite = collectON;
                            }
                            else if (data == "0")
                            {
                                isNoChange = false;
                                isCollect = false;
                                bookCollectButton.GetComponent<Image>().sprite = collectOff;
                            }


                        }

                        break;

                    default:
                        break;

                }

            },null);
        }
    }
    /// <summary>
    /// For each resource entry, GetResourceImage makes the URL absolute and maps it under
    /// Util.DataPath. It loads the file from disk if present; otherwise it downloads it, shows it
    /// and caches it to disk. The type field picks the strip in SetBookInfoImage.
    /// </summary>
    void GetResourceImage(object _jsonData)
    {

        JsonData jd = JsonMapper.ToObject(JsonMapper.ToJson((_jsonData)));

        for (int i = 0; i < jd.Count; i++)
        {
            string id = jd[i]["id"].ToString();
            string resourceid = jd[i]["resourceid"].ToString();
            string type = jd[i]["type"].ToString();
            string resourceurl = jd[i]["resourceurl"].ToString();

            if (!resourceurl.Contains("http://"))
            {
                resourceurl = ServerAPI.Url + resourceurl.Trim();

            }
            string updatetime = jd[i]["updatetime"].ToString();
            string isdelete = jd[i]["isdelete"].ToString();
            string resourcename = jd[i]["resourcename"].ToString();

            List_Image_Url.Add(resourceurl);
            // A static shared with ButtonControl; after the loop it holds the last entry's
            // resource id.
            ButtonControl.resourceid = resourceid;
            string filename = System.IO.Path.GetFileName(resourceurl);
            //读储存到本地 读取ui image
            path = Util.DataPath + Util.GetFileEndPath(resourceurl, "resource");
            locaPath = Util.DataPath + Util.GetFileEndPath(resourceurl, "resource") + filename;

            Util.Log(type + "  " + locaPath + "  " + path, null);

            if (type != "4")
            {
                // Type "4" images are left out of the list DownLocalPhoto hands to SaveJpg.
                listPath.Add(locaPath);
            }

            if (System.IO.File.Exists(locaPath))
            {
                try
                {
                    // The try covers only starting the coroutine; errors raised later inside
                    // GetBookImage are not caught here.
                    StartCoroutine(GetBookImage("file://" + locaPath, type));
                }
                catch (Exception e)
                {

                    Debug.LogError(e.Data);
                }
            }
            else
            {
                // resourceurl and type are declared inside the loop, so each download callback
                // keeps its own entry's values.
                NetworkManagerInstance.SendGetType(resourceurl, null, delegate(IMessage message)
                {



                    HTTPResponse response = (HTTPResponse)message.Body;


                    Texture2D text2d = response.DataAsTexture2D;
                    SetBookInfoImage(text2d, type);
                    #region save UI bookList
                    string filename1 = Path.GetFileName(resourceurl);

                    path = Util.DataPath + Util.GetFileEndPath(resourceurl, "resource");

                    locaPath = Util.DataPath + Util.GetFileEndPath(resourceurl, "resource") + filename1;

                    // The downloaded texture is re-encoded as PNG and saved under the URL's own
                    // file name, so the next visit finds it through File.Exists.
                    NetworkManagerInstance.SaveBookListImage(path, filename1, response.DataAsTexture2D.EncodeToPNG());


                    #endregion




                }, delegate(IMessage obj)
                {

                    Util.Log(obj, null);



                });
            }

        }
    }

    /// <summary>
    /// Joins each saved image's relative end path and its file name, cut at the first dot, into one
    /// comma-separated string. Example: end paths E1 and E2 with files p1.jpg and p2.png give
    /// "E1p1,E2p2". When listPath is empty nothing is sent.
    /// </summary>
    public void DownLocalPhoto()
    {

        string pathName = string.Empty;
        if (listPath.Count > 0)
        {
            for (int i = 0; i < listPath.Count; i++)
            {
                string filename = Path.GetFileName(listPath[i]);
                pathName = pathName + Util.GetFileEndPath(listPath[i], "resource") + filename.Substring(0, filename.IndexOf('.')) + ",";
            }
            // Removes the trailing comma the loop leaves after the last entry.
            pathName = pathName.Substring(0, pathName.LastIndexOf(","));
            Debug.Log(pathName);
            UnityPlugin.Instance.SaveJpg(pathName);
        }
    }



    public IEnumerator GetBookImage(string filePath, string _type)
    {
        WWW www = new WWW(filePath);
        yield return www;

        Texture2D Text2d = www.texture;

        SetBookInfoImage(Text2d, _type);
    }


    /// <summary>
    /// Types "1", "2" and "3" clone a template into HorizontalPanel, and "4" clones one into
    /// VerticalPanel; any other type is only logged. Both panels are resized on every call,
    /// including that case.
    /// </summary>
    void SetBookInfoImage(Texture2D text2d, string type)
    {

        Sprite sprite = UISprite.TextureToSprite(text2d);
        switch (type)
        {

            case "1":


                HorizontalImageList_1.Add(sprite);

                // The clone copies the template's inactive state, so each copy is re-parented,
                // reset and then switched on.
                GameObject H_Bill = GameObject.Instantiate(HorizontalPanel.transform.parent.FindChild("ItemBill_l").gameObject);
                H_Bill.transform.parent = HorizontalPanel.transform;
                H_Bill.name = "Item_Billl_1";
                H_Bill.transform.localRotation = Quaternion.identity;
                H_Bill.transform.localScale = Vector3.one;
                H_Bill.SetActive(true);
                H_Bill.transform.GetComponent<Image>().sprite = sprite;
                break;
            case "2":
                VerticalImageList.Add(sprite);
                GameObject V_Bill = GameObject.Instantiate(HorizontalPanel.transform.parent.FindChild("Item_Bilh").gameObject);

                V_Bill.transform.parent = HorizontalPanel.transform;
                V_Bill.name = "Item_Bilh_2";
                V_Bill.transform.localRotation = Quaternion.identity;
                V_Bill.transform.localScale = Vector3.one;
                V_Bill.SetActive(true);
                V_Bill.transform.GetComponent<Image>().sprite = sprite;
                break;
            case "3":

                HorizontalImageList_0.Add(sprite);
                GameObject H_sBill = GameObject.Instantiate(HorizontalPanel.transform.parent.FindChild("ItemBill_s").gameObject);
                H_sBill.transform.parent = HorizontalPanel.transform;
                H_sBill.name = "Item_Bills_3";
                H_sBill.transform.localRotation = Quaternion.identity;
                H_sBill.transform.localScale = Vector3.one;
                H_sBill.SetActive(true);
                H_sBill.transform.GetComponent<Image>().sprite = sprite;

                break;
            case "4":

                // VerticalPanel's width becomes the sum of its images' pixel widths. Example:
                // textures 640 and 800 wide give 1440.
                width += text2d.width;

                GameObject V_sBill = GameObject.Instantiate(VerticalPanel.transform.parent.FindChild("Item_Bill").gameObject);

                V_sBill.transform.parent = VerticalPanel.transform;
                V_sBill.name = "Item_Bill_4";
                V_sBill.transform.localRotation = Quaternion.identity;
                V_sBill.transform.localScale = Vector3.one;
                V_sBill.SetActive(true);
                V_sBill.transform.GetComponent<Image>().sprite = sprite;
                break;
            default:

                Debug.Log("没有这个图片 Type" + type);
                break;
        }

        VerticalPanel.sizeDelta = new Vector2(width, 332);
        // Each horizontal item adds a fixed width: 500 per type "2", 232 per type "3" and 774 per
        // type "1". Example: two "2", one "3" and one "1" give 1000+232+774 = 2006.
        HorizontalPanel.sizeDelta = new Vector2(VerticalImageList.Count * 500 + HorizontalImageList_0.Count * 232 + HorizontalImageList_1.Count * 774, 332);
    }

    //更换为收藏图片

    public void IsChangeImage()
    {

        // A local userid that hides the field; it is read fresh so a login since the page opened
        // counts.
        string userid = PlayerPrefs.GetString(PlayerPrefsEnum.User.ToString(), string.Empty);
        if (!string.IsNullOrEmpty(userid))
        {
            Dictionary<string, string> Msg = new Dictionary<string, string>();
            Msg["TipsName"] = "TipShouCang";
            // Only the sprite, flag and tip change here; the server hears of it when
            // AddCancelCollent runs on exit or destroy.
            if (isCollect == false)
            {

                Debug.Log(isCollect + "添加");
                bookCollectButton.GetComponent<Image>().sprite = collectON;

                isCollect = true;
                Msg["ContentText"] = "收藏成功";
                TipsPlanelView.Instance.ShowTips(Msg);


            }
            else
            {
                Debug.Log(isCollect + "移除");
                bookCollectButton.GetComponent<Image>().sprite = collectOff;

                isCollect = false;
                Msg["ContentText"] = "移除收藏";
                TipsPlanelView.Instance.ShowTips(Msg);


            }
        }
        else
        {
            // With no stored user the login panel is pushed and the collection state is left as
            // is.
            QuavaVan.Singleton<QuavaVan.ContextManager>.Instance.Push(LoginPanelContext.Instance);
        }
    }


    public void UnfoldMovieText()
    {

        // Example: a 260-character description gives (260/26)*60-200 = 400, so expanding adds 400
        // to both heights and collapsing removes it again. Integer division drops any remainder
        // before the 26-character step is scaled.
        int unfoldLength = (jieshao.Length / 26) * 60 - 200;
        Debug.Log(unfoldLength + "介绍的长度：" + jieshao.Length);
        // Descriptions of 100 characters or fewer never resize, whatever the button shows.
        if (jieshao.Length > 100)
        {

            // The expanded state is read from the label text, so anything else that writes this
            // label changes the direction of the next click.
            if (OpenButtonText.transform.GetChild(0).GetComponent<Text>().text == "收起")
            {
                OpenButtonText.GetComponent<Image>().sprite = openDow;
                OpenButtonText.transform.GetChild(0).GetComponent<Text>().text = "展开";
                Vector2 bookJS = bookJieshao.GetComponent<RectTransform>().sizeDelta;
                Vector2 bookJiS = bookJieshao.transform.parent.GetComponent<RectTransform>().sizeDelta;

                bookJieshao.GetComponent<RectTransform>().sizeDelta = new Vector2(950, bookJS.y - unfoldLength);
                bookJieshao.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, bookJiS.y - unfoldLength);
            }
            else
            {
                OpenButtonText.GetComponent<Image>().sprite = openUp;
                OpenButtonText.transform.GetChild(0).GetComponent<Text>().text = "收起";

                Vector2 bookJS = bookJieshao.GetComponent<RectTransform>().sizeDelta;
                Vector2 bookJiS = bookJieshao.transform.parent.GetComponent<RectTransform>().sizeDelta;

                bookJieshao.GetComponent<RectTransform>().sizeDelta = new Vector2(950, bookJS.y + unfoldLength);
                bookJieshao.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, bookJiS.y + unfoldLength);
            }
        }

    }

    void ReturnMainSence()
    {
        //BookScen 是直接加载的：回到首页前清掉，首页的 LoadingSenceView 启动时才不会再次进入 BookScen
        LoadingSenceView.iphone = null;
        Application.LoadLevel("MainScene");
    }
    private void OnDestroy()
    {
        AddCancelCollent();
    }

    /// <summary>
    /// 切换场景
    /// </summary>
    public void ChangeScen()
    {


        QuavaVan.ContextManager.ClearContext();



        //计入历史记录
        SendAddHistory();

        // The scene's return button will call ReturnMainSence, which clears the iphone flag set
        // below and reloads MainScene.
        ButtonControl.ReturnView = ReturnMainSence;
        ShowLoadingConstroller.Instance.Execute(new Message("Start", string.Empty), null);
        LoadingSenceView.iphone = "BookScen";
        for (int i = 0; i < urlList.Count; i++)
        {
            Debug.Log(urlList[i]);
        }

        // With nothing to download the scene loads right away. Otherwise CheckNetwork runs in 15
        // seconds and BeginDownload starts the queue.
        if (urlList.Count > 0)
        {

            this.Invoke("CheckNetwork", 15);
            BeginDownload(urlList);

        }
        else
        {

            Application.LoadLevel("BookScen");

        }

    }

    /// <summary>
    /// Turns the flags that download callbacks set into scene loads. Each flag is cleared before
    /// Application.LoadLevel, so a finished download loads "BookScen" only once.
    /// </summary>
    void Update()
    {
        if (isLoadCompent)
        {
            isLoadCompent = false;
            Showloding = false;
            Application.LoadLevel("BookScen");
        }
        if (isLading)
        {

            if (isOk)
            {
                isOk = false;
                Application.LoadLevel("BookScen");
            }
            else
            {
                if (Showloding)
                {
                    // Showloding is not cleared in this branch, so the progress message and its
                    // cancel button are re-sent every frame with the latest Context until
                    // completion or cancel.
                    ShowLoadingConstroller.Instance.Execute(new Message("Start", Context, "取消"), () => { CancelDonwLoad(); });
                }
            }

        }
        else
        {
            if (isStop)
            {
                isStop = false;
            }

        }

    }


    /// <summary>
    /// 取消下载
    /// </summary>
    void CancelDonwLoad()
    {
        isLading = false;
        ThreadManager.downFileQueue.Clear();

        ShowLoadingConstroller.Instance.Execute(new Message("Stop"), null);

    }

    /// <summary>
    /// Records the view in history only for a logged-in user, sending the raw cover path; a reply
    /// with any other code only logs its message.
    /// </summary>
    void SendAddHistory()
    {
        userid = PlayerPrefs.GetString(PlayerPrefsEnum.User.ToString(), string.Empty);
        if (!string.IsNullOrEmpty(userid))
        {
            NetworkManagerInstance.SendAddHistroyRequest(userid, type, histroyPicture, name, bookID, delegate(IMessage obj)
            {
                HTTPResponse res = (HTTPResponse)obj.Body;
                JsonData jd = JsonMapper.ToObject(res.DataAsText);
                string code = jd["code"].ToString();
                string msg = jd["msg"].ToString();
                switch (code)
                {
                    case ConstDefine.Code000000:


                        break;

                    default:

                        Util.LogError(msg, null);
                        break;
                }

            }, null);
        }
    }

    /// <summary>
    /// Completion callback handed to ThreadManagerInstance.AddEvent. It only sets flags, and Update
    /// does the scene load.
    /// </summary>
    void LoadScence(string obj, ThreadEventModel model)
    {
        isChangeSence = true;
        isOk = true;
        Showloding = false;
    }


    /// <summary>
    /// Queues two URLs for each asset bundle: a StreamingAssets.unity3d file in the same folder,
    /// then the bundle. Example: ".../abc/model.unity3d" adds ".../abc/StreamingAssets.unity3d" and
    /// the bundle URL. Bundles that share a folder add the same StreamingAssets URL more than once.
    /// </summary>
    void GetModelData()
    {

        NetworkManagerInstance.SendGetResource(scid, (int)ResourceType.ASSETBUNDLE, delegate(IMessage mesage)
        {
            HTTPResponse response = (HTTPResponse)mesage.Body;

            JsonData jd = JsonMapper.ToObject(response.DataAsText);

            string code = jd["code"].ToString();
            string msg = jd["msg"].ToString();
            object data = jd["data"];



            switch (code)
            {
                case ConstDefine.Code000000:
                    {
                        // An empty data value means the book has no bundles, and nothing is
                        // queued.
                        if (!string.IsNullOrEmpty(data.ToString()))
                        {
                            JsonData jsonTmp = JsonMapper.ToObject(JsonMapper.ToJson(data));
                            for (int i = 0; i < jsonTmp.Count; i++)
                            {
                                string id = jsonTmp[i]["id"].ToString();
                                string resourceid = jsonTmp[i]["resourceid"].ToString();
                                string resourceurl = jsonTmp[i]["resourceurl"].ToString();
                                if (!resourceurl.Contains("http://"))
                                {
                                    resourceurl = ServerAPI.Url + resourceurl.Trim();
                                }
                                string fileName = System.IO.Path.GetFileName(resourceurl);
                                string resourcePath = Util.DataPath + Util.GetFileEndPath(resourceurl, "resource");
                                Debug.Log("path" + resourcePath);

                                string bottomUrl = resourceurl.Substring(0, resourceurl.LastIndexOf("/")) + "/StreamingAssets.unity3d";
                                string budle = Util.DataPath + Util.GetFileEndPath(resourceurl, "resource") + fileName;
                                urlList.Add(bottomUrl);
                                urlList.Add(resourceurl);
                            }
                        }
                        break;
                    }

                default:
                    {
                        Util.Log(msg, null);

                        break;
                    }
            }

        }, delegate(IMessage mesg)
        {

            Util.Log(mesg, null);

        });

    }
    /// <summary>
    /// Config XML files are downloaded only when no local copy exists, so a cached file is never
    /// refreshed here.
    /// </summary>
    void GetXMLData()
    {


        UnitySingleton<GetNeteorkResourceInfo>.GetInstance().GetResourceInfo(scid, ResourceType.ConfigXML, delegate(object resData)
        {
            JsonData data = JsonMapper.ToObject(JsonMapper.ToJson(resData));
            for (int i = 0; i < data.Count; i++)
            {
                JsonData jd = JsonMapper.ToObject(JsonMapper.ToJson(data[i]));


                string id = jd["id"].ToString();
                string resourceid = jd["resourceid"].ToString();
                string type = jd["type"].ToString();
                string resourceurl = jd["resourceurl"].ToString();
                if (!resourceurl.Contains("http://"))
                {
                    resourceurl = ServerAPI.Url + resourceurl.Trim();
                }

                string updatetime = jd["updatetime"].ToString();

                string filename = System.IO.Path.GetFileName(resourceurl);
                string resourcePath = Util.DataPath + Util.GetFileEndPath(resourceurl, "resource");

                string locaPath = Util.DataPath + Util.GetFileEndPath(resourceurl, "resource") + filename;
                if (!System.IO.File.Exists(locaPath))
                {
                    StartCoroutine(LoadConfigXml(resourceurl, locaPath));
                }
            }
        });
        // Set when this method runs, which is before the DAT_XML callback that reads it through
        // GetDataSet.
        dateSavePath = Util.DataPath + "QCAR/";

        UnitySingleton<GetNeteorkResourceInfo>.GetInstance().GetResourceInfo(scid, ResourceType.DAT_XML, delegate(object resData)
        {
            JsonData data = JsonMapper.ToObject(JsonMapper.ToJson(resData));
            for (int i = 0; i < data.Count; i++)
            {
                JsonData jd = JsonMapper.ToObject(JsonMapper.ToJson(data[i]));


                string id = jd["id"].ToString();
                string resourceid = jd["resourceid"].ToString();
                string type = jd["type"].ToString();
                string resourceurl = jd["resourceurl"].ToString();
                if (!resourceurl.Contains("http://"))
                {
                    resourceurl = ServerAPI.Url + resourceurl.Trim();
                }
                string updatetime = jd["updatetime"].ToString();

                // Swaps the last three characters for each extension. Example: ".../t.xml" gives
                // ".../t.xml" and ".../t.dat". This assumes a three-letter extension.
                xmlUrl = resourceurl.Substring(0, resourceurl.Length - 3) + "xml";
                dataUrl = resourceurl.Substring(0, resourceurl.Length - 3) + "dat";

                xmlName = System.IO.Path.GetFileName(xmlUrl);
                datName = System.IO.Path.GetFileName(dataUrl);
                // Called once per entry while the fields still hold that entry's names, because
                // the next iteration overwrites them.
                GetDataSet();
            }

        });


    }

    /// <summary>
    /// Adds every MP3 URL for the book to urlList so that ChangeScen downloads them with the
    /// bundles.
    /// </summary>
    void SaveVideoData()
    {

        NetworkManagerInstance.SendGetResource(scid, (int)ResourceType.MP3, delegate(IMessage mesage)
        {
            HTTPResponse response = (HTTPResponse)mesage.Body;

            JsonData jd = JsonMapper.ToObject(response.DataAsText);

            string code = jd["code"].ToString();
            string msg = jd["msg"].ToString();
            object data = jd["data"];



            switch (code)
            {
                case ConstDefine.Code000000:
                    {
                        if (!string.IsNullOrEmpty(data.ToString()))
                        {
                            JsonData jsonTmp = JsonMapper.ToObject(JsonMapper.ToJson(data));
                            Util.Log(msg + "   " + jsonTmp.Count, null);
                            for (int i = 0; i < jsonTmp.Count; i++)
                            {
                                string id = jsonTmp[i]["id"].ToString();
                                string resourceid = jsonTmp[i]["resourceid"].ToString();
                                string resourceurl = jsonTmp[i]["resourceurl"].ToString();
                                if (!resourceurl.Contains("http://"))
                                {
                                    resourceurl = ServerAPI.Url + resourceurl.Trim();
                                }
                                string fileName = System.IO.Path.GetFileName(resourceurl);
                                string resourcePath = Util.DataPath + Util.GetFileEndPath(resourceurl, "resource");
                                string path = Util.DataPath + Util.GetFileEndPath(resourceurl, "resource") + fileName;

                                string videoPath = Util.GetRelativePath() + Util.GetFileEndPath(resourceurl, "resource") + fileName;

                                urlList.Add(resourceurl);
                            }
                        }
                        break;
                    }

                default:
                    {
                        Util.Log(msg, null);

                        break;
                    }
            }

        }, delegate(IMessage mesg)
        {

            Util.Log(mesg, null);

        });

    }

    /// <summary>
    /// Reads per-file md5 values from the book's TargetConfig.xml, then turns urlList into download
    /// jobs and starts them. If the config file is missing, an empty XmlDocument gives no nodes and
    /// every job gets a null md5.
    /// </summary>
    void BeginDownload(List<string> urlList)
    {

        List<ThreadEventModel> list = new List<ThreadEventModel>();


        XmlNodeList xmlNodeList;

        ResourceMD5.Clear();

        string configPath = Util.DataPath + "resource/" + Path.GetFileNameWithoutExtension(xmlName) + "/TargetConfig.xml";

        XmlDocument xmlDouc = File.Exists(configPath) ? XmlManagerInstance.LoadResoucePathXml(configPath) : new XmlDocument();

        xmlNodeList = xmlDouc.SelectNodes("Root/*");

        XmlNode xmlNode = XmlManagerInstance.LoadResoucePathXmlByName(xmlDouc, "Root/Type");

        // MD5s are read only when Root/Type is "5". The entries are two levels below Root: the
        // text of BackgroundMusic and of each child of Musics or Modles is the key, and its md5
        // attribute the value. Mp4s entries are skipped.
        if (xmlNode != null && xmlNode.InnerText == "5")
        {
            foreach (XmlNode node in xmlNodeList)
            {
                if (node.ChildNodes.Count > 0)
                {


                    foreach (XmlNode item in node.ChildNodes)
                    {
                        switch (item.Name)
                        {


                            case "BackgroundMusic":
                                if (item.InnerXml != string.Empty) {
                                    ResourceMD5[item.InnerXml] = ((XmlElement)item).GetAttribute("md5");
                                }
                                break;
                            case "Musics":
                                if (item.ChildNodes.Count > 0)
                                {
                                    foreach (XmlNode item1 in item.ChildNodes)
                                    {
                                        ResourceMD5[item1.InnerXml] = ((XmlElement)item1).GetAttribute("md5");
                                    }
                                }
                                break;

                            case "Modles":
                                if (item.ChildNodes.Count > 0)
                                {
                                    foreach (XmlNode item1 in item.ChildNodes)
                                    {
                                        ResourceMD5[item1.InnerXml] = ((XmlElement)item1).GetAttribute("md5");
                                    }
                                }
                                break;

                            case "Mp4s":
                                break;

                            default: break;

                        }
                    }
                }
            }
        }



        if (urlList.Count > 0)
        {

            for (int i = 0; i < urlList.Count; i++)
            {

                // Files already on disk are skipped, except StreamingAssets.unity3d, which the
                // next check always queues.
                if (!File.Exists(Util.GetLocalXMLPath(urlList[i])) && Path.GetFileName(urlList[i]) != "StreamingAssets.unity3d")
                {

                    ThreadEventModel updata = new ThreadEventModel(urlList[i], Util.GetLocalXMLPath(urlList[i]), i, ResourceMD5.ContainsKey(Path.GetFileName(urlList[i])) ? ResourceMD5[Path.GetFileName(urlList[i])] : null);
                    list.Add(updata);
                }

                if (Path.GetFileName(urlList[i]) == "StreamingAssets.unity3d")
                {

                    // Always saved to the DataPath root under one name, so each bundle pair's
                    // StreamingAssets file replaces the last one there. The list index serves as
                    // the job number.
                    ThreadEventModel updata = new ThreadEventModel(urlList[i], Util.DataPath + "StreamingAssets.unity3d", i);
                    list.Add(updata);
                    isStop = true;
                }

            }

            // Set whenever urlList has entries, even if every file already exists and no job was
            // queued.
            isLading = true;

        }
        else
        {

            isLoadCompent = true;
        }
        // Called in both branches; the progress callback stores the text and asks Update to show
        // it.
        ThreadManagerInstance.AddEvent(list, LoadScence, delegate(string progress)
        {
            Context = progress;
            Showloding = true;

        });
    }

    /// <summary>
    /// test Net work
    /// </summary>
    void CheckNetwork()
    {
        if (Context == null && !Util.NetAvailable)
        {
            Util.ShowMessage("提示", "网络连接失败，请检查网络连接！", MessageBoxButtons.OK, new Action(() =>
            {

                ShowLoadingConstroller.Instance.Execute(new Message("Stop"), null);

            }));
        }

    }

    /// <summary>
    /// 下载XML文件
    /// </summary>
    /// <param name="url"></param>
    /// <param name="localPath"></param>
    /// <returns></returns>
    IEnumerator LoadConfigXml(string url, string localPath)
    {
        WWW www = new WWW(url);

        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            yield break;
        }
        File.WriteAllBytes(localPath, www.bytes);

    }
    /// <summary>
    /// Creates the QCAR folder if needed and downloads only when the .xml file is missing; an
    /// existing .dat is not checked.
    /// </summary>
    void GetDataSet()
    {
        if (!Directory.Exists(dateSavePath))
        {
            Directory.CreateDirectory(dateSavePath);
        }


        if (File.Exists(dateSavePath + xmlName))
        {
        }
        else
        {
            Debug.Log("Start Down!");
            StartCoroutine(DownLoadDate(dataUrl, xmlUrl));
        }


    }
    /// <summary>
    /// Downloads the .dat and then the .xml. Neither is written unless both succeed, so GetDataSet
    /// keeps retrying until the pair is complete.
    /// </summary>
    IEnumerator DownLoadDate(string dataUrl, string xmlUrl)
    {
        WWW data = new WWW(dataUrl);
        yield return data;
        WWW xml = new WWW(xmlUrl);
        yield return xml;
        if (!string.IsNullOrEmpty(data.error) || !string.IsNullOrEmpty(xml.error))
        {
            yield break;
        }
        File.WriteAllBytes(dateSavePath + Path.GetFileName(dataUrl), data.bytes);
        File.WriteAllBytes(dateSavePath + Path.GetFileName(xmlUrl), xml.bytes);
    }

}
