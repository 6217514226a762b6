/*
 * Downloads and caches the files of the resource named by the static resourceid, then builds the
 * AR scene from them. GetNeteorkResourceInfo supplies the entries, and a file already on disk is
 * not fetched again. Load chains three steps: the Vuforia dataset name, then the config XML path,
 * then the dataset's trackables. Those trackables go under ImageTargets, each with a video panel,
 * and the panels are kept in ListTbs. LoadResource then reads the config and places model prefabs
 * under those panels in turn. ImageTargets must be set before loading, because the dataset loader
 * and the AudioSource are read from it. Load<T> differs by setting resourceid, attaching T and
 * cloning MainCameraPlan.
 */
using System;
using System.IO;
using System.Xml;
using System.Linq;
using UnityEngine;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using MiniWeChat;
using Vuforia;
using System.Security.Cryptography;
using BestHTTP;
using Assets.SelfCreated.Scripts.Utility;

/// <summary>
/// 资源加载控制类
/// </summary>
public class EnterPriseLoadController : UnitySingleton<EnterPriseLoadController>
{
    #region 继承单例

    /// <summary>
    /// Backing field for Instance. It is filled either by the getter, which creates a host object,
    /// or by Start when a controller already exists in the scene.
    /// </summary>
    private static EnterPriseLoadController _instance = null;

    #endregion

    #region 参数

    private string xmlUrl;
    private string dataUrl;
    private string xmlName;
    private string datName;
    /// <summary>
    /// Set at the start of GetVuforiaDatAndXml and read later by DownLoadDateXml when it writes the
    /// dataset files, so it holds the QCAR folder before any download starts.
    /// </summary>
    private string dateSavePath;

    #endregion

    /// <summary>
    /// 资源ID
    /// </summary>
    public static string resourceid = null;

    /// <summary>
    /// 模型叫MainCameraPlan
    /// </summary>
    public static GameObject MainCameraPlan = null;

    /// <summary>
    /// 触发动作对象
    /// </summary>
    public static GameObject ImageTargets = null;

   /// <summary>
   /// video 视频Panel
   /// </summary>
    public static Transform VideoPlanel=null;


    #region 属性

    /// <summary>
    /// 单例
    /// </summary>
    public static EnterPriseLoadController Instance
    {
        get
        {
            // On first access with no controller yet, a new GameObject is created and this
            // component is added to it; that component's Start then finds _instance already set
            // and leaves it.
            if (_instance == null)
            {
                GameObject em = new GameObject("EnterPriseLoadController");
                _instance = em.AddComponent(typeof(EnterPriseLoadController)) as EnterPriseLoadController;
            }
            return _instance;
        }
        set
        {
            _instance = value;
        }
    }
    //视频名
    public static List<string> resourceUrlList = new List<string>();

    /// <summary>
    /// mp4 动画地址
    /// </summary>
    public static List<string> resourceMovienameLiaList = new List<string>();

    /// <summary>
    /// Taribbles 
    /// </summary>
    public static List<GameObject> ListTbs = new List<GameObject>();
    #endregion


    /// <summary>
    /// A controller placed in the scene becomes the singleton only if Instance has not yet created
    /// or been given one; otherwise this component keeps running but Instance does not return it.
    /// </summary>
    void Start()
    {
        if (_instance == null)
        {
            _instance = this;
        }
    }

