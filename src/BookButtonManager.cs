/*
 * Sets up a book page's augmented-reality content from server resource lists keyed by the book id
 * stored in PlayerPrefs. Start sends separate asynchronous requests. One fills static parallel
 * lists of video URLs, ids and names. One downloads missing audio files and records their local
 * URLs. One fetches tracking data-set entries. For each data-set entry the matching .xml and .dat
 * are loaded from a local cache or downloaded first. LoadResource then reads a TargetConfig.xml
 * and, once the data set yields its trackables, attaches handlers, hidden model prefabs or video
 * panels to each trackable as that config describes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Assets.SelfCreated.Scripts.Framework.Interfaces;
using Assets.SelfCreated.Scripts.Utility;
using BestHTTP;
using LitJson;
using MiniWeChat;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Vuforia;
using Assets.SelfCreated.Scripts.Framework.Core;
#region 书本新需求

public class BookButtonManager : ViewBase
{


    /// <summary>
    /// Filled by ChangeTabMove in the order the server returns entries, so index i of this list,
    /// resourceidList and resourceBooknameLiaList always describes the same video. Being static,
    /// the lists are shared by every instance and are emptied when a refresh starts, so readers see
    /// empty lists until the response arrives.
    /// </summary>
    public static List<string> resourceUrlList = new List<string>();
    public static List<string> resourceBooknameLiaList = new List<string>();
    List<string> resourceidList = new List<string>();
    /// <summary>
    /// Gets a local URL for every audio entry SaveVideoData receives, whether or not its download
    /// has finished. This class never clears it, so each call of SaveVideoData appends the entries
    /// again.
    /// </summary>
    public List<string> vudioLocalUrl = new List<string>();
    /// <summary>
    /// Every request in this class is keyed by this id, so Start reads it before sending any of
    /// them.
    /// </summary>
    string bookID = "";

    /// <summary>
    /// 播放视频预制体对象
    /// </summary>
    public GameObject VideoPlan;

   /// <summary>
   /// 菜单面板对象
   /// </summary>
   private GameObject MenuPanel;

    string xmlChange;

    /// <summary>
    /// XML文件服务器地址
    /// </summary>
    string xmlUrl;

    /// <summary>
    /// UnityBundle 服务器地址
    /// </summary>
    string dataUrl;

    /// <summary>
    /// XML文件名
    /// </summary>
    string xmlName;

    /// <summary>
    /// UnityBundle 名
    /// </summary>
    string datName;

    /// <summary>
    /// Set in Awake to the most recently awakened instance, so other scripts can reach it without
    /// holding a reference.
    /// </summary>
    public static BookButtonManager instance = null;

    //安卓SDcard路径
    [HideInInspector]
    public string dateSavePath;

    /// <summary>
    /// Set true by LoadResource when a config's Mp4s element has no text, at the same moment the
    /// video menu buttons are greyed out.
    /// </summary>
    [HideInInspector]
    public bool isVudio = false;

    /// <summary>
    /// Called from Awake, so the download URLs, file names and save folder stay null until
    /// GetDataSetLoaderXml fills them.
    /// </summary>
    void Initial()
    {
        xmlUrl = null;
        dataUrl = null;
        xmlName = null;
        datName = null;
        dateSavePath = null;

    }

    void Awake()
    {
        instance = this;
        Initial();
    }

	// Use this for initialization
	void Start () 
	{
	    MenuPanel = transform.FindChild("HerizontalUI/MenuPanel").gameObject;

        // Read before any request below, because each request sends this id.
        bookID = PlayerPrefs.GetString(PlayerPrefsEnum.BookID.ToString());

	    // Both calls only start asynchronous requests and return at once; their callbacks arrive
	    // later in no fixed order.
	    SaveVideoData();
      GetDataSetLoaderXml();

	    // The video list is fetched only when a player script exists. Its callback passes the
	    // player controller to ChangePlayVideoComand after the lists are filled.
	    if (BookPlayVideo.instance != null)
	    {
	        ChangeTabMove(() =>
	        {
                UnitySingleton<ChangePlayVideoComand>.GetInstance().ChangeBookVideoAllInfo(BookPlayVideo.GetMediaPlayerCtrl());
	        });
	    }

        // Sent right after the requests start, so the loading indicator stops without waiting for
        // any response.
        ShowLoadingConstroller.Instance.Execute(new Message("Stop"));

    }
    /// <summary>
    /// Requests the book's VIDEO resources and rebuilds the three parallel static lists. The
    /// optional action runs after parsing whatever the response code is, so for a code other than
    /// "000000" it sees empty lists. On a request failure only the error is logged and the action
    /// never runs.
    /// </summary>
    void ChangeTabMove(Action action = null)
    {
        resourceUrlList.Clear();
        resourceidList.Clear();
        resourceBooknameLiaList.Clear();
        NetworkManagerInstance.SendGetResource(bookID, (int)ResourceType.VIDEO, (mesage) =>
		{
			HTTPResponse response = (HTTPResponse)mesage.Body;
			Util.Log(response.DataAsText);
			JsonData jsonobject = JsonMapper.ToObject(response.DataAsText);
			string result = jsonobject["code"].ToString();
			string message = jsonobject["msg"].ToString();
			object data = jsonobject["data"];
			switch (result)
			{
			// Only the code string "000000" counts as success; any other code just logs the msg
			// field.
			case "000000":
				if (!string.IsNullOrEmpty(data.ToString()))
				{
					JsonData json = JsonMapper.ToObject(JsonMapper.ToJson(data));
                    for (int i = 0; i < json.Count; i++)
                    {
                        string id = json[i]["id"].ToString();
                        string resourceid = json[i]["resourceid"].ToString();
                        string resourceurl = json[i]["resourceurl"].ToString();

                        if (!resourceurl.Contains("http://"))
                        {
                            resourceurl = ServerAPI.Url + resourceurl.Trim();
                        }
                        string resourcename = json[i]["resourcename"].ToString();
                        resourceUrlList.Add(resourceurl);
                        resourceidList.Add(resourceid);
                        resourceBooknameLiaList.Add(resourcename);
                    }
                }
				break;
			default:
				Util.Log(message);
				break;
			}

            if (action != null)
            {
                action();
            }

		}, (mesg) =>
		{
			Util.Log(mesg);
		});
    }

    void SetBookPath()
    {
        this.GetComponent<BookPlayVideo>().SetPath();
    }
    /// <summary>
    /// 获取装备数据
    /// </summary>
    void GetModelData()
    {
        // Lists the book's ASSETBUNDLE resources and downloads each one not yet on disk. The local
        // path is Util.DataPath plus the part GetFileEndPath derives from the URL relative to
        // "resource", plus the URL's file name. Existing files are never fetched again, so the
        // same URL is never refreshed.
        NetworkManagerInstance.SendGetResource(bookID, (int)ResourceType.ASSETBUNDLE, (mesage) =>
        {
            HTTPResponse response = (HTTPResponse)mesage.Body;
            Util.Log(response.DataAsText);
            JsonData jsonobject = JsonMapper.ToObject(response.DataAsText);
            string result = jsonobject["code"].ToString();
            string message = jsonobject["msg"].ToString();
            object data = jsonobject["data"];
            switch (result)
            {
                case "000000":
                    if (!string.IsNullOrEmpty(data.ToString()))
                    {
                        JsonData json = JsonMapper.ToObject(JsonMapper.ToJson(data));
                        Util.Log(message + "   " + json.Count);
                        for (int i = 0; i < json.Count; i++)
                        {
                            string id = json[i]["id"].ToString();
                            string resourceid = json[i]["resourceid"].ToString();
                            string resourceurl = json[i]["resourceurl"].ToString();

                            if (!resourceurl.Contains("http://"))
                            {
                                resourceurl = ServerAPI.Url + resourceurl.Trim();
                            }

                            // The last URL segment, e.g. ".../resource/b/m.unity3d" gives
                            // "m.unity3d".
                            string fileName = Path.GetFileName(resourceurl);
                            //DataPath数据存储路径 
                            string localPath = Util.DataPath + Util.GetFileEndPath(resourceurl, "resource");

                            //获取本地路径
                             string filePath = Util.DataPath + Util.GetFileEndPath(resourceurl, "resource") + fileName;
                            //判断是文件存在否


                            if (!File.Exists(filePath))
                            {
                                NetworkManagerInstance.SendGetType(resourceurl, null, (modelMessage) =>
                                {
                                    HTTPResponse modelResonse = (HTTPResponse)modelMessage.Body;
                                    byte[] modeFileBytes = modelResonse.Data;
                                    // The folder and the name go to SaveResource separately. If
                                    // the download fails, only the error callback runs and nothing
                                    // is saved.
                                    NetworkManagerInstance.SaveResource(localPath, fileName, modeFileBytes);
                                  


                                }, (obj) =>
                                {
                                    Util.Log(obj);
                                });
                            }

                        }
                    }
                    break;
                default:
                    Util.Log(message);
                    break;
            }
        }, (mesg) =>
        {
            Util.Log(mesg);
        });
    }

    void SaveVideoData()
    {
        // Requests the MP3 resources. For each entry it records a local URL and, if the file is
        // absent, creates its folder and starts LoadVudio in a coroutine.
        NetworkManagerInstance.SendGetResource(bookID, (int)ResourceType.MP3, (mesage) =>
        {
            HTTPResponse response = (HTTPResponse)mesage.Body;
            Util.Log(response.DataAsText);
            JsonData jsonobject = JsonMapper.ToObject(response.DataAsText);
            string result = jsonobject["code"].ToString();
            string message = jsonobject["msg"].ToString();
            object data = jsonobject["data"];
            switch (result)
            {
                case "000000":
                    if (!string.IsNullOrEmpty(data.ToString()))
                    {
                        JsonData json = JsonMapper.ToObject(JsonMapper.ToJson(data));
                        Util.Log(message + "   " + json.Count);
                        for (int i = 0; i < json.Count; i++)
                        {
                            string id = json[i]["id"].ToString();
                            string resourceid = json[i]["resourceid"].ToString();
                            string resourceurl = json[i]["resourceurl"].ToString();

                            if (!resourceurl.Contains("http://"))
                            {
                                resourceurl = ServerAPI.Url + resourceurl.Trim();
                            }

                            string fileName = Path.GetFileName(resourceurl);
                            //DataPath数据存储路径 
                            string localPath = Util.DataPath + Util.GetFileEndPath(resourceurl, "resource");

                            Debug.Log("path" + localPath);
                            //获取本地路径
                            string filePath = Util.DataPath + Util.GetFileEndPath(resourceurl, "resource") + fileName;
                            // Same relative part and file name as filePath, but rooted at
                            // Util.GetRelativePath instead of Util.DataPath.
                            string localUrl = Util.GetRelativePath() + Util.GetFileEndPath(resourceurl, "resource") + fileName;

                            vudioLocalUrl.Add(localUrl);

                            Debug.Log("locaPath" + filePath);
                           
                            //判断是文件存在否
                            if (!File.Exists(filePath))
                            {
                                // File.WriteAllBytes does not create directories, so the folder
                                // must exist before LoadVudio writes into it.
                                if (!Directory.Exists(localPath))
                                {
                                    Directory.CreateDirectory(localPath);
                                }
                                //媒体文件下载
                                StartCoroutine(LoadVudio(resourceurl, filePath));

                            }
                          


                        }
                    }
                    break;
                default:
                    Util.Log(message);
                    break;
            }
        }, (mesg) =>
        {
            Util.Log(mesg);
        });
    }

    /// <summary>
    /// Writes the downloaded bytes to localPath. On an error nothing is written, so a later
    /// SaveVideoData call finds the file missing and downloads it again.
    /// </summary>
    IEnumerator LoadVudio(string url, string localPath)

    {
         WWW www = new WWW(url);

        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            yield break;
        }
        byte[] audio = www.bytes;
        File.WriteAllBytes(localPath, audio);
    }

    void GetDataSetLoaderXml()
    {
        // Data-set files are kept under Util.DataPath + "QCAR/", separate from the resource folder
        // that LoadResource reads the config from.
        dateSavePath = Util.DataPath + "QCAR/";
        UnitySingleton<GetNeteorkResourceInfo>.GetInstance().GetResourceInfo(bookID, ResourceType.DAT_XML, (resData) =>
        {
            JsonData json = JsonMapper.ToObject(JsonMapper.ToJson(resData));
            // Each DAT_XML entry overwrites the shared xmlUrl, dataUrl, xmlName and datName fields
            // and calls GetDataSet immediately. GetDataSet reads them before the next iteration,
            // and the download coroutine gets the URLs as arguments, so later entries cannot
            // change a download already started.
            for (int i = 0; i < json.Count; i++)
            {
                JsonData contentdata = JsonMapper.ToObject(JsonMapper.ToJson(json[i]));
                string id = contentdata["id"].ToString();
                string resourceID = contentdata["resourceid"].ToString();
                string type = contentdata["type"].ToString();
                string resourceUrl = contentdata["resourceurl"].ToString();

                if (!resourceUrl.Contains("http://"))
                {
                    resourceUrl = ServerAPI.Url + resourceUrl.Trim();
                }

                string updatetime = contentdata["updatetime"].ToString();
                 // Swaps the last three characters for the other extension, so ".../t.dat" yields
                 // ".../t.xml" and ".../t.dat"; the URL must end in a three-letter extension.
                 xmlUrl = resourceUrl.Substring(0, resourceUrl.Length - 3) + "xml";
                 dataUrl = resourceUrl.Substring(0, resourceUrl.Length - 3) + "dat";
                 xmlName = Path.GetFileName(xmlUrl);
                 datName = Path.GetFileName(dataUrl);
                GetDataSet();
            }
        });
    }
    /// <summary>
    /// Loads a tracking data set by the name of its .xml file and configures its trackables from
    /// Util.DataPath + "resource/&lt;name without extension&gt;/TargetConfig.xml"; for "book.xml"
    /// that is resource/book/TargetConfig.xml. A new SDCardDataSetLoader component is added on
    /// every call.
    /// </summary>
    public void LoadResource(string xmlName)
    {
        XmlDocument xdoc = XmlManagerInstance.LoadResoucePathXml(Util.DataPath + "resource/" + xmlName.Substring(0, xmlName.LastIndexOf(".")) + "/TargetConfig.xml");
        SDCardDataSetLoader sdCardDateSetLoader = this.gameObject.AddComponent<SDCardDataSetLoader>();

        XmlNode node = XmlManagerInstance.LoadResoucePathXmlByName(xdoc, "Root/Type");
        sdCardDateSetLoader.LoadDataSet(xmlName, (Trackbs) =>
        {
            // Trackables are configured only when Root/Type reads "5"; any other value loads the
            // data set with nothing attached.
            if (node.InnerText == "5")
            {
                foreach (TrackableBehaviour bitem in Trackbs)
                {
                    // The object is renamed to the trackable name, which ties it to the config
                    // node Root/ImageTarget<name> and to the video plane names below.
                    bitem.gameObject.name = bitem.TrackableName;
                  
                                XmlNode tracXmlNode = XmlManagerInstance.LoadResoucePathXmlByName(xdoc, "Root/ImageTarget" + bitem.TrackableName);
                                foreach (XmlNode typeChildItem in tracXmlNode.ChildNodes)
                                {
                                    // Each child element of the trackable's node selects one kind
                                    // of content; Musics and unknown names add nothing.
                                    switch (typeChildItem.Name)
                                    {
                                        case "BackgroundMusic":

                                            if (!string.IsNullOrEmpty(typeChildItem.InnerText))
                                            {
                                                // Only the exact texts "3.mp3" and "1.mp3" attach a
                                                // handler; any other file name attaches nothing.
                                                if (typeChildItem.InnerText == "3.mp3")
                                                {
                                                    bitem.gameObject.AddComponent<VudioPlayHandleEvent>();
                                                }
                                                else if (typeChildItem.InnerText == "1.mp3")
                                                {
                                                    bitem.gameObject.AddComponent<VideoPlayHandleTwo>();
                                                }
                                            }
                                            break;
                                        case "Musics":
                                            break;
                                        case "Modles":
                                            string count = ((XmlElement)typeChildItem).GetAttribute("count");
                                            // continue skips to the next child element of the
                                            // trackable node. A count other than "0" or "1" also
                                            // loads nothing.
                                            if (count == "0")
                                            {
                                                continue;
                                            }
                                            else if (count == "1")
                                            {
                                                foreach (XmlNode childItem in typeChildItem.ChildNodes)
                                                {
                                                    // A copy for each iteration, so each asynchronous
                                                    // callback keeps its own node.
                                                    XmlNode tempChildItem = childItem;

                                                    if (!string.IsNullOrEmpty(tempChildItem.InnerText))
                                                    {
                                                        // Initialize runs once for each non-empty model
                                                        // entry. Its completion callback loads the prefab,
                                                        // passing the element's text and its name attribute.
                                                        ResourceManagerInstance.Initialize("StreamingAssets.unity3d", () =>
                                                        {
                                                            //从资源管理中获取
                                                           
                                                            ResourceManagerInstance.LoadPrefab(tempChildItem.InnerText, ((XmlElement)tempChildItem).GetAttribute("name"),
                                                            (objs) =>
                                                            {
                                                                if (objs.Length == 0)
                                                                {
                                                                    return;
                                                                }
                                                                GameObject childPrefab = objs[0] as GameObject;
                                                                GameObject prefab = GameObject.Instantiate(childPrefab);//预设体实例化
                                                                // GameObject.Find only sees active objects, so the
                                                                // object named in the parent attribute must exist
                                                                // and be active when this callback runs.
                                                                prefab.transform.parent = GameObject.Find(((XmlElement)tempChildItem).GetAttribute("parent")).transform;

                                                                //添加缩放控制器
                                                                prefab.gameObject.AddComponent<ScaleControl>();

                                                                // Every model gets a uniform 0.08 scale and is then
                                                                // hidden. All child renderers and colliders,
                                                                // inactive ones included, are disabled, so the model
                                                                // neither shows nor receives hits until they are
                                                                // enabled again.
                                                                prefab.transform.localScale = new Vector3(0.08f, 0.08f, 0.08f);

                                                                Renderer[] rs = prefab.GetComponentsInChildren<Renderer>(true);
                                                                Collider[] cs = prefab.GetComponentsInChildren<Collider>(true);

                                                                foreach (Renderer render in rs)
                                                                {
                                                                    render.enabled = false;
                                                                }

                                                                foreach (Collider col in cs)
                                                                {
                                                                    col.enabled = false;
                                                                }


                                                            });
                                                        });
                                                    }
                                                }
                                            }

                                            break;
                                        case "Mp4s":
                                            if (!string.IsNullOrEmpty(typeChildItem.InnerText))
                                            {
                                                string bookMp4Count = ((XmlElement)typeChildItem).GetAttribute("count");
                                                if (bookMp4Count == "0")
                                                {
                                                    continue;
                                                }
                                                else if (bookMp4Count == "1")
                                                {

                                                    // Each child element of Mp4s adds its own
                                                    // EnterPriseTrackableEventHandler and
                                                    // TurnOffBehaviour and its own video panel under the
                                                    // same trackable.
                                                    foreach (XmlNode childItem in typeChildItem.ChildNodes)
                                                    {
                                                        bitem.gameObject.AddComponent<EnterPriseTrackableEventHandler>();
                                                        bitem.gameObject.AddComponent<TurnOffBehaviour>();
                                                        bitem.gameObject.name = bitem.TrackableName;
                                                        GameObject videoPanel = GameObject.Instantiate(VideoPlan.gameObject);
                                                        videoPanel.transform.parent = bitem.transform;
                                                        videoPanel.transform.FindChild("VideoCamera/BookVideoPlane/Loading").transform.localPosition = new Vector3(0.6f, 1f, 1.24f);
                                                        // The plane gets VideoPlan's name, "_" and the
                                                        // trackable name, e.g. "VideoPlan" and "p1" give
                                                        // "VideoPlan_p1", so each trackable's plane has its
                                                        // own name.
                                                        videoPanel.transform.FindChild("VideoCamera/BookVideoPlane").name = VideoPlan.name + "_" + bitem.name;
                                                        videoPanel.transform.FindChild("VideoCamera").transform.GetChild(0).transform.localScale = new Vector3(0.52f, 0.1f, 0.3f);
                                                        //视频列表先到时，播放器在这里才有
                                                        UnitySingleton<ChangePlayVideoComand>.GetInstance().ChangeBookVideoAllInfo(BookPlayVideo.GetMediaPlayerCtrl());
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // An empty Mp4s element sets isVudio and greys the
                                                // 选择视频 button in both the vertical and horizontal
                                                // menus with a rich-text colour tag.
                                                isVudio = true;
                                                GameObject.Find("Canvas/VerticalUI/MenuPanel/Buttons/Button_0").transform.GetComponent<Text>().text = "<color=#828282FF>选择视频</color>";
                                                transform.FindChild("HerizontalUI/MenuPanel/Buttons/Button_0").transform.GetComponent<Text>().text = "<color=#828282FF>选择视频</color>";

                                            }
                                            break;
                                    }
                                }
                }
            }

        });
    }
  
  
    /// <summary>
    /// The choice between loading and downloading rests on the XML file alone. If dateSavePath
    /// already holds xmlName, LoadResource runs at once without checking for the .dat; otherwise
    /// both files are downloaded.
    /// </summary>
    private void GetDataSet()
    {

        if (!Directory.Exists(dateSavePath))
        {
            Directory.CreateDirectory(dateSavePath);
            Debug.Log(dateSavePath);
        }
        if (File.Exists(dateSavePath + xmlName))
        {
            Debug.Log("Load !" + !File.Exists(dateSavePath + xmlName));
            LoadResource(xmlName);

        }
        else
        {
            Debug.Log("Start Down!");
            StartCoroutine(DownLoadDate(dataUrl, xmlUrl));

        }
    }

    /// <summary>
    /// Downloads the .dat and then the .xml, one after the other. If either fails nothing is
    /// written and LoadResource is not called, so the next GetDataSet tries both again. On success
    /// both files are saved under dateSavePath before loading.
    /// </summary>
    IEnumerator DownLoadDate(string dataUrl, string xmlUrl)
    {
        WWW data = new WWW(dataUrl);

        yield return data;

        WWW xml = new WWW(xmlUrl);

        yield return xml;
        Debug.Log(data.size + "  保存xml++++++  " + xml.size);

        if (!string.IsNullOrEmpty(data.error) || !string.IsNullOrEmpty(xml.error))
        {
            yield break;
        }
        File.WriteAllBytes(dateSavePath + Path.GetFileName(dataUrl), data.bytes);
        File.WriteAllBytes(dateSavePath + Path.GetFileName(xmlUrl), xml.bytes);
        
        LoadResource(Path.GetFileName(xmlUrl));
    }


}

#endregion
