/*
 * Downloads everything an activity needs before a scene uses it. DownLoadResource fetches the
 * activity's config XML, builds a file-name-to-md5 map from its BackgroundMusic, Musics and Modles
 * entries and sets the activity type. GetAllResourceUrl then asks the server for each resource
 * type and collects URLs into DownLoadUrList, while DAT_XML pairs are fetched straight into the
 * QCAR folder. BeginDownload hands files not yet on disk to ThreadManagerInstance, whose callbacks
 * only set flags; Update turns those flags into the loading dialog or the end callback. resourceid
 * and EndDownloadAction are static, so a call without arguments reuses the previous ones.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MiniWeChat;
using Assets.SelfCreated.Scripts.Framework.Core;
using Assets.SelfCreated.Scripts.Utility;

using System.Security.Cryptography;
using  System.Threading;
using LitJson;
using System.Linq;
using System.Xml;
using Message = Assets.SelfCreated.Scripts.Framework.Core.Message;

public class BeginDownloadActivityController : UnitySingleton<BeginDownloadActivityController>
{
    private static readonly string ResourceServerUrl = ServerAPI.Url;

    /// <summary>
    /// These DAT_XML fields are overwritten by every entry in the GetAllResourceUrl loop, so they
    /// only hold the last entry's values.
    /// </summary>
    private string xmlUrl;
    private string dataUrl;
    private string xmlName;
    private string datName;
    private string dateSavePath;

    /// <summary>
    /// Written by the thread-manager callbacks and read by Update, which acts on them on the main
    /// thread.
    /// </summary>
    private string Context;
    private bool isOk;
    private bool Showloding;

    /// <summary>
    /// Set by BeginDownload when jobs are queued and cleared only by CancelDonwLoad; Update ignores
    /// the other flags while it is false.
    /// </summary>
    public static bool isLading = false;
    private static UnityEngine.Events.UnityAction EndDownloadAction;
    /// <summary>
    /// Static, so a later DownLoadResource call with no resId keeps using the last id.
    /// </summary>
    static string resourceid = null;

    /// <summary>
    /// Maps a node's inner text (the file name) to its md5 attribute; an entry whose md5 is already
    /// present as a value is skipped.
    /// </summary>
    Dictionary<string, string> ResourceMD5 = new Dictionary<string, string>();
    /// <summary>
    /// Filled by GetAllResourceUrl's replies and consumed by BeginDownload.
    /// </summary>
    List<string> DownLoadUrList = new List<string>();

    /// <summary>
    /// 入口方法，用于各个页面的下载请求
    /// </summary>
    /// <param name="resId">资源ID</param>
    /// <param name="endAction">下载完成后逻辑回调</param>
    public void DownLoadResource(string resId = null, UnityEngine.Events.UnityAction endAction = null)
    {
        // The loading dialog is shown before any network work starts.
        ShowLoadingConstroller.Instance.Execute(new Message("Start"));
        // Reset so a completion left over from an earlier download does not fire the end callback
        // at once.
        isOk = false;
        if (resId != null)
        {
            resourceid = resId;
            ActivityItemInfoPanleView.id = resId;
        }
        // A null endAction keeps the previously stored callback rather than clearing it.
        if (endAction!=null)
        {
            EndDownloadAction = endAction;
        }
        //下载ResourceInfo.xml资源表
        GetConfigXml(LocalXmlPath=> {
            //清楚md5list
            ResourceMD5.Clear();
            var doc = XmlManagerInstance.LoadResoucePathXml(LocalXmlPath);
            //解析resourceinfo.xml表
            XmlNodeList xnl = doc.DocumentElement.ChildNodes;
            // The Root/Type text selects the activity type; for "4_2" the questions are also
            // requested, but only when MainScene is the loaded level.
            XmlNode TypeNode= XmlManagerInstance.LoadResoucePathXmlByName(doc, "Root/Type");
            if (TypeNode.InnerText == "4_1")
            {
                ActivityScanView.ActivityType = "4_1";
            }
            else if (TypeNode.InnerText == "4_2")
            {
                ActivityScanView.ActivityType = "4_2";
                if(Application.loadedLevelName == "MainScene")
                    ActivityItemInfoPanleView.GetQuestionAsync();
            }
            foreach (XmlNode xn in xnl)
            {
                // Only grandchildren of the root are examined; a root child with no children is
                // skipped.
                if (xn.ChildNodes.Count <= 0) continue;
                foreach (XmlNode node in xn.ChildNodes)
                {
                    switch (node.Name)
                    {
                        case "BackgroundMusic":
                            // Example: <BackgroundMusic md5="ab">bg.mp3</BackgroundMusic> adds
                            // bg.mp3 → ab unless another entry already carries md5 ab.
                            if (((XmlElement)node).GetAttribute("md5").Any()&& !ResourceMD5.ContainsValue(((XmlElement)node).GetAttribute("md5")))
                            {
                                ResourceMD5.Add(node.InnerXml, ((XmlElement)node).GetAttribute("md5"));
                            }
                            break;
                        case "Musics":
                            foreach (XmlNode node2 in node.ChildNodes)
                            {
                                if (!string.IsNullOrEmpty(((XmlElement)node2).GetAttribute("md5")) && !ResourceMD5.ContainsValue(((XmlElement)node2).GetAttribute("md5")))
                                {
                                    ResourceMD5.Add(node2.InnerXml, ((XmlElement)node2).GetAttribute("md5"));
                                }
                            }
                            break;
                        case "Modles":
                            foreach (XmlNode node2 in node.ChildNodes)
                            {
                                if (!string.IsNullOrEmpty(((XmlElement)node2).GetAttribute("md5")) && !ResourceMD5.ContainsValue(((XmlElement)node2).GetAttribute("md5")))
                                {
                                    ResourceMD5.Add(node2.InnerXml, ((XmlElement)node2).GetAttribute("md5"));
                                }
                            }
                            break;
                        // Mp4s entries are read but add nothing to the map.
                        case "Mp4s":

                            break;
                    }
                }
            }

            //在这里返回所有资源url
            DownLoadUrList.Clear();
            GetAllResourceUrl(() =>
            {
                // With no URLs collected, the end callback runs immediately without touching the
                // thread manager.
                if (DownLoadUrList.Count > 0)
                {
                    BeginDownload(DownLoadUrList);
                }
                else
                {
                    EndDownloadAction();
                }
            });
        });
    }

    /// <summary>
    /// Turns URLs into ThreadEventModel jobs, skipping files already on disk, and queues them,
    /// passing each URL's index i along.
    /// </summary>
    private void BeginDownload(List<string> urlList)
    {

        //给每一个要下载的对象封装额参数
        List<ThreadEventModel> ThreadList = new List<ThreadEventModel>();

        //根据xml表判断是否有新的资源需要下载
        for (int i = 0; i < urlList.Count; i++)
        {
            string filename = Path.GetFileName(urlList[i]);
            //已经在本地的资源不再下载（资源包清单每次都更新）
            if (filename != "StreamingAssets.unity3d" && File.Exists(Util.GetLocalXMLPath(urlList[i])))
            {
                continue;
            }

            // Files named in the config XML carry their md5 into the job; others are queued
            // without one.
            if (ResourceMD5.ContainsKey(filename))
            {
                ThreadEventModel model = new ThreadEventModel(urlList[i], Util.GetLocalXMLPath(urlList[i]), i, ResourceMD5[filename]);
                ThreadList.Add(model);
            }
            else if (Path.GetFileName(urlList[i])== "StreamingAssets.unity3d")
            {
                // Every StreamingAssets.unity3d URL is saved to this one fixed path, so later ones
                // overwrite earlier ones.
                ThreadEventModel model = new ThreadEventModel(urlList[i], Util.DataPath + "StreamingAssets.unity3d", i);
                ThreadList.Add(model);
            }
            else
            {
                ThreadEventModel model = new ThreadEventModel(urlList[i], Util.GetLocalXMLPath(urlList[i]), i);
                ThreadList.Add(model);
            }
        }

        // When everything is already cached, the end callback runs now and isLading is left
        // unchanged.
        if (ThreadList.Count == 0)
        {
            EndDownloadAction();
            return;
        }
        isLading = true;
        // OnCompleted and OnProgressCalBack only set fields; Update polls them.
        ThreadManagerInstance.AddEvent(ThreadList, OnCompleted, OnProgressCalBack);
    }

    public void GetQuestionAsync()
    {
        // GetQuestionList runs on a separate thread so the request is issued off the main thread.
        Thread thread = new Thread(GetQuestionList);
        thread.Start();
    }

    public void GetQuestionList()
    {
        NetworkManagerInstance.SendGetActivityQuestion(ActivityItemInfoPanleView.id, (obj) => {
            var resp = obj.Body as BestHTTP.HTTPResponse;
            var resObject = JsonMapper.ToObject(resp.DataAsText);
            var resCode = resObject["code"].ToString();
            var resMsg = resObject["msg"].ToString();
            var resData = resObject["data"];
            // Only code "000000" is handled; any other code, and resMsg, are ignored and nothing
            // is stored.
            switch (resCode)
            {
                case "000000":
                    AnalyzeQuestionData(resData);
                    break;
            }
        }, null);
    }

    public void AnalyzeQuestionData(object resData)
    {
        // resData is round-tripped through JSON to get indexable JsonData; each element becomes
        // one QuestionModel tagged with the current activity id and inserted via
        // SqlManagerInstance.
        var data = JsonMapper.ToObject(JsonMapper.ToJson(resData));
        for (int i = 0; i < data.Count; i++)
        {
            var info = JsonMapper.ToObject(JsonMapper.ToJson(data[i]));
            QuestionModel model = new QuestionModel();
            model.ActivityId = ActivityItemInfoPanleView.id;
            model.Type = info["imgid"].ToString();
            model.Id = info["id"].ToString();
            model.Question = info["question"].ToString();
            model.AnswerAmount = info["answercount"].ToString();
            model.A = info["answer1"].ToString();
            model.B = info["answer2"].ToString();
            model.C = info["answer3"].ToString();
            model.D = info["answer4"].ToString();
            model.IsDelete = info["isdelete"].ToString();
            model.Answer = info["correctanswer"].ToString();
            SqlManagerInstance.InsertQuestionData(model);
        }
    }

    void OnCompleted(string obj, ThreadEventModel model)
    {
        // Invoked by the thread manager with a finished job; Update raises EndDownloadAction on
        // its next frame.
        isOk = true;
        Showloding = false;
    }

    void OnProgressCalBack(string obj)
    {
        // Keeps the latest progress text for Update to display.
        Context = obj;
        Showloding = true;
    }

    void Update()
    {
        // Update bridges the worker callbacks to the main thread, where Unity UI calls can be
        // made.
        if (isLading)
        {
            if (isOk)
            {
                // Cleared first so the end callback runs once per completion signal.
                isOk = false;
                EndDownloadAction();

            }
            else if (Showloding)
            {
                // Re-sent every frame while progress is flagged, with a cancel button that calls
                // CancelDonwLoad.
                ShowLoadingConstroller.Instance.Execute(new Message("Start", Context,"取消"), () =>
                {
                    CancelDonwLoad();
                });

            }
        }
    }

    void CancelDonwLoad()
    {
        // Stops Update from reacting and empties ThreadManager's pending queue before closing the
        // dialog.
        isLading = false;
        ThreadManager.downFileQueue.Clear();
        ShowLoadingConstroller.Instance.Execute(new Message("Stop"), null);

    }

    /// <summary>
    ///Http-获得XML请求
    /// </summary>
    public void GetConfigXml( Action<string> callBackAction = null)
    {

        // Each config XML entry in the reply is made absolute, and a cached copy under
        // Util.DataPath is used if present, otherwise it is downloaded first; callBackAction runs
        // once per entry.
        GetNeteorkResourceInfo.GetInstance().GetResourceInfo(resourceid, ResourceType.ConfigXML, (resdata)=> {
            
                var datas = JsonMapper.ToObject(JsonMapper.ToJson(resdata));
                for (int i = 0; i < datas.Count; i++)
                {
                    string xmlUrl = datas[i]["resourceurl"].ToString().Trim();
                    // Example: "res/a.xml" becomes ResourceServerUrl + "res/a.xml".
                    if (!xmlUrl.Contains("http://"))
                    {
                        xmlUrl = ResourceServerUrl + xmlUrl;
                    }
                string savepath = Util.DataPath + Util.GetFileEndPath(xmlUrl, "resource");
                string xmlname = Path.GetFileName(xmlUrl);
                if (File.Exists(savepath + xmlname))
                    {
                        callBackAction(savepath + xmlname);
                    }
                    else
                    {
                        StartCoroutine(DownLoadXml(xmlUrl, savepath, xmlname,callBackAction));
                    }
                 

                }
        });
    }

    IEnumerator DownLoadXml(string xmlUrl,string path,string name, Action<string> Callback)
    {
        WWW xml = new WWW(xmlUrl);
        yield return xml;
        //下载失败不保存，免得错误内容被当成已缓存的配置表
        if (!string.IsNullOrEmpty(xml.error))
            yield break;
        // Creates the folder so WriteAllBytes does not fail on first use; on an earlier error the
        // callback is never called and the parsing in DownLoadResource does not run.
        Directory.CreateDirectory(path);
        File.WriteAllBytes(path + name, xml.bytes);
        Callback(path + name);
    }


    //这里是请求数据
    void GetAllResourceUrl(Action CallBack =null)
    {
        // One request per ResourceType value 1 to 11; replies may arrive in any order, and each
        // lambda captures its own restype because it is declared inside the loop body.
        for (int i = 1; i <= 11; i++)
        {
            ResourceType restype =(ResourceType) i;
            GetNeteorkResourceInfo.GetInstance().GetResourceInfo(resourceid, restype, (resData) =>
            {

                var resdatas = JsonMapper.ToObject(JsonMapper.ToJson(resData));

                switch (restype)
                {

                    // These types are requested but contribute no URLs.
                    case ResourceType.IMAGE:
                    case ResourceType.SHORT_IMAGE:
                    case ResourceType.VERTICAL_IMAGE:
                    case ResourceType.PART_IMAGE:
                    case ResourceType.VIDEO:
                    case ResourceType.ALPHA_VIDEO:

                        break;
                    case ResourceType.ALPHA_IMAGE:
                        for (int j = 0; j < resdatas.Count; j++)
                        {
                            string url = resdatas[j]["resourceurl"].ToString().Trim();
                            if (!url.Contains("http://"))
                            {
                                url = ResourceServerUrl + url;
                            }
                            AddDownloadUrl(url);
                        }
                        break;
                    case ResourceType.ASSETBUNDLE:
                        // For bundles the reply is used directly as a list of URL strings.
                        List<string> BundleAdd = (List<string>)resData;
                        foreach (string bundleUrl in BundleAdd)
                        {
                            if (!bundleUrl.Contains("http://"))
                            {
                                int length = bundleUrl.Split('/').Length;
                                // Example: "ab/x/y.unity3d" splits into three parts, the last is
                                // "y.unity3d", so the manifest URL becomes
                                // "ab/x/StreamingAssets.unity3d".
                                string manifestUrl = bundleUrl.Substring(0, bundleUrl.IndexOf(bundleUrl.Split('/')[length - 1])) + "StreamingAssets.unity3d";
                                AddDownloadUrl(ResourceServerUrl + bundleUrl);
                                AddDownloadUrl(ResourceServerUrl + manifestUrl);
                            }
                            else
                            {
                                int length = bundleUrl.Split('/').Length;
                                string manifestUrl = bundleUrl.Substring(0, bundleUrl.IndexOf(bundleUrl.Split('/')[length - 1])) + "StreamingAssets.unity3d";
                                AddDownloadUrl(bundleUrl);
                                AddDownloadUrl(manifestUrl);
                            }

                        }
                        break;
                    case ResourceType.MP3:
                        for (int h = 0; h < resdatas.Count; h++)
                        {
                            string url = resdatas[h]["resourceurl"].ToString().Trim();
                            if (!url.Contains("http://"))
                            {
                                url = ResourceServerUrl + url;
                            }
                            AddDownloadUrl(url);
                        }
                        break;
                    case ResourceType.DAT_XML:
                        for (int j = 0; j < resdatas.Count; j++)
                        {
                            dateSavePath = Util.DataPath + "QCAR/";
                            string url = resdatas[j]["resourceurl"].ToString().Trim();
                            if (!url.Contains("http://"))
                            {
                                url = ResourceServerUrl + url;
                            }
                            // Swaps the last three characters, so "t/m.dat" yields both "t/m.xml"
                            // and "t/m.dat" and the pair is always handled together.
                            xmlUrl = url.Substring(0, url.Length - 3) + "xml";
                            dataUrl = url.Substring(0, url.Length - 3) + "dat";
                            xmlName = Path.GetFileName(xmlUrl);
                            datName = Path.GetFileName(dataUrl);
                            if (!Directory.Exists(dateSavePath))
                            {
                                Directory.CreateDirectory(dateSavePath);
                            }
                            // With both files present, the pair is downloaded again only when the
                            // cached XML has zero length.
                            if (File.Exists(dateSavePath + datName) && File.Exists(dateSavePath + xmlName))
                            { 
                                FileStream fs = new FileStream(dateSavePath + xmlName, FileMode.Open);
                                try
                                {
                                    byte[] xmlBytes = new byte[1 * 1024 * 1024];
                                    fs.Read(xmlBytes, 0, xmlBytes.Length);
                                    if (fs.Length > 0)
                                    {

                                    }
                                    else
                                    {
                                        StartCoroutine(DownLoadDateXml(dataUrl, xmlUrl));
                                    }
                                }
                                finally
                                {
                                    fs?.Dispose();
                                }
                            }
                            else
                            {
                                StartCoroutine(DownLoadDateXml(dataUrl, xmlUrl));
                            }
                        }
                        break;
                    case ResourceType.ConfigXML:
                        //其他类型的回复可能晚于这一条：等配置表里的文件都有了下载地址再开始下载
                        StartCoroutine(WaitResourceUrl(CallBack));
                        break;
                }
            });
        }
    }
    /// <summary>
    /// Polls each frame until every file name in ResourceMD5 has a matching URL in DownLoadUrList,
    /// or 5 seconds of Time.time pass; CallBack runs either way, so a slow reply leaves its files
    /// out of this download.
    /// </summary>
    IEnumerator WaitResourceUrl(Action CallBack)
    {
        float endTime = Time.time + 5;
        while (Time.time < endTime && !ResourceMD5.Keys.All(name => DownLoadUrList.Exists(url => Path.GetFileName(url) == Path.GetFileName(name))))
        {
            yield return null;
        }
        CallBack();
    }

    /// <summary>
    /// Appends without checking for duplicates, so a manifest URL is added once per bundle and
    /// BeginDownload queues each occurrence.
    /// </summary>
    void AddDownloadUrl(string Url)
    {
        string filename = Path.GetFileName(Url);
        string path = Util.DataPath + Util.GetFileEndPath(Url, "resource");
        DownLoadUrList.Add(Url);
    }

    /// <summary>
    /// The .dat and .xml are fetched one after the other, and nothing is written unless both
    /// succeed, so this routine never saves only half of a pair.
    /// </summary>
    IEnumerator DownLoadDateXml(string dataUrl, string xmlUrl)
    {
        WWW data = new WWW(dataUrl);
        yield return data;
        WWW xml = new WWW(xmlUrl);
        yield return xml;
        if (!string.IsNullOrEmpty(data.error) || !string.IsNullOrEmpty(xml.error))
            yield break;

        //文件名取自本次的地址：循环里的字段会被后面的条目改掉
        File.WriteAllBytes(dateSavePath + Path.GetFileName(dataUrl), data.bytes);
        File.WriteAllBytes(dateSavePath + Path.GetFileName(xmlUrl), xml.bytes);
    }
}