    /// <summary> 
    /// 加载资源
    /// </summary>
    public void Load()
    {
        // Called without arguments, so it only downloads bundles and the StreamingAssets.unity3d
        // manifest and calls nothing back; the chain below does not wait for it.
        GetAsserBundle();

        // Emptied first so that, while the new dataset is loading, the list holds no panels from a
        // previous load; it is replaced with the new panels below.
        ListTbs.Clear();

        // The nesting fixes the order: dataset name, then config path, then dataset load. Each
        // callback may fire once per returned item, so two dataset entries and one config entry
        // run the inner steps twice.
        GetVuforiaDatAndXml((Xmlname) =>
        {
            GetConfigXml((XmlPath) =>
            {
                LoadVuforiaGameobject(Xmlname, (TrackableObj) => { 
                    // Subscribed on every completion, so repeated loads add the handler again;
                    // each call only copies the current scan transform, so extra calls store the
                    // same value.
                    EnterPriseChangeComand.ActivteImgtarget += actionActivte;
             
                    // ListTbs must hold the new panels before LoadResource runs, because
                    // LoadAssetBundle parents each prefab under ListTbs[TbsSum].
                    ListTbs = TrackableObj;

                    LoadResource(XmlPath);

                    // The loading indicator stops once trackables and config are handled; prefab
                    // loads started by LoadResource may still be in progress.
                    ShowLoadingConstroller.Instance.Execute(new Assets.SelfCreated.Scripts.Framework.Core.Message("Stop"));
                });
               
                // Video urls are fetched alongside the dataset load; only the static url and name
                // lists are filled, so the callback does nothing.
                GetMoiveURL(() => { });
                // Each MP3 path reported, whether cached or freshly downloaded, starts its own
                // coroutine that sets the AudioSource clip.
                GetMP3((MP3Path) => { StartCoroutine(LoadMp3Asset(MP3Path)); });
            });
        });
       
    }

    /// <summary>
    /// 快速加载模型 播片 资源
    /// </summary>
    public void Load<T>(string resId = null) where T : Component
    {
        // A null argument keeps whatever resourceid was set before.
        if (resId != null)
        {
            resourceid = resId;
        }

        // Unlike Load, the loading indicator is stopped before any download begins.
        ShowLoadingConstroller.Instance.Execute(new Assets.SelfCreated.Scripts.Framework.Core.Message("Stop"));
        GetAsserBundle();
        ListTbs.Clear();
        GetVuforiaDatAndXml((Xmlname) =>
        {
            GetConfigXml((XmlPath) =>
            {
                LoadVuforiaGameobject<T>(Xmlname, (TrackableObj) =>
                {
                    // The scan mode is set to Model before the activation handler is subscribed
                    // and the panels are stored.
                    EnterPriseChangeComand.typEnum = SacnModelEnum.Model;
                    EnterPriseChangeComand.ActivteImgtarget += actionActivte; 

                    ListTbs = TrackableObj;

                    LoadResource(XmlPath);
                   
                });

                GetMoiveURL(() => {
                    // Runs after the video lists are filled and needs an EnterPriseChangeComand on
                    // ImageTargets. GetMoiveURL returns without calling this when resourceid is
                    // null.
                    ImageTargets.GetComponent<EnterPriseChangeComand>().ChangeVideoAllInfo(BookPlayVideo.GetMediaPlayerCtrl());
                });

                GetMP3((MP3Path) => { StartCoroutine(LoadMp3Asset(MP3Path)); });
            });
        });
    }


    private void actionActivte()
    {
        // Copies the transform that EnterPriseChangeComand currently reports as scanned into
        // VideoPlanel each time ActivteImgtarget is raised.
        VideoPlanel = EnterPriseChangeComand.CurrentScanTransform;
    }

    #region 反序列化XML文件

