/*
 * Collects demo actions for the framework's managers: batch and resumable downloads, HTTP GET and
 * POST, file upload, timers, microphone recording, SQLite inserts, asset-bundle prefabs, DOTween
 * panels and a Vuforia dataset driven by an XML config. Nearly every result (progress text,
 * response bodies, errors) goes through UpdateMessage into the message field, and most are also
 * logged with Util.Log. Start registers OnClickMessage, so the command OnClick sends returns
 * through OnMessage. Recording, StopRecord and PlayRecord share clip, timerInfo and index, and
 * playback calls StopRecord first so the timer is removed and the microphone is ended before the
 * clip plays.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using BestHTTP;
using DG.Tweening;
using Mono.Data.Sqlite;
using Assets.SelfCreated.Scripts.Framework.Core;
using Assets.SelfCreated.Scripts.Framework.Interfaces;
using Assets.SelfCreated.Scripts.Manager.Interface;
using Assets.SelfCreated.Scripts.Utility;
using System.IO;
using Vuforia;

public class test : View, ITimerBehaviour
{
    /// <summary>
    /// Names of the three messages that Start unregisters for this view.
    /// </summary>
    private List<string> messageList = new List<string>() { "UpdateDownload", "UpdateProgress", "UpdateMessage" };
    //采样率
    private const int samplingRate = 44100;
    public GameObject uiPanel;
    public GameObject uiMessage;
    /// <summary>
    /// Shared by PlayerUiAnimation and PlayerShowMessage, so toggling one panel also flips the
    /// direction the other plays next.
    /// </summary>
    private bool IsEnter = true;
    private string message;
    /// <summary>
    /// Tick counter raised by TimerUpdate and reset to 0 by StopRecord.
    /// </summary>
    private int index;
    private AudioClip clip;
    /// <summary>
    /// Holds the timer Recording registered, so StopRecord stops and removes that same instance.
    /// </summary>
    private TimerInfo timerInfo;
	// Use this for initialization
	void Start () {
        // Lets the OnClickMessage command sent by OnClick reach OnMessage.
        RegisterMessage(this, new List<string>() { "OnClickMessage" });
        //===当前场景注销消息通知
        RemoveMessage(this, messageList);
	}

    public AudioClip audio;
	
	// Update is called once per frame
	void Update () {
	}

    /// <summary>
    /// Overwrites the previous status text; every callback below reports through here.
    /// </summary>
    private void UpdateMessage(string message)
    {
        this.message = message;
    }

    /// <summary>
    /// 应用程序获取焦点
    /// </summary>
    public void ApplicationFocus()
    {
        // Registers the ApplicationFocusConstroller command type with the facade under the name
        // FocusMessage.
        facade.RegisterCommand("FocusMessage",typeof(ApplicationFocusConstroller));
    }

    public void PlayBackgroundAudio()
    {
        SoundManagerInstance.PlayBacksound("SelfCreated/Audios/游戏LOOP", true);

    }

    /// <summary>
    /// 开始下载更多内容
    /// </summary>
    public void BeginDownLoadMoreFiles()
    {
        // List order matters: each URL's position becomes its event index, 0 through 4.
        var urlList = new List<string> { 
            ServerAPI.Url + "/StreamingAssets/StreamingAssets.manifest",
            ServerAPI.Url + "/StreamingAssets/StreamingAssets.unity3d",
            ServerAPI.Url + "/StreamingAssets/testmodel/testproject/testassetbundle/test_asset.unity3d",
            ServerAPI.Url + "/StreamingAssets/testmodel/testproject/testassetbundle/test_asset.unity3d.manifest",
            ServerAPI.Url + "/Musics/Panic.mp3"//大文件
        };
        BeginDownload(urlList);
    }

    private void BeginDownload(List<string> urlList)
    {
        List<ThreadEventModel> downloadInfoList = new List<ThreadEventModel>();
        for (int i = 0; i < urlList.Count; i++)
        {
            // Each model gets the URL, a file name taken from the URL, and its position in the
            // list.
            ThreadEventModel eventModel = new ThreadEventModel(urlList[i], Util.GetFileNameByUrl(urlList[i]), i);
            downloadInfoList.Add(eventModel);
        }
        // Hands the whole batch over in one call; both callbacks only log the text and show it.
        ThreadManagerInstance.AddEvent(downloadInfoList, OnCompleted, OnProgressCalBack);
    }

    /// <summary>
    /// 开始下载文件
    /// </summary>
    public void BeginDownloadFiles()
    {
        //===如果是暂停状态
        if (GameObject.Find("1").transform.GetChild(0).GetComponent<Text>().text == "暂停")
        {
            //===设置暂停状态
            GameObject.Find("1").transform.GetChild(0).GetComponent<Text>().text = "继续";
            //===请求暂停
            NetworkManagerInstance.PauseDownload();
        }
        else if (GameObject.Find("1").transform.GetChild(0).GetComponent<Text>().text == "继续")
        {
            //===设置暂停状态
            GameObject.Find("1").transform.GetChild(0).GetComponent<Text>().text = "暂停";
            //===请求继续
            NetworkManagerInstance.ContinueDownload();
        }
        else
        {
            //===设置暂停状态
            GameObject.Find("1").transform.GetChild(0).GetComponent<Text>().text = "暂停";
            // The local file name is derived from the same URL that is downloaded.
            NetworkManagerInstance.DownloadFile(ServerAPI.Url + "/Resources/5.zip", Assets.SelfCreated.Scripts.ConstDefine.FileType.MapPackage, Util.GetFileNameByUrl(ServerAPI.Url + "/Resources/5.zip"));
        }
    }


    /// <summary>
    /// 开始下载小文件
    /// </summary>
    public void BeginDownloadSmallFiles()
    {
        // The first callback turns the response body into a sprite; the second only shows the
        // response text.
        NetworkManagerInstance.SendGetType(ServerAPI.Url + "/Pictures/浏览器中打开.png", null, (message) =>
        {
            var response = (HTTPResponse)message.Body;
            // The rect spans the whole texture, and the 0.5, 0.5 pivot centres the sprite.
            Sprite sp = Sprite.Create(response.DataAsTexture2D, new Rect(0, 0, response.DataAsTexture2D.width, response.DataAsTexture2D.height), new Vector2(0.5F, 0.5F));
            GameObject.Find("Image").GetComponent<UnityEngine.UI.Image>().sprite = sp;
            UpdateMessage("GET请求：实例化图片");
            Util.Log("GET请求：" + response.DataAsTexture2D);
        }, (message) =>
        {
            var response = (HTTPResponse)message.Body;
            UpdateMessage("GET请求：" + response.DataAsText);
            Util.Log("GET请求：" + response.DataAsText);

        });
    }



    private void OnProgressCalBack(string obj)
    {
        Util.Log(obj);
        UpdateMessage(obj);
    }

    private void OnCompleted(string obj, ThreadEventModel model)
    {
        Util.Log(obj);
        UpdateMessage(obj);
    }

    public void OnClick()
    {
        // OnClickMessage was registered in Start, so this body text comes back to OnMessage and is
        // shown.
        facade.SendMessageCommand("OnClickMessage","点击事件");
    }

    /// <summary>
    /// Body is converted with ToString, so a message with a null body throws here.
    /// </summary>
    public override void OnMessage(IMessage message)
    {
        Util.Log(message.Body.ToString());
        UpdateMessage(message.Body.ToString());
    }

    /// <summary>
    /// 开始启动计时器事件
    /// </summary>
    public void BeginStartTimerInvoke()
    {
        TimerManagerInstance.AddTimerEvent(new TimerInfo(this));
    }


    public void TimerUpdate()
    {
        // index += 1 yields the new value, so the first tick logs and shows 计时器1.
        Util.Log("计时器" + (index += 1));
        UpdateMessage("计时器" + index);
    }

    public void LoadScene() {
        // Needs a LoadingSenceView on this same GameObject; without one, GetComponent returns null
        // and the next line throws.
        var loadMap = GetComponent<LoadingSenceView>();
        loadMap.LoadScene("VideoScannerImageForiPad", "VideoScanner");
    }

    /// <summary>
    /// 与服务器交互
    /// </summary>
    public void InteractiveToServer()
    {
        //GET请求
        var nManager=NetworkManagerInstance;
        var url=ServerAPI.Url + "/open/maoyan/v1/movie/76365/shows.json";
        // The ct value is passed exactly as written, already percent-encoded, together with a
        // fixed date string.
        var parms=new Dictionary<string,string>(){
            {"ct","%E5%8C%97%E4%BA%AC" },
            {"dt","2016-03-10" },
        };
        // The POST below is sent straight after this call, not from inside the GET callbacks, so
        // the two exchanges overwrite the same message field.
        nManager.SendGetType(url, parms, (message) => {
            var response = (HTTPResponse)message.Body;
            UpdateMessage("GET请求：" + response.DataAsText);
            Util.Log("GET请求：" + response.DataAsText);
        }, (message) => {
            var response = (HTTPResponse)message.Body;
            UpdateMessage("GET请求：" + response.DataAsText);
            Util.Log("GET请求：" + response.DataAsText);
        });
        //POST请求
        NetworkManagerInstance.SendPostType(ServerAPI.Url + "/Handler1.ashx", null, null,(message) => {
            var response = (HTTPResponse)message.Body;
            UpdateMessage("Post请求：" + response.DataAsText);
            Util.Log("Post请求：" + response.DataAsText);
        }, (message) => {
            var response = (HTTPResponse)message.Body;
            UpdateMessage("Post请求：" + response.DataAsText);
            Util.Log("Post请求：" + response.DataAsText);
        });
    }

    /// <summary>
    /// 加载资源
    /// </summary>
    public void LoadResource()
    {
        // The prefab is requested only inside Initialize's completion callback, after the manifest
        // bundle named here has been set up.
        ResourceManagerInstance.Initialize("StreamingAssets.unity3d", delegate() { 
            ResourceManagerInstance.LoadPrefab("test_asset.unity3d", "3D",delegate(UnityEngine.Object[] objs) {
                // An empty result stops here; if the first object is not a GameObject, the cast
                // gives null and Instantiate throws.
                if (objs.Length == 0)
                { 
                    return;
                }
                var cube = objs[0] as GameObject;
                GameObject instance = Instantiate(cube);
            });
        });
    }

    public void PlayerUiAnimation()
    {
        // When IsEnter is true the tween plays forward; otherwise it plays backwards, and the flag
        // flips either way.
        if (IsEnter)
        {
            var dotween = uiPanel.GetComponent<DOTweenAnimation>();
            dotween.DOPlayForward();
            IsEnter = false;
        }
        else
        {
            var dotween = uiPanel.GetComponent<DOTweenAnimation>();
            dotween.DOPlayBackwards();
            IsEnter = true;
        }
    }

    public void PlayerShowMessage()
    {
        if (IsEnter)
        {
            var dotween = uiMessage.GetComponent<DOTweenAnimation>();
            dotween.DOPlayForward();
            IsEnter = false;
        }
        else
        {
            var dotween = uiMessage.GetComponent<DOTweenAnimation>();
            dotween.DOPlayBackwards();
            IsEnter = true;
        }
    }


    private IEnumerator UploadFileCoroutine(string path) { 
        // WWW reads the path, which may be a local file or a URL, and the coroutine resumes only
        // after the bytes are available.
        var w = new WWW(path);
        yield return w;
        // The file name taken from the path becomes the upload name on the server.
        NetworkManagerInstance.UploadFile(ServerAPI.Url + "/Scripts/UploadFile.ashx",w.bytes,Path.GetFileName(path),message=> {
            Util.Log(message.Body.ToString());
            UpdateMessage(message.Body.ToString());
        });
    }

    /// <summary>
    /// 上传文件
    /// </summary>
    public void UploadFile()
    {
        // UpdateMessage is one of the names this view unregistered in Start.
        facade.SendMessageCommand("UpdateMessage", "开始上传内容");
        
        // Uploads the zip found at Util.GetRelativePath() plus testmodel/testproject/other/3.zip.
        StartCoroutine(UploadFileCoroutine(Util.GetRelativePath() + "testmodel/testproject/other/3.zip"));
    }

    /// <summary>
    /// 清理内存
    /// </summary>
    public void ClearMemory()
    {
        Util.ClearMemory();
        // Shows the BestHTTP cache size measured right after Util.ClearMemory.
        UpdateMessage(BestHTTP.Caching.HTTPCacheService.GetCacheSize().ToString());
    }

    /// <summary>
    /// 录制音频
    /// </summary>
    public void Recording()
    {
        string[] devices;
        devices = Microphone.devices;
        // With no microphone the method reports and returns, so clip and timerInfo keep their
        // earlier values.
        if (devices.Length == 0)
        {
            Util.Log("没有找到录音组件");
            UpdateMessage("没有找到录音组件");
            return;
        }
        else {
            Util.Log("录音时长为30秒");
            UpdateMessage("录音时长为30秒");
        }
        // Passing null means the default device; any recording still running there is stopped
        // before the new one starts.
        Microphone.End(null);
        // With looping off, the recording ends by itself after 30 seconds at 44100 samples per
        // second.
        clip = Microphone.Start(null, false, 30, samplingRate);
        timerInfo = new TimerInfo(this);
        TimerManagerInstance.AddTimerEvent(timerInfo);
    }

    /// <summary>
    /// 结束录音
    /// </summary>
    public void StopRecord()
    {
        // If Recording never got past its device check, timerInfo may still be null at this point.
        TimerManagerInstance.StopTimerEvent(timerInfo);
        TimerManagerInstance.RemoveTimerEvent(timerInfo);
        index = 0;
        float recordTime;
        int recordingPosition = Microphone.GetPosition(null);
        // GetPosition counts samples, so a position of 22050 gives 22050 / 44100 = 0.5 s; once the
        // 30 s limit has stopped the device, the full 30 is assumed.
        if (Microphone.IsRecording(null))
            recordTime = (float)recordingPosition / (float)samplingRate;
        else
            recordTime = 30;
        Microphone.End(null);
        // A recording under one second only produces a notice; the clip is kept.
        if (recordTime < 1.0f)
        {
            Util.Log("录音时长短");
            UpdateMessage("录音时长短");
        }
    }

    /// <summary>
    /// 播放录音
    /// </summary>
    public void PlayRecord()
    {
        // StopRecord runs first so the microphone is ended before the clip plays at the world
        // origin.
        StopRecord();
        AudioSource.PlayClipAtPoint(clip, Vector3.zero);
    }

    /// <summary>
    /// 插入数据
    /// </summary>
    public void Insert()
    {
        // Enum members are stored as their integer values written as strings, and each insert gets
        // a new Guid as ResourceId.
        SqlManagerInstance.Insert(new ResourceTable { IsDelete="0",ResourceClassifyId = Convert.ToInt32(ResourceClassifyEnum.首页).ToString(),ResourceId=Guid.NewGuid().ToString(),
        ResourceLocationUrl="Home/Banner/1234.png",ResourceNetworkUrl="网络图片地址",ResourceModleId = Convert.ToInt32(ResourceModleEnum.首页Banner).ToString(),
        ResourceTypeId=Convert.ToInt32(ResourceTypeEnum.png).ToString()});
        // Queries by the network URL just inserted; list[0] throws if nothing matches.
        var list=SqlManagerInstance.GetTableInfos(new ResourceTable {ResourceNetworkUrl="网络图片地址"});
        Util.Log(list[0].ResourceNetworkUrl);
    }

    private IEnumerator LoadAudio(string path)
    {
        WWW www = new WWW(path);
        yield return www;
        // Each call adds another looping AudioSource to this GameObject.
        AudioSource audio = this.gameObject.AddComponent<AudioSource>();
        audio.clip = www.audioClip;
        audio.loop = true;
        audio.Play();
    }

    public void GetMd5()
    {
        // Logs the uppercased MD5 of a file under Util.DataPath as a warning.
        Util.LogWarning(Util.GetMD5ByFile(Util.DataPath+"resource/Movie_XLTFN/audio/1.mp3").ToUpper());
    }

    /// <summary>
    /// 加载Vuforia XML配置
    /// </summary>
    public void LoadVuforiaXml()
    {
        // The config is loaded once and shared by every trackable callback below.
        var xdoc = XmlManagerInstance.LoadResoucePathXml(Util.DataPath + "resource/Book_XXNALS/TargetConfig.xml");
        // Each call adds another SDCardDataSetLoader component.
        SDCardDataSetLoader sdLoader=this.gameObject.AddComponent<SDCardDataSetLoader>();
        sdLoader.LoadDataSet("book_xiao_xian_nv_ai_li_si.xml",trackables=> {
            foreach (var trackable in trackables)
            {
                // Root/Type is read from the same document for every trackable, so all of them
                // pass this check or none do.
                if (XmlManagerInstance.LoadResoucePathXmlByName(xdoc, "Root/Type").InnerText.Trim() == "5")
                {
                    // The node path is Root/ImageTarget followed directly by the trackable's name;
                    // if a child element such as BackgroundMusic is missing, the indexer gives
                    // null and InnerText throws.
                    var node = XmlManagerInstance.LoadResoucePathXmlByName(xdoc, "Root/ImageTarget" + trackable.TrackableName);
                    if (!string.IsNullOrEmpty(node["BackgroundMusic"].InnerText))
                    {
                        StartCoroutine(LoadAudio(Util.GetRelativePath()+ "resource/Book_XXNALS/audio/" + node["BackgroundMusic"].InnerText));
                    }

                    if (!string.IsNullOrEmpty(node["Music"].InnerText))
                    { 
                    }

                    if (!string.IsNullOrEmpty(node["Modle"].InnerText))
                    {
                        // Initialize is called again for every trackable that names a model.
                        ResourceManagerInstance.Initialize("StreamingAssets.unity3d", delegate () {
                            ResourceManagerInstance.LoadPrefab(node["Modle"].InnerText, "3D", delegate (UnityEngine.Object[] objs)
                            {
                                if (objs.Length == 0)
                                {
                                    return;
                                }
                                var cube = objs[0] as GameObject;
                                GameObject instance = Instantiate(cube);
                                // Parenting the model to the trackable makes it follow the target;
                                // the local scale is then reset to 1.
                                instance.transform.parent = trackable.transform;
                                instance.transform.localScale = new Vector3(1f, 1f, 1f);
                            });
                        });
                    }
                    if (!string.IsNullOrEmpty(node["Image"].InnerText))
                    { 
                        
                    }
                }
            }
        });
    }

    public void InsertTo()
    {
        // Inserts one folder record with fixed demo values.
        SqlManagerInstance.InsertForlderData(new ForlderDataModel { ForlderName = "111", ResourceName = "sdfdsdfdsf", UpdateTime = "ddddd" });
    }
}
