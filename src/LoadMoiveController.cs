/*
 * Downloads and assembles the AR content for one resource id. It asks the server for the Vuforia
 * dataset, a config XML, videos, asset bundles and MP3s, and caches each file under Util.DataPath.
 * It then builds a video panel under every tracked image target and fills that panel from the
 * config. Load and Load<T> chain these steps through callbacks: dataset name, then config path,
 * then targets and LoadResource, while bundles and audio are fetched alongside. Work is shared
 * through static fields: MainCameraPlan and ImageTargets are only read here, and the lists filled
 * here are read by later steps. Every request passes resourceid, so it must hold an id before Load
 * runs.
 */
using BestHTTP;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using System.Linq;
using System.Collections;
using MiniWeChat;
using Assets.SelfCreated.Scripts.Framework.Core;
using System;
using Assets.SelfCreated.Scripts.Utility;
using System.IO;
using Assets.SelfCreated.Scripts.Framework.Interfaces;
using LitJson;
using Vuforia;
using UnityEngine.Events;
using Object = UnityEngine.Object;

public class LoadMoiveController : UnitySingleton<LoadMoiveController>
{
    /// <summary>
    /// Template cloned once per tracked target in LoadVuforiaGameobject; it must contain a
    /// VideoCamera/VideoPlane child, which is found by that path. This class only reads it, so it
    /// has to be assigned before Load.
    /// </summary>
    public static GameObject MainCameraPlan = null;
    /// <summary>
    /// Parent of every loaded trackable. The load steps use its SDCardDataSetLoader,
    /// EnterPriseChangeComand and AudioSource components, so it must be set before Load.
    /// </summary>
    public static GameObject ImageTargets = null;
    //视频播放插件物体
    public static Transform VideoPlanel = null;
    /// <summary>
    /// Filled by GetMoiveURL in step with resourceMovienameLiaList: index i of both lists describes
    /// the same video. Both are cleared on each reply.
    /// </summary>
    public static List<string> resourceUrlList = new List<string>();
    public static List<string> resourceMovienameLiaList = new List<string>();

    /// <summary>
    /// Pairs from StarPhotohs model entries: StarNameList[i] and StarObjNameList[i] come from the
    /// same XML element. LoadResource resets them.
    /// </summary>
    public static List<string> StarNameList = new List<string>();
    public static List<string> StarObjNameList = new List<string>();
    /// <summary>
    /// Video panels created for the current dataset, in the order the dataset loader returned the
    /// trackables. LoadAssetBundle parents models by index into this list.
    /// </summary>
    public static List<GameObject> ListTbs = new List<GameObject>();
    /// <summary>
    /// Set true by LoadResource when any model entry is named 3D, and reset at the start of each
    /// LoadResource run.
    /// </summary>
    public static bool isModel = false;
    #region 参数
    /// <summary>
    /// Key for every server request. It is kept between calls, so Load with no argument reuses the
    /// last id.
    /// </summary>
    private string resourceid; //资源ID
    /// <summary>
    /// Size preset of the target being processed; LoadResource overwrites it per target before
    /// SetVideoPanelSize reads it.
    /// </summary>
    private string sizeTeb;
    /// <summary>
    /// Like the three fields below it, this is overwritten for each entry of the dataset reply, so
    /// after the loop it holds the last entry's value.
    /// </summary>
    private string xmlUrl; //dat.xml下载连接
    private string dataUrl; //dat文件
    private string xmlName; //xml文件名字
    private string datName; //dat文件名字
    /// <summary>
    /// Reset to Util.DataPath plus QCAR/ on each GetVuforiaDatAndXml call; DownLoadDateXml writes
    /// into it.
    /// </summary>
    private string dateSavePath; //dat文件保存目录

    #endregion

