/*
 * Fills four groups of clickable pictures under this view, first from images cached on disk and
 * then from a server list. Begin starts two coroutines. LoadImage reads ResourceTable rows for
 * each of the four modules and paints every file that exists locally. GetHotList asks the server
 * for modules 1 to 4 and routes each good reply through AnalyzeBannerUri to DownloadHotResource.
 * That method retries a failed fetch, paints the picture, wires its click to a detail panel, and
 * saves the JPG with a ResourceTable row for later LoadImage passes. The transform tree is the
 * shared state: DownloadHotResource puts entry i of group itemIndex at child itemIndex-1,
 * grandchild i+1.
 */
using Assets.SelfCreated.Scripts.Framework.Core;
using Assets.SelfCreated.Scripts.Framework.Interfaces;
using Assets.SelfCreated.Scripts.Utility;
using BestHTTP;
using LitJson;
using QuavaVan;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A ViewBase whose children are four picture groups; in each group the first child is left alone
/// and entry slots start at the second child.
/// </summary>
public class HotItmeController : ViewBase
{
    string url;
    /// <summary>
    /// Both loaders run as coroutines on this MonoBehaviour, so they stop if its GameObject is
    /// deactivated or destroyed.
    /// </summary>
    public override void Begin()
    {
        // The cached pictures are applied as their files are read, a frame or so, long before
        // any server reply can overwrite them.
        StartCoroutine(LoadImage());

        //首次进入系统，去检测更新是否有活动推荐
        //只有四个图片需要后台传入
        StartCoroutine(GetHotList());
    }

