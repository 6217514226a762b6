/*
 * Shows a preview of the user's assembled show (photo, downloaded 3D expression, text and recorded
 * audio) and uploads it. On entry it reads the pieces from PlayerPrefs, queues the local photo and
 * recording paths in UpLoadFilesDic, and starts downloading the expression asset bundle. The
 * upload runs on a worker thread. The photo goes to Qiniu first, its completion callback then
 * sends the recording, and the final result is left in the static UploadStatus string. OnGUI polls
 * that string on the main thread and starts closeTip once, which stops the loader, sends the
 * effect and text records and asks the user what to do next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using Assets.SelfCreated.Scripts.Framework.Core;
using Assets.SelfCreated.Scripts.Framework.Interfaces;
using Assets.SelfCreated.Scripts.Utility;
using BestHTTP;
using JetBrains.Annotations;
using Qiniu.Conf;
using Qiniu.IO;
using Qiniu.RPC;
using Qiniu.RS;
using Qiniu.Util;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;
public class MyShowFinishPanelView : Assets.SelfCreated.Scripts.Framework.Core.View
{
    #region NestedClasses

    /// <summary>
    /// Playback state for the recording preview, where UnKnown means stopped; Update and
    /// PlayRecordButtonEvents switch between the two.
    /// </summary>
    enum PlayState
    {
        UnKnown,
        Playing
    }
    /// <summary>
    /// Numeric content kinds sent to the server. UploadFile puts them into the callback body, and
    /// the effect and text calls send them through ToString, so Effect goes out as "4".
    /// </summary>
    class ContentType
    {
        /// <summary>
        /// 图片
        /// </summary>
        public const int TargetImage = 0x01;
                /// <summary>
        /// 文字
        /// </summary>
        public const int WenZi = 0x02;
                /// <summary>
        /// 录音
        /// </summary>
        public const int Record = 0x03;
                /// <summary>
        /// 表情
        /// </summary>
        public const int Effect = 0x04;
    }
    #endregion
    #region Inspector Fields
    public GameObject PhotoYuLan;
    public Sprite PhotoZhanWei;
    public GameObject GifYuLan;
    public Texture GifZhanWei;
    public Text WenZiYulan;
    public GameObject PlayRecordButton;
    public Sprite PlayingSprite;
    public Sprite StopSprite;
    public GameObject TipText;
    public GameObject Step1Button;
    public GameObject Step2Button;
    public GameObject Step3Button;
    public GameObject Step1Panel;
    public GameObject Step2Panel;
    public GameObject Step3Panel;
    public GameObject ExpressionParent;
    public Text YulanwenziText;
    public Text TitleText;
    #endregion
    #region Private Fields
    /// <summary>
    /// True from entry until Update sees the instantiated expression and stops the loading overlay,
    /// so that stop happens only once.
    /// </summary>
    private bool isEnter;
    /// <summary>
    /// While false, Update clears ExpressionParent every frame. Cancelling the loader, exiting or
    /// pressing back therefore removes any expression that loads later.
    /// </summary>
    private bool isIn;
    /// <summary>
    /// Seconds of the recording played so far, advanced in Update and capped at RecordLength.
    /// </summary>
    private float CurrentPlayingTime = 0;
    private string EffectName = string.Empty;
    private string RecordFileUrl = string.Empty;
    private string ImageTargetUrl = string.Empty;
    private string WenZi = string.Empty;
    private bool isUpLoadFinished;
    /// <summary>
    /// While true, Update does not stop the loading overlay, so the upload loader stays on screen.
    /// </summary>
    private bool isUploadStart;
    private Qiniu.IO.IOClient target;
    private Qiniu.IO.PutExtra extra;
    private string bucket;
    private Qiniu.RS.PutPolicy put;
    private PlayState CurrentState = PlayState.UnKnown;
    private Thread TargetUpLoadThread;
    /// <summary>
    /// Filled on each entry; ChangeYulan shows only the chosen panel among these.
    /// </summary>
    public List<GameObject> StepPanels=new List<GameObject>();
    /// <summary>
    /// Local paths still to be sent, keyed by the PlayerPrefs name. target_PutFinished removes each
    /// entry after its upload succeeds, which is how the sequence moves from photo to recording.
    /// </summary>
    Dictionary<string, string> UpLoadFilesDic = new Dictionary<string, string>();
    private string ContentId = string.Empty;
    private string UserId = string.Empty;
    /// <summary>
    /// Base name for uploaded object keys. A fresh one is made per upload press and again after the
    /// photo succeeds, so the photo and the recording get different keys.
    /// </summary>
    private string guid = string.Empty;
    private string ContentTitle = string.Empty;
    #endregion
    #region LifeCircle

    
    public override void OnRightEnterComplete()
    {
        base.OnRightEnterComplete();
        isEnter = true;
        isIn = true;
        // Shows the loader. Its cancel action sets isIn to false, so Update clears any expression
        // that appears afterwards.
        ShowLoadingConstroller.Instance.Execute(new Message("Start","正在加载预览效果，请稍候",string.Empty), ()=> {
            isIn = false;
            StopCoroutine(DownLoadAssetBundle());
                });
        // These are added on every entry, so the list can hold repeats; ChangeYulan still gives
        // the same result because it sets each entry by comparison.
        StepPanels.Add(Step1Panel);
        StepPanels.Add(Step2Panel);
        StepPanels.Add(Step3Panel);
        // All preview content comes from PlayerPrefs written by the earlier steps; a missing key
        // gives an empty string.
        WenZi = PlayerPrefs.GetString(PlayerPrefsEnum.MyShowWenZi.ToString(), string.Empty);
        RecordFileUrl = PlayerPrefs.GetString(PlayerPrefsEnum.MyShowRecordUrl.ToString(), string.Empty);
        ImageTargetUrl = PlayerPrefs.GetString(PlayerPrefsEnum.MyShowPhotoUrl.ToString(), string.Empty);
        EffectName = PlayerPrefs.GetString(PlayerPrefsEnum.MyShowEffect.ToString(), string.Empty);
        ContentId = PlayerPrefs.GetString(PlayerPrefsEnum.ContentId.ToString(), string.Empty);
        UserId = PlayerPrefs.GetString(PlayerPrefsEnum.User.ToString(), string.Empty);
        ContentTitle = PlayerPrefs.GetString(PlayerPrefsEnum.MyShowContentTitle.ToString(), string.Empty);
        WenZiYulan.text = WenZi;
        TitleText.text = ContentTitle;
        // The stored URL keeps only the text after its first seven characters as the local file
        // path, so a stored value shorter than seven characters throws here.
        if (!string.IsNullOrEmpty(RecordFileUrl))
        {
            if (!UpLoadFilesDic.ContainsKey("MyShowRecordUrl"))
            {
                UpLoadFilesDic.Add("MyShowRecordUrl", RecordFileUrl.Substring(7));
            }
            else
            {
                UpLoadFilesDic["MyShowRecordUrl"] = RecordFileUrl.Substring(7);
            }

        }
        else
        {
            // Without a recording the entry is removed, so an upload sends only the photo.
            UpLoadFilesDic.Remove("MyShowRecordUrl");
        }
        if (!string.IsNullOrEmpty(ImageTargetUrl))
        {
            if (!UpLoadFilesDic.ContainsKey("MyShowPhotoUrl"))
            {
                UpLoadFilesDic.Add("MyShowPhotoUrl", ImageTargetUrl.Substring(7));
            }
            else
            {
                UpLoadFilesDic["MyShowPhotoUrl"] = ImageTargetUrl.Substring(7);
            }

        }
        // Placeholder texture until Step2ButtonOnClick loads the effect video.
        GifYuLan.GetComponent<RawImage>().texture = GifZhanWei;
        Qiniu.Conf.Config.ACCESS_KEY = "YOUR_QINIU_ACCESS_KEY";
        Qiniu.Conf.Config.SECRET_KEY = "YOUR_QINIU_SECRET_KEY";
        // UploadFile reuses the client and extra settings created here; policies are built with a
        // lifetime of 3600 seconds.
        target = new Qiniu.IO.IOClient();
        extra = new Qiniu.IO.PutExtra();
        bucket = "YOUR_BUCKET";
        put = new Qiniu.RS.PutPolicy(bucket, 3600);
        TipPanel.SetActive(false);
        // The callbacks of UpLoadWenZi and UpLoadEffect set these two flags, and they are reset
        // here on each entry.
        isWenziDone = false;
        isEffectDone = false;
        PhotoYuLan.GetComponent<Image>().sprite = UISprite.TextureToSprite(UnityPlugin.Instance.ts1);
        // Looked up by scene path on each entry, replacing the Inspector value; the rest of the
        // class relies on it being found.
        ExpressionParent = GameObject.Find("3DCanvas/ExpressionParent");
        YulanwenziText.text = WenZi;
        // Any old expression is destroyed first, so after loading there is a single child, which
        // exit and back reach with GetChild(0).
        if (!string.IsNullOrEmpty(EffectName))
        {
            if (ExpressionParent.transform.childCount > 0)
            {
                Destroy(ExpressionParent.transform.GetChild(0).gameObject);
            }
            StartCoroutine(DownLoadAssetBundle());
        }
        // Registers a content record for this title, content id and user with the server before
        // anything is uploaded.
        Dictionary<string, string> postData = new Dictionary<string, string>();
        if (!postData.ContainsKey("contentname"))
        {
            postData.Add("contentname", ContentTitle);
        }
        else
        {
            postData["contentname"] = ContentTitle;
        }
        if (!postData.ContainsKey("contentid"))
        {
            postData.Add("contentid", ContentId);
        }
        else
        {
            postData["contentid"] = ContentId;
        }
        if (!postData.ContainsKey("userid"))
        {
            postData.Add("userid", UserId);
        }
        else
        {
            postData["userid"] = UserId;
        }
        NetworkManagerInstance.SendPostType(ServerAPI.MYSHOW_CREAT_CONTENT, postData, null, obj =>
        {
            HTTPResponse response = (HTTPResponse)obj.Body;
        }, null);
    }


    public override void OnRightExitComplete()
    {
        // Leaving removes the shown expression, stops any loader and returns to step 3.
        if (ExpressionParent.transform.childCount > 0)
        {
            Destroy(ExpressionParent.transform.GetChild(0).gameObject);
        }
        ShowLoadingConstroller.Instance.Execute(new Message("Stop"), null);
        QuavaVan.ContextManager.Instance.Push(MyShowStep3PanelContext.Instance);
        isIn = false;
    }

    /// <summary>
    /// Downloads the expression bundle and the StreamingAssets manifest, saves both under
    /// Util.DataPath, then loads the prefab through the resource manager. A failed download only
    /// skips its write, and loading still goes ahead with whatever files are on disk.
    /// </summary>
    IEnumerator DownLoadAssetBundle()
    {
        WWW ABWww = new WWW(ServerAPI.MYSHOW_CONTENT_ASSET_PATH + EffectName+ "/" + EffectName + ".unity3d");
        yield return ABWww;
        if (string.IsNullOrEmpty(ABWww.error))
        {
            if (!Directory.Exists(Util.DataPath + "resource/expression/" + EffectName))
            {
                Directory.CreateDirectory(Util.DataPath + "resource/expression/" + EffectName);
            }
            // Saved as resource/expression/Name/name.unity3d with a lowercased file name, the same
            // path that LoadPrefab later asks for.
            File.WriteAllBytes(Util.DataPath + "resource/expression/" + EffectName + "/" + EffectName.ToLower() + ".unity3d", ABWww.bytes);
        }
        WWW SAWww = new WWW(ServerAPI.MYSHOW_CONTENT_ASSET_PATH + EffectName + "/StreamingAssets.unity3d");
        yield return SAWww;
        if (string.IsNullOrEmpty(SAWww.error))
        {
                  File.WriteAllBytes(Util.DataPath + "StreamingAssets.unity3d", SAWww.bytes);
        }
          // The manifest must be initialized before LoadPrefab, so the load happens inside its
          // completion callback.
          ResourceManagerInstance.Initialize("StreamingAssets.unity3d", () =>
          {
            ResourceManagerInstance.LoadPrefab("resource/expression/" + EffectName + "/" + EffectName.ToLower() + ".unity3d", EffectName, (objs =>
            {
                      // When nothing loads, no child is added, so Update never stops the entry
                      // loader and it stays until cancelled.
                      if (objs.Length == 0)
                      {
                          return;
                      }
                      GameObject go = Instantiate(objs[0]) as GameObject;
                      go.transform.SetParent(ExpressionParent.transform, false);
                      // Scale is 32 * 100 = 3200 on each axis; passing false to SetParent keeps
                      // the local transform values.
                      go.transform.localScale = new Vector3(32 * 100, 32 * 100, 32 * 100);
                  }));
                          

          });

        
    }

    /// <summary>
    ///     上传文件-自定义Key
    /// </summary>
    /// <param name="filePath">本地文件名</param>
    public void UploadFile([NotNull] string filePath,int contentType, string guid)
    {
         // The object key is the guid plus the local extension, e.g. guid g and "/a/b/photo.jpg"
         // give "g.jpg". The same key is sent as contenturl so the server can match the record to
         // the file.
         string fileName = guid + Path.GetExtension(filePath);
        Qiniu.RS.PutPolicy putPolicy = new Qiniu.RS.PutPolicy(bucket, 3600); ;
        // After storing the file, the storage service calls this URL with the body below and fills
        // in $(fname) and $(fsize) itself.
        putPolicy.CallBackUrl = ServerAPI.WebUrl + "/api/dazzleapp/UsersContent/AddMyContent";
        putPolicy.CallBackBody = "filename=$(fname)&filesize=$(fsize)&contentid="+ContentId+ "&userid="+UserId + "&contentType=" + contentType + "&contenturl=" + fileName;
        string upToken = putPolicy.Token(null);
       
        // The handler removes itself when it runs, so each UploadFile call holds exactly one
        // subscription.
        target.PutFinished += target_PutFinished;
        PutRet ret = target.PutFile(upToken, fileName, filePath, extra);
    }





    public static volatile bool isWenziDone ;
    public static volatile bool isEffectDone ;
    /// <summary>
    /// Runs on the main thread and watches UploadStatus. OnGUI can run several times per frame, so
    /// isCaroutine makes closeTip start only once per upload press.
    /// </summary>
    void OnGUI()
    {
        if (UploadStatus == "上传成功" && !isCaroutine)
        {
            StartCoroutine(closeTip());
            isCaroutine = true;
        }
        else if (UploadStatus == "上传失败" && !isCaroutine)
        {
            isUploadStart = false;
            StartCoroutine(closeTip());
            isCaroutine = true;
        }
    }

    #region Private Methods
    /// <summary>
    /// After a one-second pause it stops the loader and aborts the upload thread, then acts on the
    /// result.
    /// </summary>
    IEnumerator closeTip()
    {
        yield return new WaitForSeconds(1.0f);
        ShowLoadingConstroller.Instance.Execute(new Message("Stop"), null);
        TargetUpLoadThread.Abort();
        if (UploadStatus == "上传成功")
        {
            // The effect name and text are sent as separate records only after the files succeed.
            // Yes goes to MyShowPanel and No goes to the main panel.
            UpLoadEffect();
            UpLoadWenZi();
            Util.ShowMessage("提示", "上传成功 ，是否继续？", MessageBoxButtons.YesNo, new Action(() =>
            {
                QuavaVan.ContextManager.Instance.Push(MyShowPanelContext.Instance);
            }), new Action(() =>
            {
                QuavaVan.ContextManager.Instance.Push(MainPanleContext.Instance);
            }));
        }
        else if (UploadStatus == "上传失败")
        {
            isUploadStart = false;
            // Yes calls UpLoadButtonOnClick again, which makes a new guid and a new thread; No
            // just closes the dialog.
            Util.ShowMessage("提示", "上传失败，是否重试？", MessageBoxButtons.YesNo, new Action(() =>
            {
                UpLoadButtonOnClick();
            }), new Action(() =>
            {
                return;
            }));
        }


    }
    /// <summary>
    /// Upload result shared between threads. UpLoad writes it on the worker thread, and OnGUI reads
    /// it on the main thread by matching the exact success and failure texts.
    /// </summary>
    public static volatile string UploadStatus = string.Empty;
    /// <summary>
    ///     上传结果回调函数
    /// </summary>
    /// <param name="sender">触发此事件的对象</param>
    /// <param name="e">包含文件上传信息的 PutRet 实例</param>
    private void target_PutFinished(object sender, PutRet e)
    {
        // Unsubscribed first so that the next UploadFile, which subscribes again, does not attach
        // this handler twice.
        target.PutFinished -= target_PutFinished;
        if (e.OK)
        {
            // Once the photo succeeds, its entry is removed and a new guid is made for the next
            // file.
            if (UpLoadFilesDic.ContainsKey("MyShowPhotoUrl"))
            {
                guid = Guid.NewGuid().ToString();
                UpLoadFilesDic.Remove("MyShowPhotoUrl");
            }
            // With the photo entry gone, a pending recording is uploaded next and the status stays
            // unset. The trace is: photo succeeds, recording upload starts, the handler runs
            // again, no entries remain, and the status becomes success.
            if (UpLoadFilesDic.ContainsKey("MyShowRecordUrl") && !UpLoadFilesDic.ContainsKey("MyShowPhotoUrl"))
            {
                string recordPath = UpLoadFilesDic["MyShowRecordUrl"];
                UpLoadFilesDic.Remove("MyShowRecordUrl");
                UploadFile(recordPath, ContentType.Record,guid);
                return;
            }
            UploadStatus = "上传成功";
              
           
        }
        else
        {
            // Any failed put ends the sequence, and the entries still queued stay in the
            // dictionary.
            UploadStatus = "上传失败";
        }
        return;
    }
    private void UpLoadEffect()
    {
        // Sends the effect name as a content record of kind Effect; the callback only raises
        // isEffectDone.
        NetworkManagerInstance.UpLoadMyShowContent(ContentId, UserId, ContentType.Effect.ToString(), EffectName, obj =>
        {
            HTTPResponse response = (HTTPResponse)obj.Body;
            isEffectDone = true;
        }, null);
    }
    private void UpLoadWenZi()
    {
        NetworkManagerInstance.UpLoadMyShowContent(ContentId,UserId, ContentType.WenZi.ToString(), WenZi, obj =>
        {
            HTTPResponse response = (HTTPResponse)obj.Body;
            isWenziDone = true;
        }, null);
    }
    /// <summary>
    /// Toggles playback. Starting resets the timer and plays the recording named by step 3;
    /// stopping moves the timer to RecordLength and stops the plugin.
    /// </summary>
    public void PlayRecordButtonEvents()
    {
        switch (CurrentState)
        {
            case PlayState.UnKnown:
                CurrentPlayingTime = 0;
                UnityPlugin.Instance.PlayRecord(MyShowStep3PanelView.Instance.RecordFileName);
                CurrentState = PlayState.Playing;
                break;
            case PlayState.Playing:
                CurrentPlayingTime = MyShowStep3PanelView.Instance.RecordLength;
                UnityPlugin.Instance.StopPlayRecord();
                CurrentState = PlayState.UnKnown;
                break;
        }
    }
    /// <summary>
    /// Back button that removes the expression and returns to step 3; setting isIn to false makes
    /// Update keep ExpressionParent empty.
    /// </summary>
    public void LastButtonOnClick()
    {
        if (ExpressionParent.transform.childCount > 0)
        {
            Destroy(ExpressionParent.transform.GetChild(0).gameObject);
        }
        QuavaVan.ContextManager.Instance.Push(MyShowStep3PanelContext.Instance);
        isIn = false;
    }
    public void Step1ButtonOnClick()
    {

        // Reloads the photo URL only; the preview image itself was set on entry.
        ImageTargetUrl = PlayerPrefs.GetString(PlayerPrefsEnum.MyShowPhotoUrl.ToString(), string.Empty);
        ChangeYulan(Step1Panel);
    }

    public void Step2ButtonOnClick()
    {
        ChangeYulan(Step2Panel);
        EffectName = PlayerPrefs.GetString(PlayerPrefsEnum.MyShowEffect.ToString(), string.Empty);
        // Plays the effect video URL from PlayerPrefs in a loop in the GIF preview.
        GifUrl= PlayerPrefs.GetString(PlayerPrefsEnum.EffectVideoUrl.ToString());
        GifYuLan.gameObject.GetComponent<MediaPlayerCtrl>().m_bLoop = true;
        GifYuLan.gameObject.GetComponent<MediaPlayerCtrl>().Load(GifUrl);
        GifYuLan.gameObject.GetComponent<MediaPlayerCtrl>().Play();
    }

    private static string GifUrl = string.Empty;
    public void Step3ButtonOnClick()
    {
        ChangeYulan(Step3Panel);
        WenZi = PlayerPrefs.GetString(PlayerPrefsEnum.MyShowWenZi.ToString(), string.Empty);
        RecordFileUrl = PlayerPrefs.GetString(PlayerPrefsEnum.MyShowRecordUrl.ToString(), string.Empty);
        WenZiYulan.text = WenZi;
    }

    public string TargetPicPath;
    public GameObject TipPanel;
    public Text TText;
    /// <summary>
    /// Clears the preview expression, makes a new guid, clears the status and starts UpLoad on a
    /// new thread. isCaroutine is reset so OnGUI can react to this attempt. Cancelling the loader
    /// marks the upload failed and aborts the thread.
    /// </summary>
    public void UpLoadButtonOnClick()
    {

       

        isUploadStart = true;
        Assets.SelfCreated.Scripts.Utility.Util.ClearChild(
            ExpressionParent.transform);
        guid = Guid.NewGuid().ToString();
        UploadStatus = string.Empty;
        TargetUpLoadThread =new Thread(UpLoad);
        TargetUpLoadThread.Start();
        isCaroutine = false;
        ShowLoadingConstroller.Instance.Execute(new Message("Start","正在上传..."), ()=> {

            ShowLoadingConstroller.Instance.Execute(new Message("Stop"), null);
            UploadStatus = "上传失败";
            isUploadStart = false;
            TargetUpLoadThread.Abort();
        }); 
       
    }
    
    private bool isCaroutine;
    /// <summary>
    /// Runs on the worker thread and starts only with the photo; the rest follows in
    /// target_PutFinished. Without a photo entry it reports failure and aborts its own thread.
    /// </summary>
    public void UpLoad()
    {
        if (UpLoadFilesDic.ContainsKey("MyShowPhotoUrl"))
        {
            UploadStatus = "正在上传识别图";
            UploadFile(UpLoadFilesDic["MyShowPhotoUrl"], ContentType.TargetImage, guid);
            return;
        }
        UploadStatus = "上传失败";
        isUploadStart = false;
        TargetUpLoadThread.Abort();
    }


    /// <summary>
    /// Activates mubiao and deactivates every other panel in StepPanels; a mubiao not in the list
    /// leaves all of them hidden.
    /// </summary>
    public void ChangeYulan(GameObject mubiao)
    {
        foreach (GameObject go in StepPanels)
        {
            if (go!=mubiao)
            {
                go.SetActive(false);
            }
            else
            {
                go.SetActive(true);
            }
        }
    }
    #endregion
    #endregion
    #region Unity Methods
    void Update()
    {
        
        // The button sprite and label follow the playback state every frame.
        if (CurrentState==PlayState.UnKnown)
        {
            PlayRecordButton.GetComponent<Image>().sprite = StopSprite;
            TipText.GetComponent<Text>().text = "点击播放";
        }
        else if (CurrentState == PlayState.Playing)
        {
            PlayRecordButton.GetComponent<Image>().sprite = PlayingSprite;
            // The timer counts up by frame time, is capped at RecordLength, and returns the state
            // to UnKnown on reaching it.
            if (CurrentPlayingTime< MyShowStep3PanelView.Instance.RecordLength)
            {
                CurrentPlayingTime += Time.deltaTime;
            }
            else
            {
                CurrentPlayingTime = MyShowStep3PanelView.Instance.RecordLength;
            }

            if (CurrentPlayingTime >= MyShowStep3PanelView.Instance.RecordLength)
            {
                CurrentPlayingTime = MyShowStep3PanelView.Instance.RecordLength;
                CurrentState = PlayState.UnKnown;
            }
            // The label takes the leading characters of the float's text, so 3.72 gives "00 : 03"
            // and 12.5 gives "00 : 12".
            if (CurrentPlayingTime<10)
            {
                TipText.GetComponent<Text>().text = "00 : 0" + CurrentPlayingTime.ToString().Substring(0, 1);
            }
            else
            {
                TipText.GetComponent<Text>().text = "00 : " + CurrentPlayingTime.ToString().Substring(0, 2);
            }
            
        }
        // Stops the entry loader once the expression has been instantiated, but not during an
        // upload; isEnter limits this to once per entry.
        if (ExpressionParent!=null&& ExpressionParent.transform.childCount >0 && !isUploadStart && isEnter)
        {
            ShowLoadingConstroller.Instance.Execute(new Message("Stop"), null);
            isEnter = false;
        }
        // Keeps ExpressionParent empty while the view is not active, which removes expressions
        // that finish loading late.
        if (!isIn && ExpressionParent!=null)
        {
            Util.ClearChild(ExpressionParent.transform);
        }
    }
    
    #endregion
}