    #region 加载X/Dat/Xml、Udynecs、音频 资源
    /// <summary>
    /// 1.获取数据库中的XML数据集连接。
    /// 2.下载在服务器上的数据集XML文件<callback>Get/SaveDataAndXml</callback>
    /// </summary>
    public void Load(string resId = null)
    {
        // A null id keeps the previous resourceid, so repeat loads of the same resource can omit
        // it.
        if (resId != null)
        {
            resourceid = resId;
        }
        // Bundles download in parallel with the chain below. Called with no arguments, it only
        // fetches and saves files and calls nothing back.
        GetAsserBundle();
        // Each fetcher calls back once per reply entry, so the inner chain can run several times:
        // two dataset entries and two config entries run it four times.
        ListTbs.Clear();
        //加载Dat和Xml
        GetVuforiaDatAndXml(delegate (string Xmlname) {
            //加载配置文件
            GetConfigXml(delegate (string XmlPath) {
                // 先取回视频地址：LoadResource 按配置把每个目标的视频交给它的播放器
                GetMoiveURL(delegate {
                //加载Dat并配置Vuforia组建
                LoadVuforiaGameobject(Xmlname, delegate (List<GameObject> TrackableObj) {
                    // Must be assigned before LoadResource, because LoadAssetBundle callbacks look
                    // up the panel by index in ListTbs, not in the local list.
                    ListTbs = TrackableObj;
                    //加载3DModel
                    LoadResource(TrackableObj, XmlPath);
                    // The loading indicator stops only after targets exist; if a download fails or
                    // no id or loader is present, this line is never reached.
                    ShowLoadingConstroller.Instance.Execute(new Message("Stop"));
                });
                });
                // Audio is requested once per config path, alongside the movie urls rather than
                // after them.
                GetMP3(delegate (string MP3Path) {
                    StartCoroutine(LoadMp3Asset(MP3Path));
                });
            });
        });
    }
    /// <summary>
    /// 1.获取数据库中的XML数据集连接。
    /// 2.下载在服务器上的数据集XML文件<callback>Get/SaveDataAndXml</callback>
    /// </summary>
    public void Load<T>(string resId = null) where T : Component
    {
       
        if (resId != null)
        {
            resourceid = resId;
        }
        // Unlike Load, this stops the indicator at once, before any download starts.
        ShowLoadingConstroller.Instance.Execute(new Message("Stop"));
        GetAsserBundle();
        ListTbs.Clear();
        //加载Dat和Xml
        GetVuforiaDatAndXml(delegate (string Xmlname) {
            //加载配置文件
            GetConfigXml(delegate (string XmlPath) {
                //加载Dat并配置Vuforia组建
                LoadVuforiaGameobject<T>(Xmlname, delegate (List<GameObject> TrackableObj) {
                    // Sets the shared scan mode and the activation hook before targets are used,
                    // so EnterPriseChangeComand can report the scanned target.
                    EnterPriseChangeComand.typEnum = SacnModelEnum.Video;
                    EnterPriseChangeComand.ActivteImgtarget = actionActivte;
                    // Set before LoadResource for the same reason as in Load: model callbacks find
                    // panels through ListTbs.
                    ListTbs = TrackableObj;
                    //加载3DModel
                    LoadResource(TrackableObj, XmlPath);
                });
                // Here the movie urls are fetched beside the target load rather than before it.
                // When they arrive, the EnterPriseChangeComand on ImageTargets receives the player
                // from BookPlayVideo.GetMediaPlayerCtrl.
                GetMoiveURL(delegate {
                    ImageTargets.GetComponent<EnterPriseChangeComand>().ChangeVideoAllInfo(BookPlayVideo.GetMediaPlayerCtrl());
                });
                GetMP3(delegate (string MP3Path) {
                    StartCoroutine(LoadMp3Asset(MP3Path));
                });
            });
        });
    }

    void actionActivte()
    {
        // Stores whichever target EnterPriseChangeComand last scanned as the current video panel.
        VideoPlanel = EnterPriseChangeComand.CurrentScanTransform;
    }

