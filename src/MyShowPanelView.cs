/*
 * Drives the panel for creating a show or joining one by invite code. Creating only stores a fresh
 * GUID as the content id and opens step 1_1. An accepted invite code leads a chain of calls:
 * server lookup, QCAR dat/xml download if missing, then LoadConfigXml fetching TargetConfig.xml,
 * then BeginDownload reading it for MD5s and queuing the file downloads with
 * ThreadManagerInstance. The download callbacks only set isOk, Showloding and Context. Update
 * polls those fields each frame to refresh the loading indicator or load the MyShowScan scene, so
 * each step runs only after the previous one has written its files.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Assets.SelfCreated.Scripts.Framework.Core;
using Assets.SelfCreated.Scripts.Framework.Interfaces;
using Assets.SelfCreated.Scripts.Utility;
using BestHTTP;
using LitJson;
using QuavaVan;
using UnityEngine;
using UnityEngine.UI;

public class MyShowPanelView : View
{
    /// <summary>
    /// Set in Start, or replaced by InvitGoSence when no active panel exists.
    /// </summary>
    public static MyShowPanelView Instance;
    /// <summary>
    /// Remote TargetConfig.xml address of the last accepted invite code, also read by the QCAR
    /// download step.
    /// </summary>
    public static string ConfigUrl = string.Empty;
    /// <summary>
    /// Emptied by ScanButtonOnClick and filled with five URLs on a successful code lookup.
    /// BeginDownload later turns each URL into one download job.
    /// </summary>
    private List<string> DownLoadUrList = new List<string>();
    private string dataUrl;
    private string dateSavePath = string.Empty;
    private string EffectId;
    private string LocalPath = string.Empty;
    private bool isStop = true;
    private string xmlUrl;
    private string Context;
    private string ContentId;
    private bool isOk;
    private bool Showloding;
    /// <summary>
    /// True while queued downloads are running. It is set by BeginDownload and cleared when the
    /// user cancels the loading indicator, and Update only watches download progress while it is
    /// true.
    /// </summary>
    public static bool isLading;
    /// <summary>
    /// Maps a resource file name to the md5 attribute read from TargetConfig.xml; BeginDownload
    /// looks names up here to pass an md5 to each job.
    /// </summary>
    private Dictionary<string, string> ResourceMD5 = new Dictionary<string, string>();
    private string WenZi;

    /// <summary>
    /// Set when BeginDownload has no URLs, so that the next Update loads the scan scene directly.
    /// </summary>
    private bool isLoadCompent;
    private void Start()
    {
        Instance = this;
    }

    public void ReturnToMain()
    {
        BottomBarPanleView.Instance.ReturnMainPanle();
    }

    /// <summary>
    /// The GUID becomes the content id that the creation steps read from PlayerPrefs; without a
    /// stored user the login panel opens instead.
    /// </summary>
    public void CreatButtonOnClick()
    {
        TipsPlanelView.Instance.HideAllTips();
        var user = PlayerPrefs.GetString(PlayerPrefsEnum.User.ToString(), string.Empty);
        if (!string.IsNullOrEmpty(user))
        {
            string strKey = Guid.NewGuid().ToString();
            PlayerPrefs.SetString(PlayerPrefsEnum.ContentId.ToString(), strKey);
            PlayerPrefs.Save();
            ContextManager.Instance.Push(MyShowStep1_1PanelContext.Instance);
        }
        else
        {
            ContextManager.Instance.Push(LoginPanelContext.Instance);
        }
    }

    public static void InvitGoSence()
    {
        // Reuses the panel only when it is active in the hierarchy; otherwise a bare GameObject
        // carrying this component runs the scan flow.
        if (Instance != null && Instance.gameObject.activeInHierarchy)
        {
            Instance.ScanButtonOnClick();
        }
        else
        {
            Instance = new GameObject("MyShowPanelView").AddComponent<MyShowPanelView>();
            Instance.ScanButtonOnClick();
        }
    }

    public void ScanButtonOnClick()
    {
        var user = PlayerPrefs.GetString(PlayerPrefsEnum.User.ToString(), string.Empty);
        if (!string.IsNullOrEmpty(user))
        {
            // A fresh list keeps URLs from an earlier invite code from being downloaded again.
            DownLoadUrList = new List<string>();
            var tishiText = new Dictionary<string, string>();
            tishiText["TipsName"] = "InputInviteCodeTip";
            TipsPlanelView.Instance.ShowTips(tishiText, null, null, InputInviteCodeCancle, OnInputInviteCodeSure);
        }
        else
        {
            ContextManager.Instance.Push(LoginPanelContext.Instance);
        }
    }

    /// <summary>
    /// Clears and refocuses the code field before hiding the prompt, so a reopened prompt starts
    /// empty.
    /// </summary>
    private void InputInviteCodeCancle(GameObject CodeInPut)
    {
        CodeInPut.GetComponent<InputField>().text = string.Empty;
        CodeInPut.GetComponent<InputField>().Select();
        TipsPlanelView.Instance.HideAllTips();
    }

    private void OnInputInviteCodeSure(GameObject CodeInput)
    {
        // Cancelling this or any later loading indicator clears isLading, which stops Update from
        // reacting to download progress.
        ShowLoadingConstroller.Instance.Execute(
            new Message(Assets.SelfCreated.Scripts.Framework.Core.Message.MessageType.Start, Context), delegate
            {
                isLading = false;
                ShowLoadingConstroller.Instance.Execute(
                    new Message(Assets.SelfCreated.Scripts.Framework.Core.Message.MessageType.Stop), null);
            });
        var code = CodeInput.GetComponent<InputField>().text;
        if (string.IsNullOrEmpty(code))
        {
            return;
        }
        CodeInput.GetComponent<InputField>().text = string.Empty;
        ShowLoadingConstroller.Instance.Execute(
            new Message(Assets.SelfCreated.Scripts.Framework.Core.Message.MessageType.Start, "正在验证邀请码"), delegate
            {
                isLading = false;
                ShowLoadingConstroller.Instance.Execute(
                    new Message(Assets.SelfCreated.Scripts.Framework.Core.Message.MessageType.Stop), null);
            });
        // The lookup is keyed by the invite code and the stored user name; the reply is parsed as
        // JSON with code, msg and data fields.
        NetworkManagerInstance.GetMyShowContentByCode(code,
            PlayerPrefs.GetString(PlayerPrefsEnum.User.ToString()), delegate(IMessage obj)
            {
                var result = (HTTPResponse)obj.Body;
                var jsonResult = JsonMapper.ToObject(result.DataAsText);
                var resultCode = jsonResult["code"].ToString();
                var msg = jsonResult["msg"].ToString();
                var data = jsonResult["data"];
                switch (resultCode)
                {
                    // Only "000000" counts as success; any other code stops the loading indicator
                    // and shows the server's msg.
                    case "000000":
                        // Serialising data and parsing it again yields a JsonData object that can
                        // be indexed by key.
                        var json = JsonMapper.ToJson(data);
                        var jsonObj = JsonMapper.ToObject(json);
                        ContentId = jsonObj["contentid"].ToString();
                        WenZi = jsonObj["contenturl2"].ToString();
                        var contentName = jsonObj["contentname"].ToString();
                        EffectId = jsonObj["contenturl4"].ToString();
                        // Both ids become local folder names below, so a value with a slash,
                        // backslash, invalid file-name character, "." or ".." ends the lookup here
                        // with nothing stored.
                        if (!IsSingleFolderName(ContentId) || !IsSingleFolderName(EffectId))
                        {
                            break;
                        }
                        var fileFolder = new ForlderDataModel();
                        fileFolder.ForlderName = ContentId;
                        fileFolder.ResourceName = contentName;
                        //插入文件夹
                        fileFolder.UpdateTime = DateTime.Now.ToString("s");
                        SqlManagerInstance.InsertForlderData(fileFolder);
                        LocalPath = "resource/" + ContentId;
                        ConfigUrl = ServerAPI.MYSHOW_CONTENT_FILE_PATH + ContentId + "/TargetConfig.xml";
                        // Only the file name is lowercased, e.g. EffectId "Abc" gives
                        // ".../Abc/abc.unity3d".
                        string EffectAsset = ServerAPI.MYSHOW_CONTENT_ASSET_PATH + EffectId + "/" +
                                             (EffectId + ".unity3d").ToLower();

                        string StreamingAssets = ServerAPI.MYSHOW_CONTENT_ASSET_PATH + EffectId +
                                                 "/StreamingAssets.unity3d";
                        string Mp3Url = jsonObj["contenturl3"].ToString().Trim();
                        if (!Mp3Url.Contains("http://"))
                        {
                            Mp3Url = ServerAPI.Url + Mp3Url;
                        }
                        string ImageUrl = jsonObj["contenturl1"].ToString().Trim();
                        Mp3Url = Mp3Url.Substring(Mp3Url.LastIndexOf("/") + 1);
                        var Mp3UrlTitle = Mp3Url.Substring(0, Mp3Url.LastIndexOf("."));
                        string Mp3Path = ServerAPI.MYSHOW_CONTENT_FILE_PATH + ContentId + "/mp3/" + Mp3UrlTitle +
                                         ".mp3";
                        xmlUrl = ServerAPI.MYSHOW_CONTENT_FILE_PATH + ContentId + "/xml/" + ContentId + ".xml";
                        dataUrl = ServerAPI.MYSHOW_CONTENT_FILE_PATH + ContentId + "/dat/" + ContentId + ".dat";
                        var backPortUrl = ServerAPI.MYSHOW_CONTENT_FILE_PATH + ContentId + "/image/filmimg.jpg";
                        // These values are saved for later scenes, which read the content, text,
                        // xml and image names from PlayerPrefs.
                        PlayerPrefs.SetString(PlayerPrefsEnum.ContentId.ToString(), ContentId);
                        PlayerPrefs.SetString(PlayerPrefsEnum.WenZi.ToString(), WenZi);
                        PlayerPrefs.SetString(PlayerPrefsEnum.XmlName.ToString(), Path.GetFileName(xmlUrl));
                        PlayerPrefs.SetString(PlayerPrefsEnum.ImageName.ToString(), Path.GetFileName(ImageUrl));
                        PlayerPrefs.SetString(PlayerPrefsEnum.MyShowContentTitle.ToString(), contentName);
                        PlayerPrefs.Save();
                        // BeginDownload sorts these URLs by file name and extension, not by
                        // position, so the order here does not matter.
                        DownLoadUrList.Add(Mp3Path);
                        DownLoadUrList.Add(EffectAsset);
                        DownLoadUrList.Add(StreamingAssets);
                        DownLoadUrList.Add(backPortUrl);
                        DownLoadUrList.Add(ImageUrl);
                        //判断QCAR文件夹下是否存在dat文件
                        if (
                            !File.Exists(Util.DataPath + "QCAR/" +
                                         Path.GetFileName(dataUrl)) ||
                            !File.Exists(Util.DataPath + "QCAR/" +
                                         Path.GetFileName(xmlUrl)))
                        {
                            // The config download starts only after both QCAR files are saved, so
                            // this path and the else path both reach LoadConfigXml.
                            StartCoroutine(DownLoadDate(dataUrl, xmlUrl));
                        }
                        else
                        {
                            StartCoroutine(LoadConfigXml(ConfigUrl));
                        }
                        break;
                    default:
                        ShowLoadingConstroller.Instance.Execute(
                            new Message(Assets.SelfCreated.Scripts.Framework.Core.Message.MessageType.Stop), null);
                        Util.ShowMessage("提示", msg, MessageBoxButtons.OK, () => { return; });
                        break;
                }
            },
            null);
    }

    /// <summary>
    /// Accepts a single path segment, e.g. "abc" passes while "a/b", "a\b" and ".." fail. A null
    /// name throws on IndexOfAny.
    /// </summary>
    private static bool IsSingleFolderName(string name)
    {
        return name.IndexOfAny(new[] { '/', '\\' }) < 0 &&
               name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 &&
               name != "." && name != "..";
    }

    /// <summary>
    /// 加载XML文档
    /// </summary>
    /// <param name="url">XML文档URL(相对)</param>
    /// <returns></returns>
    private IEnumerator LoadConfigXml(string url)
    {
        // The XML is saved to resource/<ContentId>/ under its URL file name, which is exactly the
        // path BeginDownload loads it from.
        LocalPath = "resource/" + ContentId;//资源下载地址

        var www = new WWW(url);
        yield return www;
        // On a failed request nothing is written and BeginDownload is never called, so the flow
        // stops here.
        if (string.IsNullOrEmpty(www.error))
        {
            if (!Directory.Exists(Util.DataPath + LocalPath))
            {
                Directory.CreateDirectory(Util.DataPath + LocalPath);
            }
            File.WriteAllBytes(Util.DataPath + LocalPath + "/" +
                               Path.GetFileName(url), www.bytes);
            BeginDownload(DownLoadUrList);
        }
    }

    //下载背景音乐
    private IEnumerator DownBackgroundMusic(string url)
    {
        var BGMWww = new WWW(url);
        yield return BGMWww;
        // Saves into the expression folder of the current EffectId; a failed request writes
        // nothing and reports nothing.
        var localPath = Util.DataPath + "resource/expression/" + EffectId;
        if (string.IsNullOrEmpty(BGMWww.error))
        {
            if (!Directory.Exists(localPath))
            {
                Directory.CreateDirectory(localPath);
            }
            File.WriteAllBytes(localPath + "/" +
                               Path.GetFileName(url), BGMWww.bytes);
        }
    }

    //下载QCAR
    private IEnumerator DownLoadDate(string dataUrl, string xmlUrl)
    {
        // Both files are fetched one after the other, and neither is written unless both
        // succeeded.
        var data = new WWW(dataUrl);
        yield return data;
        var xml = new WWW(xmlUrl);
        yield return xml;
        if (string.IsNullOrEmpty(data.error) && string.IsNullOrEmpty(xml.error))
        {
            if (!Directory.Exists(Util.DataPath + "QCAR/"))
            {
                Directory.CreateDirectory(Util.DataPath + "QCAR/");
            }
            File.WriteAllBytes(Util.DataPath + "QCAR/" + Path.GetFileName(dataUrl), data.bytes);
            File.WriteAllBytes(Util.DataPath + "QCAR/" + Path.GetFileName(xmlUrl), xml.bytes);
            StartCoroutine(LoadConfigXml(ConfigUrl));
        }
    }

    private void AddDownloadUrl(string Url)
    {
        string Name = Path.GetFileName(Url);
        string SavePath = Util.DataPath +
                          Util.GetFileEndPath(Url, "resource");
        DownLoadUrList.Add(Url);
    }

    /// <summary>
    /// 加载网络文件
    /// </summary>
    /// <param name="urlList">SaveName=SavePath</param>
    private void BeginDownload(List<string> urlList)
    {
        // Cleared on every run because Dictionary.Add throws on a duplicate key; a name repeated
        // within one config still throws.
        ResourceMD5.Clear();

        var threads = new List<ThreadEventModel>();

        var doc = XmlManagerInstance.LoadResoucePathXml(Util.DataPath + "resource/" + ContentId +
                                                        "/TargetConfig.xml");

        var targetsNodes = doc.DocumentElement.ChildNodes;

        //ImageTarget

        var TypeNode = XmlManagerInstance.LoadResoucePathXmlByName(doc, "Root/Type");
        // MD5s and background music are read only when Root/Type is "2"; otherwise every job gets
        // no md5.
        if (TypeNode.InnerText == "2")
        {
            foreach (XmlNode target in targetsNodes)
            {
                if (target.ChildNodes.Count > 0)
                {
                    foreach (XmlNode item in target.ChildNodes)
                    {
                        switch (item.Name)
                        {
                            case "BackgroundMusic":
                                // An empty element is skipped, and its break also skips the music
                                // download below.
                                if (item.InnerXml != string.Empty)
                                {
                                    ResourceMD5.Add(item.InnerText, ((XmlElement)item).GetAttribute("md5"));
                                }
                                else
                                {
                                    break;
                                }

                                #region 背景音乐下载

                                // The asset folder is named after the file without its last
                                // extension, e.g. "bgm.mp3" gives ASSET_PATH + "bgm/bgm.mp3".
                                var BGMURL = ServerAPI.MYSHOW_CONTENT_ASSET_PATH +
                                             item.InnerText.Substring(0, item.InnerText.LastIndexOf("."))
                                             + "/"
                                             + item.InnerText;
                                if (
                                    !File.Exists(Util.DataPath +
                                                 "resource/expression/" +
                                                 Path.GetFileName(BGMURL)))
                                {
                                    // This download runs as its own coroutine and is not one of
                                    // the queued jobs, so scene loading does not wait for it.
                                    StartCoroutine(DownBackgroundMusic(BGMURL));
                                }

                                #endregion

                                break;
                            case "Musics":
                                if (item.InnerXml != string.Empty)
                                {
                                    Debug.LogError(((XmlElement)item.ChildNodes[0]).GetAttribute("md5"));
                                    // The key is the element's whole text and the md5 comes from
                                    // its first child element; an empty element adds nothing.
                                    ResourceMD5.Add(item.InnerText, ((XmlElement)item.ChildNodes[0]).GetAttribute("md5"));
                                }
                                break;
                            case "Modles":
                                if (item.InnerXml != string.Empty)
                                {
                                    Debug.LogError(((XmlElement)item.ChildNodes[0]).GetAttribute("md5"));
                                    ResourceMD5.Add(item.InnerText, ((XmlElement)item.ChildNodes[0]).GetAttribute("md5"));
                                }
                                break;
                            case "Mp4s":
                                break;
                        }
                    }
                }
            }
        }

        // Each URL becomes a job by name: StreamingAssets.unity3d goes to the data root, other
        // .unity3d files go to the effect's expression folder, and png or jpg files go to the
        // content's image folder. These are queued even when the file already exists.
        if (urlList.Count > 0)
        {
            for (var i = 0; i < urlList.Count; i++)
            {
                // This local variable hides the LocalPath field, which this loop leaves unchanged.
                var LocalPath = Util.DataPath + "resource/" + ContentId + "/" + Path.GetFileName(urlList[i]);
                //目标附属文件
                if (Path.GetFileName(urlList[i]) == "StreamingAssets.unity3d")
                {
                    var threadModel = new ThreadEventModel(urlList[i], Util.DataPath + "StreamingAssets.unity3d", i);
                    threads.Add(threadModel);
                }
                //资源文件
                if (Path.GetExtension(urlList[i]) == ".unity3d" &&
                    Path.GetFileName(urlList[i]) != "StreamingAssets.unity3d")
                {
                    var threadModel = new ThreadEventModel(urlList[i],
                        Util.DataPath + "resource/expression/" + EffectId + "/" + Path.GetFileName(urlList[i]), i);
                    threads.Add(threadModel);

                    //模型+MP3
                    isStop = true;
                }
                //图片
                if (Path.GetExtension(urlList[i]) == ".png" || Path.GetExtension(urlList[i]) == ".jpg")
                {
                    var threadModel = new ThreadEventModel(urlList[i],
                        Util.DataPath + "resource/" + ContentId + "/image/" + Path.GetFileName(urlList[i]), i);
                    threads.Add(threadModel);
                }
                // Any other file, here the mp3, is queued only when missing from
                // resource/<ContentId>/, with its md5 or null when the config gave none.
                if (!File.Exists(LocalPath) &&
                    Path.GetExtension(urlList[i]) != ".unity3d" && Path.GetExtension(urlList[i]) != ".png" &&
                    Path.GetExtension(urlList[i]) != ".jpg")
                {
                    string md5;
                    ResourceMD5.TryGetValue(Path.GetFileName(urlList[i]), out md5);
                    var threadModel = new ThreadEventModel(urlList[i], LocalPath, i, md5);
                    threads.Add(threadModel);
                }
            }
            // Lets Update start reacting to the download callbacks.
            isLading = true;
        }
        else
        {
            // Nothing to fetch, so Update loads the scene through isLoadCompent instead of the
            // completion callback.
            isLoadCompent = true;
        }


        // LoadScence is the completion callback and OnProgressCalBack the progress callback;
        // neither changes any UI, they only set fields for Update.
        ThreadManagerInstance.AddEvent(threads, LoadScence, OnProgressCalBack);
    }

    /// <summary>
    /// Setting isOk makes the next Update load MyShowScan, provided isLading is still true.
    /// </summary>
    private void LoadScence(string obj, ThreadEventModel model)
    {
        isChangeSence = true;
        isOk = true;
        Showloding = false;
    }

    private void OnCompleted(string obj, ThreadEventModel model)
    {
        isOk = true;
        Showloding = false;
    }

    /// <summary>
    /// Keeps the latest progress text, which Update passes to the loading indicator.
    /// </summary>
    private void OnProgressCalBack(string obj)
    {
        Context = obj;
        Showloding = true;
    }

    private bool isChangeSence;

    private void Update()
    {
        // Handles the empty-download case once, since the flag is cleared before the scene loads.
        if (isLoadCompent)
        {
            isLoadCompent = false;
            Showloding = false;

            TipsPlanelView.Instance.HideAllTips();
            Application.LoadLevel("MyShowScan");
        }


        if (isLading)
        {
            // Completion wins over progress: isOk is cleared first so the scene loads once, and
            // the context stack is cleared before the scene changes.
            if (isOk)
            {
                isOk = false;
                TipsPlanelView.Instance.HideAllTips();
                ContextManager.ClearContext();
                Application.LoadLevel("MyShowScan");
            }
            else if (Showloding)
            {
                ShowLoadingConstroller.Instance.Execute(
                    new Message(Assets.SelfCreated.Scripts.Framework.Core.Message.MessageType.Start, Context),
                    delegate
                    {
                        isLading = false;
                        ShowLoadingConstroller.Instance.Execute(
                            new Message(Assets.SelfCreated.Scripts.Framework.Core.Message.MessageType.Stop), null);
                    });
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
}