    /// <summary>
    /// 反序列化XML文件
    /// </summary>
    public void GetConfigXml(Action<string> callBackAction = null)
    {
        // The response is handled item by item. An item already on disk is reported at once, and
        // any other item is downloaded first. Callers must pass a callback, because the default
        // null would be invoked directly.
        GetNeteorkResourceInfo.GetInstance().GetResourceInfo(resourceid, ResourceType.ConfigXML, (resdata) =>
        {
            // The response object is serialized and parsed back so that it can be indexed as
            // JsonData by position and key.
            JsonData jd = JsonMapper.ToObject(JsonMapper.ToJson(resdata));
            for (int i=0;i<jd.Count;i++)
            {
                string resourceUrl = jd[i]["resourceurl"].ToString().Trim();
                if (!resourceUrl.Contains("http://"))
                    resourceUrl = ServerAPI.Url + resourceUrl;
                string xmlName = Path.GetFileName(resourceUrl);
                string xmlPath = Util.DataPath + Util.GetFileEndPath(resourceUrl, "resource");
                Debug.Log(xmlPath + "      " + xmlName + "  \n   " + resourceUrl);
                // Existence alone counts as a cache hit: a cached config is used as it is,
                // whatever the server now holds.
                if (File.Exists(xmlPath + xmlName))
                {
                    callBackAction.Invoke(xmlPath + xmlName);
                }
                else
                {
                    StartCoroutine(DownLoadXml(resourceUrl, xmlPath, xmlName, callBackAction));
                }
            }
        });
    }
    /// <summary>
    /// 下载配置XML文件
    /// </summary>
    private IEnumerator DownLoadXml(string xmlUrl, string path, string name, Action<string> Callback)
    {
        Debug.Log(xmlUrl + "++++=XML =+++" + path + name);
        // The yield suspends the coroutine until the WWW request finishes, whether it succeeds or
        // fails.
        WWW xml = new WWW(xmlUrl);
        yield return xml;
        // A failed request writes nothing, so no error body is left to count as the cached config.
        if (!string.IsNullOrEmpty(xml.error))
        {
            yield break;
        }
        // File.WriteAllBytes creates no directories, so the folder in path must already exist.
        File.WriteAllBytes(path + name, xml.bytes);
        Callback(path + name);
    }
    #endregion

    #region 获得增强卡.dat xml 文件并下载保存
    /// <summary>
    /// 获得增强卡.dat xml 文件并下载保存
    /// </summary>
    /// <returns></returns>
    private void GetVuforiaDatAndXml(Action<string> CallBackAction = null)
    {
        // All dataset files of every resource share this one QCAR folder under Util.DataPath.
        dateSavePath = Util.DataPath + "QCAR/";
        // The callback runs once per returned item. Each run overwrites the shared fields xmlUrl,
        // dataUrl, xmlName and datName; a pending download therefore takes its names from its own
        // urls, not from these fields.
        GetNeteorkResourceInfo.GetInstance().GetResourceInfo(resourceid, ResourceType.DAT_XML, (resData) =>
        {
            JsonData jd = JsonMapper.ToObject(JsonMapper.ToJson(resData));
            Debug.Log("              jd.Count    " + jd.Count);
            for (int i = 0; i < jd.Count; i++)
            {
                JsonData jd_item = JsonMapper.ToObject(JsonMapper.ToJson(jd[i]));
                string id = jd_item["id"].ToString();
                string resourceid = jd_item["resourceid"].ToString();
                string type = jd_item["type"].ToString();
                string resourceUrl = jd_item["resourceurl"].ToString().Trim();
                if (!resourceUrl.Contains("http://"))
                    resourceUrl = ServerAPI.Url + resourceUrl;
                string updatetime = jd_item["updatetime"].ToString();
                Debug.Log("resourceUrl>>" + resourceUrl);
                xmlUrl = resourceUrl.Substring(0, resourceUrl.Length - 3) + "xml";
                dataUrl = resourceUrl.Substring(0, resourceUrl.Length - 3) + "dat";
                xmlName = Path.GetFileName(xmlUrl);
                datName = Path.GetFileName(dataUrl);
                Debug.Log(xmlUrl + " \n " + dataUrl);
                
                // The QCAR folder is created on first use, before any download writes into it.
                if (!Directory.Exists(dateSavePath)) 
                {
                    Directory.CreateDirectory(dateSavePath);
                }
                // Only the .xml file is checked; a cached xml counts as a complete dataset even if
                // its .dat is absent.
                if (File.Exists(dateSavePath + xmlName))
                {
                    Debug.Log("Load !" + !File.Exists(dateSavePath + xmlName));
                    // The callback gets the bare xml file name, not a path; the dataset loader
                    // receives it unchanged.
                    CallBackAction.Invoke(xmlName);
                }
                else
                {
                    Debug.Log("Start Down!");
                    StartCoroutine(DownLoadDateXml(dataUrl, xmlUrl, CallBackAction));
                }
            }
        });
    }
    /// <summary>
    /// 下载保存.dat xml文件
    /// </summary>
    private IEnumerator DownLoadDateXml(string dataUrl, string xmlUrl,Action<string> CallBackAction)
    {
        // The .dat and .xml are fetched one after the other, and neither file is written unless
        // both succeed.
        WWW data = new WWW(dataUrl);
        yield return data;
        WWW xml = new WWW(xmlUrl);
        yield return xml;
        Debug.Log(data.size + "  保存xml++++++  " + xml.size);
        if (!string.IsNullOrEmpty(data.error) || !string.IsNullOrEmpty(xml.error))
        {
            yield break;
        }
         // The names come from this coroutine's urls, not from the fields datName and xmlName,
         // which the last GetVuforiaDatAndXml item has set by the time this coroutine resumes.
         File.WriteAllBytes(dateSavePath  + Path.GetFileName(dataUrl), data.bytes);
         File.WriteAllBytes(dateSavePath  + Path.GetFileName(xmlUrl), xml.bytes);
        // Reports the bare xml name, matching the cached branch in GetVuforiaDatAndXml.
        CallBackAction.Invoke(Path.GetFileName(xmlUrl));
    }
    #endregion