    #region 本地加载图片
    /// <summary>
    /// Runs one while pass per module, 1 to 4. Each pass queries the undeleted jpg rows of the 首页
    /// classification for that module and loads each row whose file exists, yielding once per file
    /// so the work spreads across frames.
    /// </summary>
    IEnumerator LoadImage()
    {
        List<ResourceTable> list = null;
        // itemIndex selects the module branch; exactly one of the four if blocks matches on each
        // pass.
        int itemIndex = 1;
        while (itemIndex <= 4)
        {
            if (itemIndex == 1)
            {
                //首次加载本地资源
                list = SqlManagerInstance.GetTableInfos(new ResourceTable 
                { 
                    IsDelete = "0",
                    ResourceClassifyId = Convert.ToInt32(ResourceClassifyEnum.首页).ToString(),
                    ResourceModleId = Convert.ToInt32(ResourceModleEnum.影视推荐).ToString(),
                    ResourceTypeId = Convert.ToInt32(ResourceTypeEnum.jpg).ToString()
                });
                // Row i paints grandchild i+1, so the first row lands in slot 1.
                for (int i = 0; i < list.Count; i++)
                {
                    // A row whose file is missing is skipped, but later rows keep their own i+1
                    // slot rather than shifting up, and the skipped slot keeps its previous
                    // sprite.
                    if (File.Exists(list[i].ResourceLocationUrl))
                    {
                        WWW www = new WWW("file://" + list[i].ResourceLocationUrl);
                        yield return www;
                        // The rect covers the whole texture and the pivot is centred; for example,
                        // a 640x360 file gives Rect(0,0,640,360) with pivot (0.5,0.5).
                        Sprite sp = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f)); //本地获取图片
                        transform.GetChild(itemIndex - 1).GetChild(i + 1).GetComponent<Image>().sprite = sp;
                    }
                }
            }
            if (itemIndex == 2)
            {
                list = SqlManagerInstance.GetTableInfos(new ResourceTable
                {
                    IsDelete = "0",
                    ResourceClassifyId = Convert.ToInt32(ResourceClassifyEnum.首页).ToString(),
                    ResourceModleId = Convert.ToInt32(ResourceModleEnum.图书推荐).ToString(),
                    ResourceTypeId = Convert.ToInt32(ResourceTypeEnum.jpg).ToString()
                });
                for (int i = 0; i < list.Count; i++)
                {
                    if (File.Exists(list[i].ResourceLocationUrl))
                    {
                        WWW www = new WWW("file://" + list[i].ResourceLocationUrl);
                        yield return www;
                        Sprite sp = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f)); //本地获取图片
                                                                                                                                                 //获取子物体上的Image
                        transform.GetChild(itemIndex).GetChild(i + 1).GetComponent<Image>().sprite = sp;
                    }
                }
            }
            if (itemIndex == 3)
            {
                list = SqlManagerInstance.GetTableInfos(new ResourceTable
                {
                    IsDelete = "0",
                    ResourceClassifyId = Convert.ToInt32(ResourceClassifyEnum.首页).ToString(),
                    ResourceModleId = Convert.ToInt32(ResourceModleEnum.展示推荐).ToString(),
                    ResourceTypeId = Convert.ToInt32(ResourceTypeEnum.jpg).ToString()
                });
                for (int i = 0; i < list.Count; i++)
                {
                    if (File.Exists(list[i].ResourceLocationUrl))
                    {
                        WWW www = new WWW("file://" + list[i].ResourceLocationUrl);
                        yield return www;
                        Sprite sp = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f)); //本地获取图片
                        transform.GetChild(itemIndex - 1 - 1).GetChild(i + 1).GetComponent<Image>().sprite = sp;
                    }
                }
            }
            if (itemIndex == 4)
            {
                list = SqlManagerInstance.GetTableInfos(new ResourceTable
                {
                    IsDelete = "0",
                    ResourceClassifyId = Convert.ToInt32(ResourceClassifyEnum.首页).ToString(),
                    ResourceModleId = Convert.ToInt32(ResourceModleEnum.活动推荐).ToString(),
                    ResourceTypeId = Convert.ToInt32(ResourceTypeEnum.jpg).ToString()
                });
                for (int i = 0; i < list.Count; i++)
                {
                    if (File.Exists(list[i].ResourceLocationUrl))
                    {
                        WWW www = new WWW("file://" + list[i].ResourceLocationUrl);
                        yield return www;
                        Sprite sp = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f)); //本地获取图片
                        // itemIndex is 4 here, so these rows fill child 3.
                        transform.GetChild(itemIndex - 1).GetChild(i + 1).GetComponent<Image>().sprite = sp;
                    }
                }
            }
            // Advancing only after all four checks means each pass handles one module and the loop
            // ends after module 4.
            itemIndex++;
        }
        yield return 0;
        StopCoroutine(LoadImage());  //加载完后停止协程
    }
    #endregion

    #region 网络获取列表
    /// <summary>
    /// All four requests go out in the same frame, before the yield break, and their replies may
    /// arrive in any order.
    /// </summary>
    IEnumerator GetHotList()
    {
        int i = 1;
        while (i <= 4)
        {
            GetHotList(i);
            i++;
        }
        yield break;
    }
    //按钮点击事件
    public void GetList()
    {
        // Each tap sends all four list requests again; on success, every picture is downloaded,
        // repainted and saved once more.
        StartCoroutine(GetHotList());
    }
    /// <summary>
    /// The module number is sent as text and is also captured by the reply handler, so each reply
    /// is routed to its own module whatever order the replies come in.
    /// </summary>
    void GetHotList(int moduleType)
    {
        NetworkManagerInstance.SendGetHotPicsRequest(moduleType.ToString(), (obj) =>
        {
            //获取热门推荐（banner图）
            var httpResponse = (HTTPResponse)obj.Body;
            // The body is parsed as JSON and read through its code, msg and data keys.
            JsonData jsonData = JsonMapper.ToObject(httpResponse.DataAsText);
            var code = jsonData["code"].ToString();
            var msg = jsonData["msg"].ToString();
            var data = jsonData["data"];

            // Only 000000 goes on to the pictures. 100223 logs the server's msg, and any other
            // code is dropped without a log.
            switch (code)
            {
                case "000000":
                    AnalyzeBannerUri(data, moduleType);
                    break;
                case "100223":
                    Util.LogError(msg);
                    break;
            }
        }, (obj) =>
        {
            // Runs when the list request fails. The list is not retried, so any sprites LoadImage
            // already set stay in place.
            Util.LogError("获取热门推荐超时或不存在");
        });
    }
    /// <summary>
    /// Maps each module to a slot group and its field names: module 1 to group 1 with movieimg,
    /// module 2 to group 3 with companyimg, module 3 to group 2 with bookimg, and module 4 to group
    /// 4 with activityimg. Entry i goes to slot i+1.
    /// </summary>
    void AnalyzeBannerUri(object data, int moduleType)
    {
        // Serialising data and parsing it back turns the object passed in into an indexable
        // JsonData array.
        JsonData jsonData = JsonMapper.ToObject(JsonMapper.ToJson(data));
        if (moduleType == 1)
        {
            for (int i = 0; i < jsonData.Count; i++)
            {
                JsonData item = JsonMapper.ToObject(JsonMapper.ToJson(jsonData[i]));
                var url = item["movieimg"].ToString();
                // The image field is appended as-is to ServerAPI.Url, so it has to be a path under
                // that address.
                url = ServerAPI.Url + url;   //添加域名
                var id = item["id"].ToString();
                var HotName = item["moviename"].ToString();
                // The 3 is the attempt budget that DownloadHotResource counts down on each
                // failure.
                DownloadHotResource(url, moduleType, i, 3, id, HotName);
            }
        }
        else if (moduleType == 2)
        {
            for (int i = 0; i < jsonData.Count; i++)
            {
                JsonData item = JsonMapper.ToObject(JsonMapper.ToJson(jsonData[i]));
                var url = item["companyimg"].ToString();
                url = ServerAPI.Url + url;   //添加域名
                var id = item["id"].ToString();
                var HotName = item["companyname"].ToString();
                // moduleType + 1 sends module 2 to group 3, whose clicks open the EnterPrise
                // reveals panel and whose saves are tagged 展示推荐.
                DownloadHotResource(url, moduleType + 1, i, 3, id, HotName);
            }
        }
        else if (moduleType == 3)
        {
            for (int i = 0; i < jsonData.Count; i++)
            {
                JsonData item = JsonMapper.ToObject(JsonMapper.ToJson(jsonData[i]));
                var url = item["bookimg"].ToString();
                url = ServerAPI.Url + url;   //添加域名
                var id = item["id"].ToString();
                var HotName = item["bookname"].ToString();
                // moduleType - 1 sends module 3 to group 2, whose clicks open the book panel and
                // whose saves are tagged 图书推荐.
                DownloadHotResource(url, moduleType - 1, i, 3, id, HotName);
            }
            // The loading indicator stops once this reply's downloads have been sent, not when
            // they finish. Modules 1 and 2 never stop it, so whichever of modules 3 and 4 is
            // parsed first ends it.
            ShowLoadingConstroller.Instance.Execute(new Message("Stop"));
        }
        else if (moduleType == 4)
        {
            for (int i = 0; i < jsonData.Count; i++)
            {
                JsonData item = JsonMapper.ToObject(JsonMapper.ToJson(jsonData[i]));
                var url = item["activityimg"].ToString();
                url = ServerAPI.Url + url;   //添加域名
                var id = item["id"].ToString();
                var HotName = item["activityname"].ToString();
                DownloadHotResource(url, moduleType, i, 3, id, HotName);
            }
            ShowLoadingConstroller.Instance.Execute(new Message("Stop"));
        }
    }
    /// <summary>
    /// itemIndex is the 1-based group, index is the 0-based entry, and errorCount is the number of
    /// attempts left. With errorCount 3, the calls with 3, 2 and 1 each send a request, and the
    /// call with 0 only logs, so a picture is fetched at most three times.
    /// </summary>
    void DownloadHotResource(string url, int itemIndex, int index, int errorCount, string id = null,string HotName=null)
    {
        #region 添加资源到文件夹管理中
        // The folder name is the segment after the first '/' in the path that Util.GetFileEndPath
        // returns; for example, "x/y/z.jpg" gives "y". A path with no '/' makes the [1] index
        // throw.
        var folderName= Util.GetFileEndPath(url, "resource");
        folderName = folderName.Split(Convert.ToChar(@"/"))[1]; //截取字符串根据
        ForlderDataModel forlderDataModel = new ForlderDataModel();
        forlderDataModel.ForlderName = folderName;
        forlderDataModel.ResourceName= HotName;
        forlderDataModel.UpdateTime = DateTime.Now.ToString("s");

        // This insert runs on every call, including retries and the final call that gives up,
        // because it comes before the errorCount check.
        SqlManagerInstance.InsertForlderData(forlderDataModel);
        #endregion

        if (errorCount <= 0)
        {
            Util.LogError("图片下载失败：" + url);
            return;
        }
        NetworkManagerInstance.SendGetType(url, null, (res) =>
        {
            var httpResponse = (HTTPResponse)res.Body;
            // If the response yields no texture, the slot is left as it was and no retry is made.
            if (httpResponse.DataAsTexture2D != null)
            {
                Sprite sp = Sprite.Create(httpResponse.DataAsTexture2D, new Rect(0, 0, httpResponse.DataAsTexture2D.width, httpResponse.DataAsTexture2D.height), new Vector2(0.5f, 0.5f)); //本地获取图片
                transform.GetChild(itemIndex - 1).GetChild(index + 1).GetComponent<Image>().sprite = sp;  //获取子物体上的Image
                // Clearing listeners first keeps one click handler per button even when a later
                // GetList tap paints the same slot again.
                transform.GetChild(itemIndex - 1).GetChild(index + 1).GetComponent<Button>().onClick.RemoveAllListeners();
                // The handler captures this call's itemIndex, index and id, so each button opens
                // its own entry.
                transform.GetChild(itemIndex - 1).GetChild(index + 1).GetComponent<Button>().onClick.AddListener(() =>
                {
                    // Sets loadPanel as the tip that ShowTips displays.
                    TipsDictionary["TipsName"] = "loadPanel";
                    // The retry taps this item again, so it reloads the page of its own type.
                    TipsPlanelView.Instance.ShowTips(TipsDictionary, () =>
                    {
                        transform.GetChild(itemIndex - 1).GetChild(index + 1).GetComponent<Button>().onClick.Invoke();

                    }, null, null, null);
                    // itemIndex-1 picks the detail panel: 0 movie, 1 book, 2 EnterPrise reveals, 3
                    // activity. Each branch removes and then re-adds its return handler, so
                    // repeated clicks leave a single subscription. If the view instance already
                    // exists, the id goes straight to InitData; otherwise it is stored on the
                    // view's static field.
                    if (itemIndex - 1 == 0)
                    {
                        ContextManager.Instance.Push(MovieItemInfoPanleContext.Instance);
                        MovieItemInfoPanleView.ReturnpanelMoiveEvent -= MobieItemReturnMainPanle;
                        MovieItemInfoPanleView.ReturnpanelMoiveEvent += MobieItemReturnMainPanle;
                        if (MovieItemInfoPanleView._instance != null)
                        {
                            MovieItemInfoPanleView._instance.InitData(id);
                        }
                        else
                        {
                            MovieItemInfoPanleView.movieId = id;
                        }
                    }
                    if (itemIndex - 1 == 1)
                    {
                        ContextManager.Instance.Push(BookItemInfoPanleContext.Instance);
                        BookItemInfoPanleView.ReturnMinepanelEvent -= BookItemReturnMainPanle;
                        BookItemInfoPanleView.ReturnMinepanelEvent += BookItemReturnMainPanle;
                        if (BookItemInfoPanleView.instance != null)
                        {
                            // The book view takes a number, so the id string is converted with
                            // Util.Int first.
                            BookItemInfoPanleView.instance.InitData(Util.Int(id));
                        }
                        else
                        {
                            BookItemInfoPanleView.bookId = Util.Int(id);
                        }
                    }
                    if (itemIndex - 1 == 2)
                    {
                        ContextManager.Instance.Push(EnterPriseRevealsItemInfoPanleContext.Instance);
                        EnterPriseRevealsItemInfoPanleView.ReturnpanelEvent -= EnterPriseItenReturnMainPanel;
                        EnterPriseRevealsItemInfoPanleView.ReturnpanelEvent += EnterPriseItenReturnMainPanel;
                        if (EnterPriseRevealsItemInfoPanleView._instance != null)
                        {
                            EnterPriseRevealsItemInfoPanleView._instance.InitData(id);
                        }
                        else
                        {
                            EnterPriseRevealsItemInfoPanleView.Id = id;
                        }
                    }
                    if (itemIndex - 1 == 3)
                    {
                        ContextManager.Instance.Push(ActivityItemInfoPanleContext.Instance);
                        ActivityItemInfoPanleView.ReturnpanelEvent -= EnterActivityReturnMainPanel;
                        ActivityItemInfoPanleView.ReturnpanelEvent += EnterActivityReturnMainPanel;
                        if (ActivityItemInfoPanleView._instance != null)
                        {
                            ActivityItemInfoPanleView._instance.InitData(id);
                        }
                        else
                        {
                            ActivityItemInfoPanleView.movieId = id;
                        }
                    }
                });
                #region 保存投影与插画
                // Each saved row is tagged with its group's module: group 0 影视推荐, 1 图书推荐, 2 展示推荐,
                // 3 活动推荐. Every success adds a row with a fresh Guid, so saving the same URL twice
                // gives two rows.
                if (itemIndex - 1 == 0)
                {
                    //热门推荐
                    ResourceTable resourceTable = new ResourceTable
                    {
                        IsDelete = "0",
                        ResourceClassifyId = (Convert.ToInt32(ResourceClassifyEnum.首页)).ToString(),
                        ResourceId = Guid.NewGuid().ToString(),
                        ResourceLocationUrl = Util.GetFileNameByUrl(url),
                        ResourceNetworkUrl = url,
                        ResourceModleId = (Convert.ToInt32(ResourceModleEnum.影视推荐)).ToString(),
                        ResourceTypeId = (Convert.ToInt32(ResourceTypeEnum.jpg)).ToString()
                    };
                    // The file name taken from the URL is both the save name and
                    // ResourceLocationUrl, the path that LoadImage later tests with File.Exists.
                    // The texture is re-encoded as JPG whatever format was downloaded.
                    NetworkManagerInstance.SaveImage(Util.GetFileNameByUrl(url), resourceTable, httpResponse.DataAsTexture2D.EncodeToJPG()); //最后一部分是文件名
                }
                if (itemIndex - 1 == 1)
                {
                    //热门推荐
                    ResourceTable resourceTable = new ResourceTable
                    {
                        IsDelete = "0",
                        ResourceClassifyId = (Convert.ToInt32(ResourceClassifyEnum.首页)).ToString(),
                        ResourceId = Guid.NewGuid().ToString(),
                        ResourceLocationUrl = Util.GetFileNameByUrl(url),
                        ResourceNetworkUrl = url,
                        ResourceModleId = (Convert.ToInt32(ResourceModleEnum.图书推荐)).ToString(),
                        ResourceTypeId = (Convert.ToInt32(ResourceTypeEnum.jpg)).ToString()
                    };
                    NetworkManagerInstance.SaveImage(Util.GetFileNameByUrl(url), resourceTable, httpResponse.DataAsTexture2D.EncodeToJPG()); //最后一部分是文件名
                }
                if (itemIndex - 1 == 2)
                {
                    //热门推荐
                    ResourceTable resourceTable = new ResourceTable
                    {
                        IsDelete = "0",
                        ResourceClassifyId = (Convert.ToInt32(ResourceClassifyEnum.首页)).ToString(),
                        ResourceId = Guid.NewGuid().ToString(),
                        ResourceLocationUrl = Util.GetFileNameByUrl(url),
                        ResourceNetworkUrl = url,
                        ResourceModleId = (Convert.ToInt32(ResourceModleEnum.展示推荐)).ToString(),
                        ResourceTypeId = (Convert.ToInt32(ResourceTypeEnum.jpg)).ToString()
                    };
                    NetworkManagerInstance.SaveImage(Util.GetFileNameByUrl(url), resourceTable, httpResponse.DataAsTexture2D.EncodeToJPG()); //最后一部分是文件名
                }
                if (itemIndex - 1 == 3)
                {
                    //热门推荐
                    ResourceTable resourceTable = new ResourceTable
                    {
                        IsDelete = "0",
                        ResourceClassifyId = (Convert.ToInt32(ResourceClassifyEnum.首页)).ToString(),
                        ResourceId = Guid.NewGuid().ToString(),
                        ResourceLocationUrl = Util.GetFileNameByUrl(url),
                        ResourceNetworkUrl = url,
                        ResourceModleId = (Convert.ToInt32(ResourceModleEnum.活动推荐)).ToString(),
                        ResourceTypeId = (Convert.ToInt32(ResourceTypeEnum.jpg)).ToString()
                    };
                    NetworkManagerInstance.SaveImage(Util.GetFileNameByUrl(url), resourceTable, httpResponse.DataAsTexture2D.EncodeToJPG()); //最后一部分是文件名
                }
                #endregion
            }
        }, (x) =>
        {
            // A failure retries the same slot with one fewer attempt; the prefix decrement passes
            // the reduced count, so 3 becomes 2.
            DownloadHotResource(url, itemIndex, index, --errorCount, id, HotName);
        });
    }
    #endregion

    #region 返回按钮事件
    /// <summary>
    /// Each of the four return handlers pops the detail context pushed by the matching click
    /// branch. Using separate named methods lets each view's -= / += pair above find and replace
    /// its own handler.
    /// </summary>
    void MobieItemReturnMainPanle()
    {
        ContextManager.Instance.Pop();
    }
    void BookItemReturnMainPanle()
    {
        ContextManager.Instance.Pop();
    }
    void EnterPriseItenReturnMainPanel()
    {
        ContextManager.Instance.Pop();
    }
    void EnterActivityReturnMainPanel()
    {
        ContextManager.Instance.Pop();
    }
    #endregion

}