    /// <summary>
    /// Tells whether filePath, once resolved, lies under Util.DataPath, or under the working
    /// directory if that is empty. A separator is appended to the base so that a sibling sharing
    /// its prefix fails: with base /app/data/, /app/data2/x is rejected. /app/data/../x resolves to
    /// /app/x and is rejected too. The comparison is ordinal and case-sensitive.
    /// </summary>
    private static bool IsInsideDataPath(string filePath)
    {
        string basePath = Path.GetFullPath(string.IsNullOrEmpty(Util.DataPath) ? "." : Util.DataPath);
        if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) && !basePath.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
        {
            basePath += Path.DirectorySeparatorChar;
        }
        string fullPath = Path.GetFullPath(filePath);
        return fullPath.StartsWith(basePath, StringComparison.Ordinal);
    }
    #endregion

    /// <summary>
    /// 通过一个ResourceID的到一个资源配置Xml
    /// </summary>
    /// <param name="callBackAction">回调（字符串为下载路径+名字）</param>
    public void GetConfigXml(Action<string> callBackAction = null)
    {
        // The reply is round-tripped through JSON so it can be read as a list of entries with a
        // resourceurl field. Each entry triggers its own callback.
        GetNeteorkResourceInfo.GetInstance().GetResourceInfo(resourceid, ResourceType.ConfigXML, delegate (object resdata)
        {
            JsonData listall = JsonMapper.ToObject(JsonMapper.ToJson(resdata));
            for (int i = 0; i < listall.Count; i++)
            {
                string xmlUrl = listall[i]["resourceurl"].ToString();
                if (!xmlUrl.Contains("http://"))
                {
                    xmlUrl = ServerAPI.Url + xmlUrl.Trim();
                }
                string xmlName = Path.GetFileName(xmlUrl);
                // The local folder is Util.DataPath plus what Util.GetFileEndPath takes from the
                // url; the file name is the url's last segment.
                string xmlPath = Util.DataPath + Util.GetFileEndPath(xmlUrl, "resource");
                // Entries whose resolved target leaves the data folder are logged and skipped, and
                // no callback runs for them.
                if (!IsInsideDataPath(xmlPath + xmlName))
                {
                    Util.LogError("resource path outside data folder: " + xmlUrl);
                    continue;
                }

                //如果存在直接返回
                if (File.Exists(xmlPath + xmlName))
                {
                    // A cached file is reused as is; it is never compared with the server copy.
                    callBackAction(xmlPath + xmlName);
                }
                else
                {
                    StartCoroutine(DownLoadXml(xmlUrl, xmlPath, xmlName, callBackAction));
                }
            }
        });
    }
    /// <summary>
    /// 下载XML
    /// </summary>
    /// <param name="xmlUrl"></param>
    /// <param name="path"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    IEnumerator DownLoadXml(string xmlUrl, string path, string name, Action<string> Callback)
    {
        // On any download error the coroutine ends silently and Callback never fires, so the chain
        // after the config XML stops for that entry.
        WWW xml = new WWW(xmlUrl);
        yield return xml;
        if (!string.IsNullOrEmpty(xml.error))
        {
            yield break;
        }
        // Overwrites any file at that path. The folder must already exist, since
        // File.WriteAllBytes does not create it.
        File.WriteAllBytes(path + name, xml.bytes);
        Callback(path + name);
    }



    //Dat/Xml 资源处理
    #region 接口
    /// <summary>
    /// 1.获取数据库中对resourceID 的 *.dat 和 *.xml 下载路径。
    /// 2.下载在服务器上的数据集 *.Dat和*.Xml文件<callback>Get/SaveDataAndXml</callback>
    /// </summary>
    void GetVuforiaDatAndXml(Action<string> CallBackAction = null)
    {
        // Dataset files are stored flat in a QCAR folder under the data path and do not mirror the
        // url's folders.
        dateSavePath = Util.DataPath + "QCAR/";
        GetNeteorkResourceInfo.GetInstance().GetResourceInfo(resourceid, ResourceType.DAT_XML, delegate (object resData)
         {
             JsonData listall = JsonMapper.ToObject(JsonMapper.ToJson(resData));
             for (int i = 0; i < listall.Count; i++)
             {
                 JsonData entry = JsonMapper.ToObject(JsonMapper.ToJson(listall[i]));
                 string id = entry["id"].ToString();
                 string resourceid = entry["resourceid"].ToString();
                 string type = entry["type"].ToString();
                 string resourceurl = entry["resourceurl"].ToString();
                 string updatetime = entry["updatetime"].ToString();
                 if (!resourceurl.Contains("http://"))
                 {
                     resourceurl = ServerAPI.Url + resourceurl.Trim();
                 }
                 // The last three characters are swapped for xml and dat, so a url ending in
                 // either extension yields both file urls: .../book.dat gives .../book.xml and
                 // .../book.dat.
                 xmlUrl = resourceurl.Substring(0, resourceurl.Length - 3) + "xml";
                 dataUrl = resourceurl.Substring(0, resourceurl.Length - 3) + "dat";
                 xmlName = Path.GetFileName(xmlUrl);
                 datName = Path.GetFileName(dataUrl);

                 Debug.Log(xmlUrl + " /n " + dataUrl);
                 // Created on demand so the writes in DownLoadDateXml have a folder.
                 if (!Directory.Exists(dateSavePath))
                 {
                     Directory.CreateDirectory(dateSavePath);
                 }
                 // Only the xml's presence is checked, so a cached xml counts as the whole
                 // dataset. The callback gets the bare file name, which is later passed to
                 // SDCardDataSetLoader.LoadDataSet.
                 if ((File.Exists(dateSavePath + xmlName)))//如果资源已经存在
                 {
                     Debug.Log("Load !" + (!File.Exists(dateSavePath + xmlName)));
                     CallBackAction(xmlName);
                 }
                 else//如果资源不存在，被服务器更新
                 {
                     Debug.Log("Start Down!");
                     StartCoroutine(DownLoadDateXml(dataUrl, xmlUrl, CallBackAction));//下载覆盖存储
                 }
             }
         });
    }
    /// <summary>
    /// 下载标记集合“Date.xml/Date.dat”文件
    /// </summary>
    IEnumerator DownLoadDateXml(string dataUrl, string xmlUrl, Action<string> CallBackAction)
    {
        // The dat and xml are fetched one after the other and written only after both finish; a
        // failed download writes nothing, so the next load fetches the pair again.
        WWW data = new WWW(dataUrl);
        yield return data;
        WWW xml = new WWW(xmlUrl);
        yield return xml;
        if (!string.IsNullOrEmpty(data.error) || !string.IsNullOrEmpty(xml.error))
        {
            yield break;
        }
        // The names come from this coroutine's own urls, not from the fields, which a later entry
        // in the loop may have changed by then.
        File.WriteAllBytes(dateSavePath + Path.GetFileName(dataUrl), data.bytes);
        File.WriteAllBytes(dateSavePath + Path.GetFileName(xmlUrl), xml.bytes);
        // Passes the bare xml name, matching what the cached branch in GetVuforiaDatAndXml passes.
        CallBackAction(Path.GetFileName(xmlUrl));
    }
    #endregion

    /// <summary>
    /// 通过ResourceId 获取对应的视频播放链接
    /// </summary>
    public void GetMoiveURL(Action action = null)
    {
        // Without an id nothing is requested and action never runs, so Load's chain stops before
        // the targets are built.
        if (resourceid == null)
        {
            Util.LogError("resourceid==null" + resourceid);
            return;
        }
        GetNeteorkResourceInfo.GetInstance().GetResourceInfo(resourceid, ResourceType.VIDEO, delegate (object resData)
         {
             // Both lists are cleared on each reply, so they hold only this resource's videos, and
             // are refilled in the same order.
             resourceUrlList.Clear();
             resourceMovienameLiaList.Clear();
             JsonData listall = JsonMapper.ToObject(JsonMapper.ToJson(resData));
             for (int i = 0; i < listall.Count; i++)
             {
                 string id = listall[i]["id"].ToString();
                 string resourceid = listall[i]["resourceid"].ToString();
                 // Each url is built as ServerAPI.Url plus the trimmed resourceurl; resourcename
                 // is stored beside it at the same index.
                 string resourceurl = ServerAPI.Url + listall[i]["resourceurl"].ToString().Trim();
                 string resourcename = listall[i]["resourcename"].ToString();
                 resourceUrlList.Add(resourceurl);
                 resourceMovienameLiaList.Add(resourcename);
             }

             // Runs once after the loop, even for an empty reply.
             action();
         });
    }

    /// <summary>
    /// Fetches every asset bundle listed for resourceid into the data folder, plus the
    /// StreamingAssets.unity3d file that LoadAssetBundle initializes from. LoadCallBack runs only
    /// when both file and name are given, once per listed bundle.
    /// </summary>
    public void GetAsserBundle(string file = null, string name = null, Action<string, string> LoadCallBack = null)
    {
        GetNeteorkResourceInfo.GetInstance().GetResourceInfo(resourceid, ResourceType.ASSETBUNDLE, delegate (object resBudl)
         {
             // This reply is cast straight to a list of url strings, unlike the JSON entries the
             // other fetchers read.
             List<string> resourceUrls = (List<string>)resBudl;
             for (int i = 0; i < resourceUrls.Count; i++)
             {
                 string resourceUrl = resourceUrls[i];
                 resourceUrl = ServerAPI.Url + resourceUrl.Trim();
                 string Name = Path.GetFileName(resourceUrl);
                 string path = Util.DataPath + Util.GetFileEndPath(resourceUrl, "resource");
                 // The url is cut before its last segment and StreamingAssets.unity3d is appended:
                 // .../ab/model.unity3d gives .../ab/StreamingAssets.unity3d.
                 int startIndex = resourceUrl.Split('/').Length;
                 string url = resourceUrl.Substring(0, resourceUrl.IndexOf(resourceUrl.Split('/')[startIndex - 1])) + "StreamingAssets.unity3d";
                 // Requested for every url, before the path check, and saved each time to the root
                 // of Util.DataPath, so the last reply to arrive is what stays on disk.
                 NetworkManagerInstance.SendGetType(url, null, delegate (IMessage mesg) 
                 {
                     HTTPResponse response = (HTTPResponse)mesg.Body;
                     byte[] data = response.Data;
                     NetworkManagerInstance.SaveResource(Util.DataPath, "StreamingAssets.unity3d", data);
                 },
                 delegate (IMessage err) 
                 {
                     Util.LogError(resourceUrl + "获取asaetBundle失败 ：" + err);
                 });
                 if (!IsInsideDataPath(path + Name))
                 {
                     Util.LogError("resource path outside data folder: " + resourceUrl);
                     continue;
                 }
                 // A cached bundle is not downloaded again.
                 if (File.Exists(path + Name))
                 {
                     if (file != null && name != null)
                     {
                         LoadCallBack(file, name);
                     }
                 }
                 else
                 {
                     NetworkManagerInstance.SendGetType(resourceUrl, null, delegate (IMessage mesg)
                     {
                         HTTPResponse response = (HTTPResponse)mesg.Body;
                         byte[] data = response.Data;
                         NetworkManagerInstance.SaveResource(path, Name, data);
                         if (file != null && name != null)
                         {
                             LoadCallBack(file, name);
                         }
                     },
                     delegate (IMessage err) {
                         Util.LogError(resourceUrl + "获取asaetBundle失败 ：" + err);
                     });
                 }
             }
         });
    }

    /// <summary>
    /// 获取音频资源
    /// </summary>
    public void GetMP3(Action<string> CallBack = null)
    {
        GetNeteorkResourceInfo.GetInstance().GetResourceInfo(resourceid, ResourceType.MP3, delegate (object resMP3)
        {
            JsonData listall = JsonMapper.ToObject(JsonMapper.ToJson(resMP3));

            for (int i = 0; i < listall.Count; i++)
            {
                string resourceUrl = listall[i]["resourceurl"].ToString();
                resourceUrl = ServerAPI.Url + resourceUrl.Trim();
                string Name = Path.GetFileName(resourceUrl);
                string path = Util.DataPath + Util.GetFileEndPath(resourceUrl, "resource");
                if (!IsInsideDataPath(path + Name))
                {
                    Util.LogError("resource path outside data folder: " + resourceUrl);
                    continue;
                }
                if (File.Exists(path + Name))
                {
                    path = Util.GetRelativePath() + Util.GetFileEndPath(resourceUrl, "resource") + Name;
                    CallBack(path);
                }
                else
                {
                    NetworkManagerInstance.SendGetType(resourceUrl, null, delegate (IMessage mesgdata)
                    {
                        HTTPResponse response = (HTTPResponse)mesgdata.Body;
                        byte[] data = response.Data;
                        NetworkManagerInstance.SaveResource(path, Name, data);
                        // path is the captured local; after saving it is rebuilt the same way as
                        // for a cached file.
                        path = Util.GetRelativePath() + Util.GetFileEndPath(resourceUrl, "resource") + Name;
                        CallBack(path);
                    }, delegate (IMessage msg)
                    {
                        Util.LogError(msg);
                    });
                }
            }

        });
    }

    #region   加载配置文件
    /// <summary>
    /// 动态加载所有类型资源
    /// </summary>
    void LoadResource(List<GameObject> TrackbleObj = null, string LocalXmlPath = null)
    {
        // The static lists and isModel are reset first, so they describe only this config.
        StarNameList.Clear();//清理列表
        StarObjNameList.Clear();
        isModel = false;
        XmlDocument locXmlDoc = XmlManagerInstance.LoadResoucePathXml(LocalXmlPath);

        //检查项目类型
        XmlNode projectType = XmlManagerInstance.LoadResoucePathXmlByName(locXmlDoc, "Root/Type");

        // Only a project of Type 1 is processed; any other type leaves the panels untouched and
        // the lists empty.
        if (projectType.InnerText == "1")
        {
            for (int i = 0; i < TrackbleObj.Count; i++)
            {
                // The target's section is found from the text after the first underscore of the
                // panel name: panel CameVideoPanel_3 reads Root/ImageTarget3. A name with no
                // underscore throws here.
                XmlNode itemname = XmlManagerInstance.LoadResoucePathXmlByName(locXmlDoc, "Root/ImageTarget" + TrackbleObj[i].name.Split('_')[1]);
                // Stored in the field for SetVideoPanelSize, which runs for this target only if it
                // has an Mp4s node.
                sizeTeb = (itemname as XmlElement).GetAttribute("sizeTeb");
                XmlNodeList root = itemname.ChildNodes;
                foreach (XmlNode item in root)
                {
                    // BackgroundMusic, Musics and unknown nodes change nothing here; audio is
                    // loaded separately through GetMP3.
                    if (item.Name == "BackgroundMusic")
                    {

                    }
                    else if (item.Name == "Modles")
                    {
                        foreach (XmlNode itemModel in item.ChildNodes)
                        {
                            string name = (itemModel as XmlElement).GetAttribute("name");
                            // Every model entry is loaded: the inner text is the bundle, the name
                            // attribute is the asset, and i is the panel index in ListTbs.
                            LoadAssetBundle(itemModel.InnerText.Trim(), name, i);//加载资源
                            if (name == "3D")
                            {
                                isModel = true;
                            }
                            if (name == "StarPhotohs")
                            {
                                // Each child element carries a star name and an object name,
                                // stored as a pair in the two static lists.
                                foreach (XmlNode StarItem in itemModel)
                                {
                                    string starName = (StarItem as XmlElement).GetAttribute("starName");
                                    string ObjName = (StarItem as XmlElement).GetAttribute("ObjName");
                                    StarNameList.Add(starName);
                                    StarObjNameList.Add(ObjName);
                                }
                            }
                        }
                    }
                    else if (item.Name == "Musics")
                    {
                        foreach (XmlNode itemMp3 in item.ChildNodes)
                        {
                            string name = (itemMp3 as XmlElement).GetAttribute("name");
                         }
                    }
                    else if (item.Name == "Mp4s")
                    {
                        foreach (XmlNode itemMp3 in item.ChildNodes)
                        {
                            string name = (itemMp3 as XmlElement).GetAttribute("name");
                            // Matches by file name only: an entry named a.mp4 takes the first
                            // video url ending in /a.mp4. With no match the player is left
                            // unchanged.
                            string url = resourceUrlList.Find(u => Path.GetFileName(u) == name);
                            if (url != null)
                            {
                                TrackbleObj[i].GetComponent<MediaPlayerCtrl>().Load(url);
                            }
                        }
                        // Applied once per Mp4s node, after its videos are assigned.
                        SetVideoPanelSize(TrackbleObj[i],sizeTeb);
                    }
                    else
                    {

                    }
                }
            }
        }
    }
    #endregion

    #region 动态加载多个目标物体
    /// <summary>
    /// 1.通过加载Dat 和 Xml 到 Vuforia的StreamingAssets 初始化加载多目标组建
    /// 2.创建多个目标组建
    /// </summary>
    /// <param name="xmlName">Xml文件的名字</param>
    void LoadVuforiaGameobject(string xmlName, Action<List<GameObject>> CallAction = null)
    {
        // Without an SDCardDataSetLoader on ImageTargets nothing happens and CallAction never
        // fires.
        SDCardDataSetLoader sdcardDataSetLoader = ImageTargets.GetComponent<SDCardDataSetLoader>();
        if (sdcardDataSetLoader != null)
        {
            sdcardDataSetLoader.LoadDataSet(xmlName, delegate (IEnumerable<TrackableBehaviour> Tb) {
                List<GameObject> TrackableObj = new List<GameObject>();
                TrackableObj.Clear();
                foreach (TrackableBehaviour item in Tb)
                {
                    // Each trackable gets the event handler and TurnOffBehaviour, is renamed to
                    // its trackable name and is moved under ImageTargets.
                    item.gameObject.AddComponent<EnterPriseTrackableEventHandler>();
                    item.gameObject.AddComponent<TurnOffBehaviour>();
                    item.gameObject.name = item.TrackableName;
                    item.transform.parent = ImageTargets.transform;
                    // Each target gets its own panel cloned from MainCameraPlan. The returned list
                    // holds these panels, not the trackables.
                    GameObject videoPanel = Instantiate(MainCameraPlan);
                    videoPanel.transform.FindChild("VideoCamera/VideoPlane").gameObject.SetActive(true);
                    videoPanel.transform.parent = item.transform;
                    videoPanel.name = "CameVideoPanel_" + item.TrackableName;
                    videoPanel.SetActive(true);
                    // A fixed local pose places the panel relative to its target;
                    // SetVideoPanelSize later adjusts only the plane inside it.
                    videoPanel.transform.localPosition = new Vector3(0, 0.5440001f, -0.01f);
                    videoPanel.transform.localEulerAngles = new Vector3(90, 270, 0);
                    videoPanel.transform.localScale = new Vector3(1f, 1f, 1f);
                    TrackableObj.Add(videoPanel);
                }
                // Called once with all panels, in the order the loader enumerated them;
                // LoadResource relies on that order as the index.
                CallAction(TrackableObj);
            });
        }
    }
    /// <summary>
    /// Same as LoadVuforiaGameobject, but attaches T as the handler and names each trackable
    /// TrackableName_resourceid. The panel keeps the bare trackable name, so LoadResource's lookup
    /// is unchanged.
    /// </summary>
    void LoadVuforiaGameobject<T>(string xmlName, Action<List<GameObject>> CallAction = null) where T : Component
    {
        SDCardDataSetLoader sdcardDataSetLoader = ImageTargets.GetComponent<SDCardDataSetLoader>();
        if (sdcardDataSetLoader != null)
        {
            sdcardDataSetLoader.LoadDataSet(xmlName, delegate (IEnumerable<TrackableBehaviour> Tb) {
                List<GameObject> TrackableObj = new List<GameObject>();
                TrackableObj.Clear();
                foreach (TrackableBehaviour item in Tb)
                {
                    Debug.Log(Tb.LongCount() + " / " + typeof(T).FullName);
                    item.gameObject.AddComponent<T>();
                    item.gameObject.AddComponent<TurnOffBehaviour>();
                    item.gameObject.name = item.TrackableName + "_" + resourceid;
                    item.transform.parent = ImageTargets.transform;
                    GameObject videoPanel = Instantiate(MainCameraPlan);
                    videoPanel.transform.FindChild("VideoCamera/VideoPlane").gameObject.SetActive(true);
                    videoPanel.transform.parent = item.transform;
                    videoPanel.name = "CameVideoPanel_" + item.TrackableName;
                    videoPanel.SetActive(true);
                    videoPanel.transform.localPosition = new Vector3(0, 0.5440001f, -0.01f);
                    videoPanel.transform.localEulerAngles = new Vector3(90, 270, 0);
                    videoPanel.transform.localScale = new Vector3(1f, 1f, 1f);
                    TrackableObj.Add(videoPanel);
                }
                CallAction(TrackableObj);
            });
        }
    }
    #endregion

    #region 调整视频播放空间尺寸
    /// <summary>
    /// Item is a panel from ListTbs; its VideoCamera/VideoPlane child and its camera are shaped by
    /// the preset. One fixed resource id gets its own layout and ignores sizeTeb.
    /// </summary>
    void SetVideoPanelSize(GameObject Item, string sizeTeb)
    {
        Transform PlanePosition = Item.transform.FindChild("VideoCamera/VideoPlane").transform;
        //特殊区域
        if (resourceid == "f69dc29b-9a23-4a14-8a66-ee70b0fa8f20")
        {
            PlanePosition.localPosition = new Vector3(0.01f, 0, 0.54f);
            PlanePosition.localEulerAngles = new Vector3(0, -90, 90);
            PlanePosition.localScale = new Vector3(0.07822232f, 0.2f, 0.044f * 1);
            Item.transform.FindChild("VideoCamera").GetComponent<Camera>().orthographicSize = 1.9f;

        }
        else
        {


            // Presets 1 to 3 set the same pose and differ only in plane scale and camera size.
            // Each keeps the x:z ratio near 1.78, for example 0.07 / 0.039375 = 1.778. Any other
            // value, including a missing one, leaves the prefab's layout.
            switch (sizeTeb)
            {
                case "1":
                    PlanePosition.localPosition = new Vector3(0, 0, 0.54f);
                    PlanePosition.localEulerAngles = new Vector3(0, -90, 90);
                    PlanePosition.localScale = new Vector3(0.07556f, 0.2f, 0.0425f);
                    Item.transform.FindChild("VideoCamera").GetComponent<Camera>().orthographicSize = 1.85f;
                    break;
                case "2":
                    PlanePosition.localPosition = new Vector3(0, 0, 0.54f);
                    PlanePosition.localEulerAngles = new Vector3(0, -90, 90);
                    PlanePosition.localScale = new Vector3(0.103f, 0.2f, 0.058f);
                    Item.transform.FindChild("VideoCamera").GetComponent<Camera>().orthographicSize = 2.5f;
                    break;
                case "3":
                    PlanePosition.localPosition = new Vector3(0, 0, 0.54f);
                    PlanePosition.localEulerAngles = new Vector3(0, -90, 90);
                    PlanePosition.localScale = new Vector3(0.07f, 0.2f, 0.039375f);
                    Item.transform.FindChild("VideoCamera").GetComponent<Camera>().orthographicSize = 2.5f;
                    break;
                default:
                    break;
            }
        }
    }
    #endregion
    /// <summary>
    /// 动态加载AB包资源
    /// </summary>
    /// <param name="assetBundName"></param>
    /// <param name="assetName"></param>
    void LoadAssetBundle(string assetBundName, string assetName, int TbsCount)
    {
        // Initialize is repeated for every model entry with the StreamingAssets.unity3d file saved
        // by GetAsserBundle; the prefab load runs inside its callback.
        ResourceManagerInstance.Initialize("StreamingAssets.unity3d", delegate () {
            ResourceManagerInstance.LoadPrefab(assetBundName, assetName, delegate (Object[] objs) {
                // An empty result is dropped without a log.
                if (objs.Length == 0) return;
                GameObject go = objs[0] as GameObject;
                // TbsCount indexes ListTbs, so the list set in Load must still hold this dataset's
                // panels when the callback fires.
                GameObject ImageTagets = ListTbs[TbsCount]; //获取加载的Targets
                //防止因为启动错误加载出来两个同样的模型
                if (ImageTagets.transform.FindChild(assetName + "(Clone)") != null) return;
                // Unity names the copy after the prefab plus (Clone), which is the name the check
                // above looks for; the copy starts inactive.
                GameObject goClone = Instantiate(go);
                goClone.SetActive(false);
                // Setting parent keeps the world pose, so only the StarPhotohs clone is snapped to
                // the panel's origin; other clones just get unit local scale.
                goClone.transform.parent = ImageTagets.transform;
                if (goClone.name == "StarPhotohs(Clone)")
                {
                    goClone.transform.localPosition = Vector3.zero;
                    goClone.transform.localRotation = Quaternion.identity;
                    goClone.transform.localScale = Vector3.one;
                }
                else
                {
                    goClone.transform.localScale = Vector3.one;
                }
            });
        });
    }
    /// <summary>
    /// 加载音频资源
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    IEnumerator LoadMp3Asset(string path)
    {
        // The clip is taken without an error check; with no AudioSource on ImageTargets, it is
        // discarded.
        WWW www = new WWW(path);
        yield return www;
        AudioSource audiSource = ImageTargets.gameObject.GetComponent<AudioSource>();
        if (audiSource != null)
        {
            audiSource.clip = www.audioClip;
            // The clip is assigned and set to loop but is not started here.
            audiSource.loop = true;
        }
    }
}