    #region 获取播放视频动画 MP4

    /// <summary>
    /// 获取播放视频动画 MP4
    /// </summary>
    public void GetMoiveURL(Action action = null)
    {
        // Without a resourceid the lists are left unchanged and the callback is not called.
        if (resourceid == null)
        {
            Util.LogError("resourceid==null" + resourceid);
            return;
        }
        GetNeteorkResourceInfo.GetInstance().GetResourceInfo(resourceid, ResourceType.VIDEO, (resData) =>
        {
            // Both lists are cleared per response and filled in step, so index i of the url list
            // and index i of the name list describe the same video.
            resourceUrlList.Clear();
            resourceMovienameLiaList.Clear();
            JsonData jd = JsonMapper.ToObject(JsonMapper.ToJson(resData));
            Util.Log(" Url——Count：   " + jd.Count);
            for (int i = 0; i < jd.Count; i++)
            {
                string id = jd[i]["id"].ToString();
                string resourceid = jd[i]["resourceid"].ToString();
                string resourceUrl = jd[i]["resourceurl"].ToString();
                if (!resourceUrl.Contains("http://"))
                    resourceUrl = ServerAPI.Url + resourceUrl;
                string resourcename = jd[i]["resourcename"].ToString();
                Debug.Log(resourceid +resourceUrl+ resourcename+"    "+i);
                resourceUrlList.Add(resourceUrl);
                resourceMovienameLiaList.Add(resourcename);
            }
            // Invoked directly after the loop, so callers must supply an action; Load passes an
            // empty one.
            action();
        });
    }
    #endregion

    #region 获得AssetBundle资源 文件 包括图片 预制体模型

