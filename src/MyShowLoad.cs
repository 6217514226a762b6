/*
 * Builds the AR viewing scene for one piece of content whose id, text, title and image name are
 * read from PlayerPrefs in Start. LoadResource loads the Vuforia data set named after the content
 * id and, for every trackable it returns, registers this object as the tracking handler. It then
 * reads the content's TargetConfig.xml to attach a model from the asset bundle, load a recording
 * and load background music. The audio clips are only assigned when loading finishes;
 * OnTrackableStateChanged starts both sources when a target is found and stops them when it is
 * lost unless isLostPlay is set. Instance is set in Start so other code can reach the last started
 * loader.
 */
using Assets.SelfCreated.Scripts.Framework.Core;
using Assets.SelfCreated.Scripts.Utility;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

public class MyShowLoad : View, ITrackableEventHandler
{
    public static MyShowLoad Instance;
    string XmlPath;
    string ContentId;
    public AudioClip RecordAudio;
    public AudioSource RecordAudioSource;
    public bool isLostPlay = false;
    public Text VerText;
    public Text HorText;
    public GameObject ModelParent;
    public GameObject VerUI;
    public GameObject HorUI;
    public string ImageName;
    public AudioSource BGMAS;
    public Text HorContentNameText;
    public Text VerContentNameText;
    // Use this for initialization
    void Start()
    {
        Instance = this;
        XmlPath = PlayerPrefs.GetString(PlayerPrefsEnum.XmlName.ToString());
        ContentId = PlayerPrefs.GetString(PlayerPrefsEnum.ContentId.ToString());
        VerText.text = PlayerPrefs.GetString(PlayerPrefsEnum.WenZi.ToString(), string.Empty);
        HorText.text = PlayerPrefs.GetString(PlayerPrefsEnum.WenZi.ToString(), string.Empty);
        HorContentNameText.text = PlayerPrefs.GetString(PlayerPrefsEnum.MyShowContentTitle.ToString(), string.Empty);
        VerContentNameText.text = PlayerPrefs.GetString(PlayerPrefsEnum.MyShowContentTitle.ToString(), string.Empty);
        // Both text fields start hidden even though their text is already filled in.
        VerText.gameObject.SetActive(false);
        HorText.gameObject.SetActive(false);
        ImageName = PlayerPrefs.GetString(PlayerPrefsEnum.ImageName.ToString());
        // Only HorUI is hidden here; ChangeUI toggles both, so if VerUI starts active each call
        // swaps which layout is shown.
        HorUI.SetActive(false);
        LoadResource(ContentId + ".xml");
    }
    public void ChangeUI()
    {
        VerUI.SetActive(!VerUI.activeSelf);
        HorUI.SetActive(!HorUI.activeSelf);
    }
    /// <summary>
    /// 返回按钮
    /// </summary>
    public void BackButtonOnClick()
    {
        Application.LoadLevel("MainScene");
    }
    /// <summary>
    /// 加载资源
    /// </summary>
    /// <param name="xmlName"></param>
    public void LoadResource(string xmlName)
    {
        // The config path is built from ContentId, not from xmlName, so the same TargetConfig.xml
        // is used whatever data set name is passed.
        XmlDocument xdoc = XmlManagerInstance.LoadResoucePathXml(Util.DataPath + "resource/" + ContentId + "/TargetConfig.xml");
        var loader = gameObject.AddComponent<SDCardDataSetLoader>();
        loader.LoadDataSet(xmlName, (trackables) =>
        {
            var trs = new List<GameObject>();
            trs.Clear();
            foreach (var trackable in trackables)
            {
                trackable.gameObject.name = trackable.TrackableName;
                trackable.RegisterTrackableEventHandler(this);
                // Every trackable reads the same Root/ImageTarget1 node, so all targets in the
                // data set get the same model and audio settings.
                var node = XmlManagerInstance.LoadResoucePathXmlByName(xdoc, "Root/ImageTarget1");
                // The Modles, Musics and BackgroundMusic elements must exist in the node, because
                // indexing a missing one gives null and the InnerText call then throws.
                if (!string.IsNullOrEmpty(node["Modles"].InnerText))
                {
                    // The model is loaded only after the asset bundle manager finishes
                    // initialising, so it appears some time after the trackable is set up.
                    ResourceManagerInstance.Initialize("StreamingAssets.unity3d", () =>
                    {
                        // The bundle asset name is the file name without its extension, e.g.
                        // "cat.prefab" gives "cat"; the name must contain a dot or Substring
                        // throws.
                        string reslutname = node["Modles"].FirstChild.InnerText.Substring(0, node["Modles"].FirstChild.InnerText.LastIndexOf("."));
                        ResourceManagerInstance.LoadPrefab(node["Modles"].FirstChild.InnerText, reslutname, (objs) =>
                        {
                            // An empty result adds nothing to the trackable and leaves it without
                            // a model.
                            if (objs.Length <= 0)
                            {
                                return;
                            }
                            var prefab = objs[0] as GameObject;
                            // The model is placed under an instance of ModelParent, and
                            // ScaleControl goes on that parent, so scaling acts on the wrapper
                            // rather than on the model itself.
                            var parent = Instantiate(ModelParent);
                            parent.transform.SetParent(trackable.transform.gameObject.transform, false);
                            parent.transform.localPosition = new Vector3(0, 0, 0);
                            var model = Instantiate(prefab);
                            trackable.gameObject.AddComponent<DefaultTrackableEventHandler>();
                            model.transform.SetParent(parent.transform, false);
                            //变形
                            parent.transform.localScale = new Vector3(1, 1, 1);
                            parent.transform.localRotation = new Quaternion(0, 180, 0, 0);
                            model.transform.localPosition = new Vector3(0, 0, 0);
                            parent.gameObject.AddComponent<ScaleControl>();
                            var renderers = model.GetComponentsInChildren<Renderer>(true);
                            var colliders = model.GetComponentsInChildren<Collider>(true);
                        });
                    });
                }
                if (!string.IsNullOrEmpty(node["Musics"].InnerText))
                {
                    //如果有标记就代表是循环播放
                    if (!string.IsNullOrEmpty(node["Musics"].FirstChild.Attributes["isLoop"].Value))
                    {
                        RecordAudioSource.loop = bool.Parse(node["Musics"].FirstChild.Attributes["isLoop"].Value);
                    }
                    //读取XML
                    if (!string.IsNullOrEmpty(node["Musics"].FirstChild.Attributes["loastPlay"].Value))
                    {
                        //读取逻辑中是否是消失就继续播放
                        isLostPlay = bool.Parse(node["Musics"].FirstChild.Attributes["loastPlay"].Value);
                    }
                    // The recording is read from the content folder, e.g.
                    // DataPath/resource/<ContentId>/voice.mp3.
                    var path = Util.DataPath + "resource/" + ContentId + "/" + node["Musics"].FirstChild.InnerText;
                    StartCoroutine(LoadMp3(path));
                }
                if (!string.IsNullOrEmpty(node["BackgroundMusic"].InnerText))
                {
                    var path = node["BackgroundMusic"].InnerText;
                    // The background music sits in a folder named after the file, e.g. "song.mp3"
                    // is read from DataPath/resource/expression/song/song.mp3.
                    var reslutname = path.Substring(0, path.LastIndexOf("."));
                    var location = Util.DataPath + "resource/expression/" + reslutname + "/" + path;
                    StartCoroutine(LoadBackgroundMusic(location));
                }
            }
        });
    }
    /// <summary>
    /// 识别到时播放录音和背景音乐，丢失时停止（isLostPlay 时继续播放）
    /// </summary>
    public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
    {
        if (newStatus == TrackableBehaviour.Status.DETECTED || newStatus == TrackableBehaviour.Status.TRACKED ||
            newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
        {
            RecordAudioSource.Play();
            BGMAS.Play();
        }
        else if (!isLostPlay)
        {
            RecordAudioSource.Stop();
            BGMAS.Stop();
        }
    }
    IEnumerator LoadMp3(string path)
    {
        var mp3Www = new WWW("file://" + path);
        yield return mp3Www;
        // Clips are only assigned here; OnTrackableStateChanged plays them.
        if (mp3Www.isDone)
        {
            RecordAudio = mp3Www.audioClip;
            RecordAudioSource.clip = RecordAudio;
        }
    }
    IEnumerator LoadBackgroundMusic(string path)
    {
        var BGMWww = new WWW("file://" + path);
        yield return BGMWww;
        if (BGMWww.isDone)
        {
            BGMAS.clip = BGMWww.audioClip;
            // Background music always loops, unlike the recording, whose loop flag comes from the
            // XML.
            BGMAS.loop = true;
        }
    }
}