    public void GetAsserBundle(string file = null, string name = null, Action<string, string> LoadCallBack = null)
    {
        GetNeteorkResourceInfo.GetInstance().GetResourceInfo(resourceid, ResourceType.ASSETBUNDLE, (resBudl) =>
        {
            // Unlike the other resource types, this response is cast straight to a list of url
            // strings. No server base url is added, so these urls must be absolute.
            List<string> assetbudlURL = (List<string>)resBudl;
            foreach (string url in assetbudlURL)
            {
                string resourceUrl = url;
                string _file = Path.GetFileName(resourceUrl);
                string assetbundlResourcePath = Util.DataPath + Util.GetFileEndPath(resourceUrl, "resource");
                int splitNum = resourceUrl.Split('/').Length;
                string buildJsonUrl = resourceUrl.Substring(0, resourceUrl.IndexOf(resourceUrl.Split('/')[splitNum-1])) + "StreamingAssets.unity3d";
                Debug.Log(resourceUrl+"\n"+buildJsonUrl);
                // The manifest is fetched for every bundle url, cached or not, and saved at the
                // root of Util.DataPath, each save overwriting the last.
                NetworkManagerInstance.SendGetType(buildJsonUrl, null, (mesg) =>
                {
                    HTTPResponse response = (HTTPResponse)mesg.Body;
                    byte[] resData = response.Data;
                    NetworkManagerInstance.SaveResource(Util.DataPath, "StreamingAssets.unity3d", resData);
                },(err)=> {
                    Util.LogError(resourceUrl + "获取asaetBundle失败 ：" + err);
                });
                if (File.Exists(assetbundlResourcePath + _file))
                {
                    Debug.Log("Load.!");
                    // The load callback runs only when both file and name are given; Load and
                    // Load<T> pass neither.
                    if (file != null && name != null)
                    {
                        LoadCallBack(file, name);
                    }
                }
                else
                {
                    Debug.Log("Down !ss        ");
                    NetworkManagerInstance.SendGetType(resourceUrl, null, (mesg) => {
                        HTTPResponse response = (HTTPResponse)mesg.Body;
                        byte[] resData = response.Data;
                        NetworkManagerInstance.SaveResource(assetbundlResourcePath, _file, resData);
                        if (file != null && name != null)
                        {
                            LoadCallBack(file, name);
                        }
                    } , (err) => {
                        Util.LogError(resourceUrl + "获取asaetBundle失败 ：" + err);
                    } );
                }
            }
        });
    }
    #endregion

    #region 获得MP3资源
    /// <summary>
    /// 获得MP3资源
    /// </summary>
    public void GetMP3(Action<string> CallBack = null)
    {
        GetNeteorkResourceInfo.GetInstance().GetResourceInfo(resourceid, ResourceType.MP3, (resMP3) =>
        {
            JsonData jdMP3 = JsonMapper.ToObject(JsonMapper.ToJson(resMP3));
            for (int i = 0; i < jdMP3.Count; i++)
            {
                // No server base url is added here, so MP3 urls must be absolute.
                string resourceUrl = jdMP3[i]["resourceurl"].ToString();
                string MP3Name = Path.GetFileName(resourceUrl);
                string MP3Path = Util.DataPath + Util.GetFileEndPath(resourceUrl, "resource");
                if (File.Exists(MP3Path + MP3Name))
                {
                    // The callback gets a path rooted at Util.GetRelativePath rather than
                    // Util.DataPath, because the path is opened through WWW in LoadMp3Asset.
                    MP3Path = Util.GetRelativePath() + Util.GetFileEndPath(resourceUrl, "resource") + MP3Name;
                    Debug.Log("本地加载" + MP3Path);
                    CallBack(MP3Path);
                }
                else
                {
                    Debug.Log("下载MP3");
                    NetworkManagerInstance.SendGetType(resourceUrl, null, (mesgdata) =>{
                        HTTPResponse response = (HTTPResponse)mesgdata.Body;
                        byte[] resData = response.Data;
                        NetworkManagerInstance.SaveResource(MP3Path, MP3Name, resData);
                        // After saving, the same relative path is built as in the cached branch,
                        // so both branches report the same location.
                        MP3Path = Util.GetRelativePath() + Util.GetFileEndPath(resourceUrl, "resource") + MP3Name;
                        CallBack(MP3Path);
                    }, (msg)=> {
                        // On a failed download the error is logged and the callback is not called,
                        // so no clip is assigned.
                        Util.LogError(msg);
                    });
                }
            }
        });
    }
    #endregion

    #region 加载资源

    /// <summary>
    /// 丢失识别后是否保持显示
    /// </summary>
    public static bool isLoastShow =false;

    /// <summary>
    /// 加载指定类型的项目资源
    /// </summary>
    private void LoadResource(string LocalXmlPath =null)
    {
        // Only a config whose Root/Type text is "1" is processed; for any other value nothing
        // under the root is read.
        XmlDocument xml_Doc = XmlManagerInstance.LoadResoucePathXml(LocalXmlPath);
        XmlNode xmlNode_type = XmlManagerInstance.LoadResoucePathXmlByName(xml_Doc, "Root/Type");
        // These are the children of the root element, so a leading XML declaration is skipped.
        XmlNodeList xmn_NodeList = xml_Doc.DocumentElement.ChildNodes;
        int ImageTargetNumber = 0;

        // Reset per config so a previous resource's setting does not carry over. The last Modles
        // item with lastShow "true" or "false" decides the value; other values leave it unchanged.
        isLoastShow = false;

        if (xmlNode_type.InnerText == "1")
        {
            foreach (XmlNode imgTarget in xmn_NodeList)
            {
                Debug.Log("ImageTargetItem.Name>>>>>>" + imgTarget.Name);

                // Elements with no child nodes are skipped. A text-only element such as Type still
                // has one text child, whose name "#text" falls to the default case.
                if (imgTarget.ChildNodes.Count==0)
                {
                    continue;
                }
                foreach (XmlNode configItem in imgTarget.ChildNodes)
                {
                    switch (configItem.Name)
                    {
                        ///背景音乐
                        case "BackgroundMusic":
                            
                            // GetAttribute returns an empty string for a missing attribute, so
                            // Any() is true only for a non-empty md5; the value is only logged.
                            if (((XmlElement)configItem).GetAttribute("md5").Any())
                            {
                                Debug.Log(((XmlElement)configItem).GetAttribute("md5")+"    "+imgTarget.LocalName + "/" + configItem.Name + "/" + configItem.InnerXml);
                            }
                            break;
                        case "Musics":
                            foreach (XmlNode subItem in configItem.ChildNodes)
                            {
                                string BackMusicName = ((XmlElement)subItem).GetAttribute("name");
                            }
                            break;
                        case "Modles":

                            /// 加载模型预制体
                            TbsSum = 0;
                            // TbsSum is reset just above, so this config's prefabs fill the panels
                            // from index 0. With two items, whichever prefab load completes first
                            // goes under panel 0 and the next under panel 1.
                            foreach (XmlNode subItem in configItem.ChildNodes)
                            {
                                string fileName = ((XmlElement)subItem).GetAttribute("name");
                                // The element text names the bundle file and the name attribute
                                // names the prefab inside it.
                                LoadAssetBundle(subItem.InnerText.Trim(), fileName);

                                string lastShows= ((XmlElement)subItem).GetAttribute("lastShow");
                                if (!string.IsNullOrEmpty(lastShows))
                                {
                                    if (lastShows=="false")
                                    {
                                        isLoastShow = false;
                                    }
                                    else if(lastShows=="true")
                                    {
                                        isLoastShow = true;
                                    }
                                    else
                                    {
                                       
                                    }
                                }
                            }
                            break;
                        case "Mp4s":
                            // Only an image target element carrying a non-empty sizeTeb attribute
                            // has its Mp4s children read, and only their name attribute is taken.
                            if (!string.IsNullOrEmpty(((XmlElement)imgTarget).GetAttribute("sizeTeb")))
                            {
                                string sizeData = ((XmlElement)imgTarget).GetAttribute("sizeTeb");
                                Debug.Log("ImageTargetPanelSize>>>" + sizeData);
                                foreach (XmlNode subItem in configItem.ChildNodes)
                                {
                                    string videoName = ((XmlElement)subItem).GetAttribute("name");
                                }
                            }
                            break;
                           
                        default:
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Loads the vuforia gameobject.
    /// </summary>
    /// <param name="xmlName">Xml name.</param>
    private void LoadVuforiaGameobject(string xmlName, Action<List<GameObject>> CallAction=null)
    {
        // ImageTargets must be set. Without an SDCardDataSetLoader on it, CallAction never runs,
        // so in Load the panels are not stored and the loading indicator is not stopped.
        SDCardDataSetLoader loader = ImageTargets.GetComponent<SDCardDataSetLoader>();
        if (loader != null)
        {
            loader.LoadDataSet(xmlName, (Trackbs) =>
            {
                List<GameObject> items = new List<GameObject>();
                items.Clear();
                foreach (TrackableBehaviour tb in Trackbs)
                {

                    // The handler's own Start registers it with this trackable's
                    // TrackableBehaviour.
                    tb.gameObject.AddComponent<EnterPriseTrackableEventHandler>();
                    //为Gameobject 添加播放视频组件
                    tb.gameObject.AddComponent<TurnOffBehaviour>();
                    // The object takes the trackable's name, the same name the event handler uses
                    // to look up the matching video player.
                    tb.gameObject.name = tb.TrackableName;
                    tb.transform.parent = ImageTargets.transform;

                    //放置视频平面切换播放视频
                    GameObject CameVideoPanel = GameObject.Instantiate(EnterPriseMainBunttonManager.CameraPlan);

                    #region 给video 添加Mediaplayer播放组件
                    // Each trackable gets its own clone of the camera plan with a MediaPlayerCtrl,
                    // parented under the trackable at unit scale.
                    CameVideoPanel.AddComponent<MediaPlayerCtrl>();
                    #endregion ok

                    CameVideoPanel.transform.parent
                    = tb.transform;

                    CameVideoPanel.name = "CameVideoPanel_" + tb.TrackableName;
                    CameVideoPanel.SetActive(true);

                    CameVideoPanel.transform.localScale = new Vector3(1, 1, 1);

                    // Panels are collected in the order the loader returns trackables;
                    // LoadAssetBundle indexes this order through TbsSum.
                    items.Add(CameVideoPanel);
                }
                // Invoked directly, so callers must supply an action.
                CallAction(items);
            });
        }
    }

    /// <summary>
    /// Loads the vuforia gameobject.
    /// </summary>
    /// <param name="xmlName">Xml name.</param>
    private void LoadVuforiaGameobject<T>(string xmlName, Action<List<GameObject>> CallAction = null) where T : Component
    {
        SDCardDataSetLoader loader = ImageTargets.GetComponent<SDCardDataSetLoader>();
        if (loader != null)
        {
            loader.LoadDataSet(xmlName, (Tb) =>
            {
                List<GameObject> items = new List<GameObject>();
                items.Clear();

                foreach (TrackableBehaviour tb in Tb)
                {
                    Debug.Log(Tb.LongCount()+" / "+typeof(T).FullName);
                    // The caller's component type replaces EnterPriseTrackableEventHandler as the
                    // tracking handler for these trackables.
                    tb.gameObject.AddComponent<T>();
                    //为Gameobject 添加播放视频组件
                    tb.gameObject.AddComponent<TurnOffBehaviour>();
                    // Adding the resource id to the name lets trackables from different resources
                    // under ImageTargets keep distinct names.
                    tb.gameObject.name = tb.TrackableName+"_"+resourceid;
                    tb.transform.parent = ImageTargets.transform;

                    //放置视频平面切换播放视频
                    GameObject CameVideoPanel = GameObject.Instantiate(MainCameraPlan);
                    // MainCameraPlan must contain a VideoCamera/VideoPlane child; this lookup
                    // reads .gameObject on its result.
                    CameVideoPanel.transform.FindChild("VideoCamera/VideoPlane").gameObject.SetActive(true);

                    CameVideoPanel.transform.parent = tb.transform;

                    CameVideoPanel.name = "CameVideoPanel_" + tb.TrackableName;
                    CameVideoPanel.SetActive(true);
                    
                    // Each panel sits at this fixed local position and rotation relative to its
                    // trackable.
                    CameVideoPanel.transform.localPosition = new Vector3(0, 0.5440001F, -0.01F);
                    CameVideoPanel.transform.localEulerAngles = new Vector3(90.0f, 270.0f, 0.0f);

                    CameVideoPanel.transform.localScale = new Vector3(1, 1, 1);
                    items.Add(CameVideoPanel);
                }
                CallAction(items);
            });
        }
    }

    //为操作面板设置大小
    private void SetVideoPanelSize(GameObject Item,string sizeTeb)
    {
        // A sizeTeb of "1", "2" or "3" gives the video plane the same position and rotation but a
        // different scale and camera orthographic size; any other value leaves both unchanged. The
        // item must contain VideoCamera/VideoPlane and a Camera on VideoCamera.
        Transform VideoPanelTransform = Item.transform.FindChild("VideoCamera/VideoPlane").transform;
        switch (sizeTeb)
        {
            case "1":
                VideoPanelTransform.localPosition = new Vector3(0F, 0F, 0.54F);
                VideoPanelTransform.localEulerAngles = new Vector3(0, -90, 90);
                VideoPanelTransform.localScale = new Vector3(0.08F, 0.2F, 0.045F);
                Item.transform.FindChild("VideoCamera").GetComponent<Camera>().orthographicSize = 2F;
                break;
            case "2":
                VideoPanelTransform.localPosition = new Vector3(0F, 0F, 0.54F);
                VideoPanelTransform.localEulerAngles = new Vector3(0, -90, 90);
                VideoPanelTransform.localScale = new Vector3(0.103F, 0.2F, 0.058F);
                Item.transform.FindChild("VideoCamera").GetComponent<Camera>().orthographicSize = 2.5F;
                break;
            case "3":
                VideoPanelTransform.localPosition = new Vector3(0F, 0F, 0.54F);
                VideoPanelTransform.localEulerAngles = new Vector3(0, -90, 90);
                VideoPanelTransform.localScale = new Vector3(0.07F, 0.2F, 0.039375F);
                Item.transform.FindChild("VideoCamera").GetComponent<Camera>().orthographicSize = 2.5F;
                break;

            default:
                break;
        }

    }

    /// <summary>
    /// 加载预制体模型
    /// </summary>
    /// <param name="fileName"></param>
    /// <param name="name"></param>
    private void LoadAssetBundle(string fileName,string name)
    {
        // The manifest saved by GetAsserBundle is passed by name; the prefab is requested only
        // after that initialization completes.
        ResourceManagerInstance.Initialize("StreamingAssets.unity3d", () =>
        {
            ResourceManagerInstance.LoadPrefab(fileName, name, (objs) =>
            {
                // An empty result claims no panel, so TbsSum is not advanced.
                if (objs.Length==0)
                {
                    return;
                }
                GameObject obj = objs[0] as GameObject;
                Debug.Log(fileName+">>>>>>>>"+TbsSum+"     "+ListTbs.Count);
                // The number of prefabs that load must not exceed ListTbs.Count, or this index is
                // out of range.
                GameObject Item = ListTbs[TbsSum];
                TbsSum++;
                GameObject ObjItem = GameObject.Instantiate(obj);
                ObjItem.transform.parent = Item.transform;
                ObjItem.transform.localScale = new Vector3(1, 1, 1);

                // The copy is parented under the panel at unit scale and left inactive.
                ObjItem.SetActive(false);
            });
        });
    }

    /// <summary>
    /// Index of the next panel in ListTbs to receive a loaded prefab; reset at each Modles element
    /// and advanced once per loaded prefab.
    /// </summary>
    private int TbsSum;
    #endregion

    #region 提取MP3的数据

    /// <summary>
    /// 提取MP3的数据
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
	private IEnumerator LoadMp3Asset(string path)
    {
        // The path is the relative one built by GetMP3; the yield waits until the request
        // finishes.
        WWW www = new WWW(path);
        yield return www;
        // Without an AudioSource on ImageTargets the loaded clip is dropped. The clip is set to
        // loop, but playback is not started here.
        AudioSource audiSource = ImageTargets.GetComponent<AudioSource>();
        if (audiSource != null)
        {
            audiSource.clip = www.audioClip;
            audiSource.loop = true;
        }
    }

    #endregion
}
