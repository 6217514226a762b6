/*
 * Drives the MyShow feature end to end against a local server. It covers the hub's create and scan
 * buttons, the three creation steps, and the finish page's preview and upload. It also covers the
 * Mine page's lists of own and invited contents, and opening a content by invite code in the
 * MyShowScan scene. Helpers set up server state directly: LogIn signs up a random user over the
 * API, Content inserts a store row with a chosen review status, and UploadedContent replays the
 * finish page's upload posts. Every test begins with Start, and EngineHost.Run advances time where
 * something that must not happen needs a chance to happen.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using LitJson;
using QuavaVan;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MyShowTests
{
    const string Tips = "GameManager/TipsCanvas/";
    const string Step2 = "Canvas/MyShowStep2PanelView/";
    const string Step3 = "Canvas/MyShowStep3PanelView/";
    /// <summary>
    /// System.Random is not thread-safe, so every draw below is taken under a lock on this
    /// instance.
    /// </summary>
    static readonly Random random = new Random();

    // A user signed up and logged in through the server's own API, stored as the log-in page stores it.
    static string LogIn()
    {
        string phone;
        lock (random)
            phone = "139" + random.Next(10000000, 99999999);
        // One form serves both the sign-up and the log-in post, with the same fixed password
        // value.
        var form = new NameValueCollection { { "type", "1" }, { "userid", phone }, { "password", "E1DB6F0379E148A24BE84916D1457BD0" } };
        using (var client = new WebClient())
        {
            // The sign-up reply is not read; only the log-in reply's data object is used.
            client.UploadValues(ServerAPI.USER_SIGN, form);
            var data = JsonMapper.ToObject(Encoding.UTF8.GetString(client.UploadValues(ServerAPI.USER_LOGIN, form)))["data"];
            // User gets the server's Userid and UserID gets the phone number; the returned Userid
            // is what the store helpers take as the owner.
            PlayerPrefs.SetString(PlayerPrefsEnum.User.ToString(), data["Userid"].ToString());
            PlayerPrefs.SetString(PlayerPrefsEnum.UserID.ToString(), phone);
            return data["Userid"].ToString();
        }
    }

    static Dictionary<string, string> Post(string url, NameValueCollection form)
    {
        using (var client = new WebClient())
        {
            // Only code and msg are kept from the reply, and UploadedContent discards even these.
            var json = JsonMapper.ToObject(Encoding.UTF8.GetString(client.UploadValues(url, form)));
            return new Dictionary<string, string> { { "code", json["code"].ToString() }, { "msg", json["msg"].ToString() } };
        }
    }

    // A content of the user in the server's store as its review left it; returns its invite code.
    static string Content(string user, string name, string status)
    {
        string code;
        lock (random)
            code = random.Next(100000, 999999).ToString();
        // Writing the row straight into the store lets a test pick any review status. contenturl1
        // points at a banner image so the list row gets a picture.
        using (var store = App.ServerStore())
            store.Exec("INSERT INTO contents (contentid, userid, contentname, sharecode, contentstatus, contenturl1, createtime) VALUES (@p0, @p1, @p2, @p3, @p4, '/resource/banner/1.png', @p5)",
                Guid.NewGuid().ToString(), user, name, code, status, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
        return code;
    }

    // A content made as the finish page makes it: the upload callbacks for the photo and the recording, then the effect and the text
    // (whole false: the photo alone).
    static string UploadedContent(string user, bool whole = true)
    {
        // The photo and an empty recording are placed in the server's uploads folder under the
        // content id, as if the app had uploaded them.
        string id = Guid.NewGuid().ToString(), uploads = Path.Combine(App.Data, "server", "uploads");
        Directory.CreateDirectory(uploads);
        File.Copy(Photo(), Path.Combine(uploads, id + ".png"), true);
        File.WriteAllBytes(Path.Combine(uploads, id + ".amr"), new byte[0]);
        // This first post, without a contenttype, creates the content row with its name.
        Post(ServerAPI.MYSHOW_CREAT_CONTENT, new NameValueCollection { { "contentid", id }, { "userid", user }, { "contentname", "我的贺卡" } });
        // Each pair is a contenttype and its value: 1 the photo, 3 the recording, 4 effect 01 and
        // 2 the text. Take keeps only the photo pair when whole is false.
        foreach (var part in new[] { new[] { "1", id + ".png" }, new[] { "3", id + ".amr" }, new[] { "4", "01" }, new[] { "2", "生日快乐" } }.Take(whole ? 4 : 1))
            Post(ServerAPI.MYSHOW_CREAT_CONTENT, new NameValueCollection { { "contentid", id }, { "userid", user }, { "contenttype", part[0] }, { "contenturl", part[1] } });
        // The share code is read back from the store since the server, not this helper, assigns
        // it.
        using (var store = App.ServerStore())
            return store.Row("SELECT sharecode FROM contents WHERE contentid=@p0", id)["sharecode"];
    }

    // A fresh start whose update offer (the seed's newer version) is declined, so the next message box can show.
    static void Start()
    {
        App.Start();
        // Fails if the update offer does not appear within the wait; declining it leaves the tips
        // canvas free for the box each test expects next.
        Assert.True(App.Until(() => App.Active(Tips + "YesNo(Clone)")));
        App.Do("click " + Tips + "YesNo(Clone)/Image/No");
    }

    static string Shown(string path)
    {
        // Throws if nothing is at the path, which makes a missing box fail the test.
        return GameObject.Find(path).GetComponent<Text>().text;
    }

    static string Photo()
    {
        // Always the same path, overwritten with a new 8 by 8 texture encoded as PNG. A test
        // deletes it to make an upload fail, then calls this again to restore it.
        string file = Path.Combine(App.Data, "photo.png");
        var tex = new Texture2D(8, 8);
        File.WriteAllBytes(file, tex.EncodeToPNG());
        return file;
    }

    // Logged in: MyShow, create, the album answers with a photo, step 2 with the first love effect, step 3 with a recording.
    static void MakeUpToStep3()
    {
        App.Do("click Canvas/BottomBarPanelView/MyShowButton");
        App.Do("click Canvas/MyShowPanelView/CreatButton");
        App.Do("click Canvas/MyShowStep1-1PanelView/AlbumButton");
        App.Do("pick " + Photo());
        // The album pick moves on to step 1-2 asynchronously, hence the wait.
        Assert.True(App.Until(() => ContextManager.currentView == MyShowStep1_2PanelContext.Instance));
        App.Do("click Canvas/MyShowStep1-2PanelView/NextButton");
        // The effect buttons are built after step 2 opens, so the button is awaited before it is
        // clicked.
        Assert.True(App.Until(() => GameObject.Find(Step2 + "LoveSuoluetuPanel/AiQingButtonParent/01玫瑰") != null));
        App.Do("click " + Step2 + "LoveSuoluetuPanel/AiQingButtonParent/01玫瑰");
        // A thumbnail previews its video.
        Assert.EndsWith("/Expression/01/01.mp4", GameObject.Find(Step2 + "DonghuaYuLanPanel/GifYuLanImage").GetComponent<MediaPlayerCtrl>().m_strFileName);
        App.Do("click " + Step2 + "NextButton");
        // Two presses, so step 3 is left holding a finished recording; the record test checks the
        // Java calls they make.
        App.Do("click " + Step3 + "RecordButton");
        App.Do("click " + Step3 + "RecordButton");
    }

    [Fact]
    public void HubCreatesScansAndReturnsHome()
    {
        Start();
        App.Do("click Canvas/BottomBarPanelView/MyShowButton");
        // A guest is sent to the log-in page.
        App.Do("click Canvas/MyShowPanelView/CreatButton");
        // Checked before LogIn: with no stored user the create button leads to the log-in page.
        Assert.Same(LoginPanelContext.Instance, ContextManager.currentView);
        App.Do("click Canvas/LoginPage/Top/ReturnButton");
        // LogIn stores the user in PlayerPrefs directly, so the next press on create sees it
        // without the log-in page.
        LogIn();
        App.Do("click Canvas/MyShowPanelView/CreatButton");
        Assert.Same(MyShowStep1_1PanelContext.Instance, ContextManager.currentView);
        Guid id;
        // Pressing create while logged in stores a fresh GUID as the content id before step 1-1
        // opens.
        Assert.True(Guid.TryParse(PlayerPrefs.GetString(PlayerPrefsEnum.ContentId.ToString()), out id));
        App.Do("click Canvas/MyShowStep1-1PanelView/ReturnButton");
        App.Do("click Canvas/MyShowPanelView/ScanButton");
        Assert.True(App.Active(Tips + "TipsPlanelView/InputInviteCodeTip"));
        App.Do("click " + Tips + "TipsPlanelView/InputInviteCodeTip/CancelButton");
        App.Do("click Canvas/MyShowPanelView/ReturnButton");
        Assert.Same(MainPanleContext.Instance, ContextManager.currentView);
    }

    [Fact]
    public void MadeContentIsUploadedWithItsPhotoAndRecording()
    {
        Start();
        string user = LogIn();
        MakeUpToStep3();
        // MyShowEffect holds the effect chosen in step 2, here the first love effect picked by
        // MakeUpToStep3.
        Assert.Equal("01", PlayerPrefs.GetString(PlayerPrefsEnum.MyShowEffect.ToString()));
        App.Do("type " + Step3 + "TitleInputField 我的贺卡");
        App.Do("type " + Step3 + "WenZi 生日快乐");
        App.Do("click " + Step3 + "NextButton");
        // The preview: the photo, the effect's bundle, the text.
        Assert.True(App.Until(() => GameObject.Find("3DCanvas/ExpressionParent/01(Clone)") != null));
        Assert.Equal("生日快乐", Shown("Canvas/Finish/Step1Panel/YulanwenziText"));
        // Back and in again while the server is down: the bundle and the manifest already there are kept.
        string bundle = Application.persistentDataPath + "/resource/expression/01/01.unity3d", manifest = Application.persistentDataPath + "/StreamingAssets.unity3d";
        // Sizes are taken before the server stops; equal sizes afterwards show neither file was
        // replaced by a failed download.
        var sizes = new[] { new FileInfo(bundle).Length, new FileInfo(manifest).Length };
        App.Server.Stop();
        try
        {
            App.Do("click Canvas/Finish/LastButton");
            App.Do("click " + Step3 + "NextButton");
            EngineHost.Run(1);
        }
        finally
        {
            // Restarting in finally brings the server back even if a step throws, so the rest of
            // the test and later tests have it.
            App.Restart();
        }
        Assert.Equal(sizes, new[] { new FileInfo(bundle).Length, new FileInfo(manifest).Length });
        // The photo gone, the upload fails at once and sends nothing else; the retry sends it all.
        string id = PlayerPrefs.GetString(PlayerPrefsEnum.ContentId.ToString());
        File.Delete(Path.Combine(App.Data, "photo.png"));
        App.Do("click Canvas/Finish/UpLoadButton");
        Assert.True(App.Until(() => App.Active(Tips + "YesNo(Clone)")));
        Assert.Equal("上传失败，是否重试？", Shown(Tips + "YesNo(Clone)/Image/Context"));
        // A further second gives any stray upload of the other parts time to reach the server
        // before contenturl2 is required to be still empty.
        EngineHost.Run(1);
        using (var store = App.ServerStore())
            Assert.Equal("", store.Row("SELECT contenturl2 FROM contents WHERE contentid=@p0", id)["contenturl2"]);
        // Restores the photo at the same path so the retry with Yes can send it.
        Photo();
        App.Do("click " + Tips + "YesNo(Clone)/Image/Yes");
        Assert.True(App.Until(() => App.Active(Tips + "YesNo(Clone)")));
        Assert.Equal("上传成功 ，是否继续？", Shown(Tips + "YesNo(Clone)/Image/Context"));
        var uploads = Directory.GetFiles(Path.Combine(App.Data, "server", "uploads")).Select(Path.GetExtension).ToList();
        Assert.Contains(".png", uploads);
        Assert.Contains(".amr", uploads);
        // TargetConfig.xml is written on the server side under the content id and must name the
        // effect bundle; it is polled since it may come after the success box.
        Assert.True(App.Until(() => File.ReadAllText(Path.Combine(App.Data, "server", "resource", id, "TargetConfig.xml")).Contains("01.unity3d")));
        // Declining to continue returns to the main page.
        App.Do("click " + Tips + "YesNo(Clone)/Image/No");
        Assert.Same(MainPanleContext.Instance, ContextManager.currentView);
    }

    [Fact]
    public void RecordButtonRecordsStopsPlaysAndStopsAtTheLimit()
    {
        Start();
        LogIn();
        MakeUpToStep3();
        // Calls records each Java call made through AndroidJavaObject, so calls.Last() is the one
        // caused by the latest press.
        var calls = AndroidJavaObject.Calls;
        Assert.Contains("com.unity3d.player.UnityPlayerActivity.StartRecord(MyShowRecord)", calls);
        // The recording file exists after the first press and its stop, named after the argument
        // passed to StartRecord.
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "MyShowRecord.amr")));
        Assert.Equal("com.unity3d.player.UnityPlayerActivity.StopRecord()", calls.Last());
        App.Do("click " + Step3 + "RecordButton");
        Assert.Equal("com.unity3d.player.UnityPlayerActivity.PlayRecord(MyShowRecord)", calls.Last());
        // Playing ends by itself after the recording's length (well under a second here).
        App.Do("wait 1");
        // (A recording as long as the limit: this playing is still on at the re-record below.)
        MyShowStep3PanelView.Instance.RecordLength = 30;
        App.Do("click " + Step3 + "RecordButton");
        Assert.Equal("com.unity3d.player.UnityPlayerActivity.PlayRecord(MyShowRecord)", calls.Last());
        // Re-record stops the playing (or the recording): the next press records again, and the recording stops by itself at the limit.
        App.Do("click " + Step3 + "ReStartButton");
        Assert.Equal("com.unity3d.player.UnityPlayerActivity.StopPlayRecord()", calls.Last());
        // After re-record the tip is back to its first text and the re-record button is hidden
        // until there is something to discard.
        Assert.Equal("点击录音", Shown(Step3 + "TipText"));
        Assert.False(App.Active(Step3 + "ReStartButton"));
        App.Do("click " + Step3 + "RecordButton");
        App.Do("click " + Step3 + "ReStartButton");
        // Here re-record is pressed mid-recording, so it stops the recording rather than a
        // playing.
        Assert.Equal("com.unity3d.player.UnityPlayerActivity.StopRecord()", calls.Last());
        // RecordTimeLimit is a private instance field, reached through reflection and cut to half
        // a second so the automatic stop can be awaited.
        var limit = typeof(MyShowStep3PanelView).GetField("RecordTimeLimit", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        limit.SetValue(MyShowStep3PanelView.Instance, 0.5f);
        App.Do("click " + Step3 + "RecordButton");
        Assert.Equal("com.unity3d.player.UnityPlayerActivity.StartRecord(MyShowRecord)", calls.Last());
        Assert.True(App.Until(() => calls.Last() == "com.unity3d.player.UnityPlayerActivity.StopRecord()"));
        // Next while recording stops the recording and keeps it.
        limit.SetValue(MyShowStep3PanelView.Instance, 30f);
        App.Do("click " + Step3 + "ReStartButton");
        App.Do("click " + Step3 + "RecordButton");
        App.Do("type " + Step3 + "TitleInputField 我的贺卡");
        App.Do("click " + Step3 + "NextButton");
        Assert.Equal("com.unity3d.player.UnityPlayerActivity.StopRecord()", calls.Last());
        // The kept recording is stored as a file URL to the .amr in persistent data, which the
        // finish page reads.
        Assert.Equal("file://" + Application.persistentDataPath + "/MyShowRecord.amr", PlayerPrefs.GetString(PlayerPrefsEnum.MyShowRecordUrl.ToString()));
    }

    [Fact]
    public void Step3WantsATitle()
    {
        Start();
        LogIn();
        MakeUpToStep3();
        App.Do("type " + Step3 + "WenZi 生日快乐");
        App.Do("click " + Step3 + "NextButton");
        // Without a title Next leaves the view on step 3 and shows an OK box.
        Assert.Same(MyShowStep3PanelContext.Instance, ContextManager.currentView);
        Assert.Equal("请先输入内容标题", Shown(Tips + "OK(Clone)/Image/Context"));
        App.Do("click " + Tips + "OK(Clone)/Image/OK");
        App.Do("type " + Step3 + "TitleInputField 我的贺卡");
        App.Do("click " + Step3 + "NextButton");
        Assert.Same(MyShowFinishPanelContext.Instance, ContextManager.currentView);
        // Next stores the title, the text and the recording URL in PlayerPrefs for the finish page
        // to use.
        Assert.Equal("我的贺卡", PlayerPrefs.GetString(PlayerPrefsEnum.MyShowContentTitle.ToString()));
        Assert.Equal("生日快乐", PlayerPrefs.GetString(PlayerPrefsEnum.MyShowWenZi.ToString()));
        Assert.Equal("file://" + Application.persistentDataPath + "/MyShowRecord.amr", PlayerPrefs.GetString(PlayerPrefsEnum.MyShowRecordUrl.ToString()));
        // Back, re-record and on without recording: no recording is kept, and the content goes up with its photo alone.
        App.Do("click Canvas/Finish/LastButton");
        App.Do("click " + Step3 + "ReStartButton");
        App.Do("click " + Step3 + "NextButton");
        Assert.Equal("", PlayerPrefs.GetString(PlayerPrefsEnum.MyShowRecordUrl.ToString()));
        Assert.True(App.Until(() => GameObject.Find("3DCanvas/ExpressionParent/01(Clone)") != null));
        App.Do("click Canvas/Finish/UpLoadButton");
        Assert.True(App.Until(() => App.Active(Tips + "YesNo(Clone)")));
        Assert.Equal("上传成功 ，是否继续？", Shown(Tips + "YesNo(Clone)/Image/Context"));
        // contenturl3 stays empty because no recording part was sent.
        using (var store = App.ServerStore())
            Assert.Equal("", store.Row("SELECT contenturl3 FROM contents WHERE contentid=@p0", PlayerPrefs.GetString(PlayerPrefsEnum.ContentId.ToString()))["contenturl3"]);
    }

    /// <summary>
    /// Needs the hub on screen: it opens the invite-code box, types the code and confirms.
    /// </summary>
    static void TypeCode(string code)
    {
        App.Do("click Canvas/MyShowPanelView/ScanButton");
        App.Do("type " + Tips + "TipsPlanelView/InputInviteCodeTip/InputField " + code);
        App.Do("click " + Tips + "TipsPlanelView/InputInviteCodeTip/ConfirmButton");
    }

    [Fact]
    public void MyCreationsListsTheUsersContents()
    {
        Start();
        string user = LogIn();
        // Approved and owned by the logged-in user, so the row must show its invite code.
        string code = Content(user, "我的贺卡", "审核成功");
        App.Do("click Canvas/BottomBarPanelView/MineButton");
        App.Do("click Canvas/MinePanleView/MinePage/LabelButtons/MyCreat");
        // The new user has a single content, so the one clone name finds its row.
        const string row = "Canvas/MyCreatPanel/ScrollView/ButtonParent/ButtonPrefab(Clone)/";
        // The row's picture arrives after its text, so the wait is on the sprite.
        Assert.True(App.Until(() => GameObject.Find(row + "Image").GetComponent<Image>().sprite != null));
        Assert.Equal("我的贺卡", Shown(row + "Name"));
        Assert.Equal("审核状态： 审核成功", Shown(row + "Status"));
        Assert.Equal("邀请码： " + code, Shown(row + "Code"));
        // An approved one opens the invite-code scan, which opens a content though the hub has not been shown.
        App.Do("click Canvas/MyCreatPanel/ScrollView/ButtonParent/ButtonPrefab(Clone)");
        Assert.True(App.Active(Tips + "TipsPlanelView/InputInviteCodeTip"));
        // A fully uploaded content's code is typed, so the scan has files to open.
        App.Do("type " + Tips + "TipsPlanelView/InputInviteCodeTip/InputField " + UploadedContent(user));
        App.Do("click " + Tips + "TipsPlanelView/InputInviteCodeTip/ConfirmButton");
        Assert.True(App.Until(() => Application.loadedLevelName == "MyShowScan"));
    }

    [Fact]
    public void ContentsUnderReviewOrRejectedShowTheirBox()
    {
        Start();
        string user = LogIn();
        // One content for each status that is not approved.
        Content(user, "a", "待审核");
        Content(user, "b", "审核中");
        Content(user, "c", "审核失败");
        App.Do("click Canvas/BottomBarPanelView/MineButton");
        App.Do("click Canvas/MinePanleView/MinePage/LabelButtons/MyCreat");
        var parent = "Canvas/MyCreatPanel/ScrollView/ButtonParent";
        // All three rows must be listed before any is clicked.
        Assert.True(App.Until(() => GameObject.Find(parent).transform.childCount == 3));
        foreach (Transform row in GameObject.Find(parent).transform)
        {
            string status = row.Find("Status").GetComponent<Text>().text;
            // The row's Button is invoked directly, and a fifth of a second is run so its box
            // appears.
            row.GetComponent<Button>().onClick.Invoke();
            EngineHost.Run(0.2f);
            // Rejected rows get one message and the two other statuses share the other. The code
            // text is empty for all of them, unlike the approved row in the previous test.
            Assert.Equal(status.EndsWith("审核失败") ? "该内容未通过审核，请修改后重新提交审核" : "该内容正在审核中，请稍后查看", Shown(Tips + "OK(Clone)/Image/Context"));
            Assert.Equal("", row.Find("Code").GetComponent<Text>().text);
            // Each box is closed before the next row is clicked.
            App.Do("click " + Tips + "OK(Clone)/Image/OK");
        }
    }

    [Fact]
    public void MyInvitesListsTheContentsOpenedByCode()
    {
        Start();
        App.Do("click Canvas/BottomBarPanelView/MineButton");
        App.Do("click Canvas/MinePanleView/MinePage/LabelButtons/MyInvite");
        // MeiDengluPanel shows for a guest, and MeiShuJuPanel shows for a logged-in user with no
        // invites.
        Assert.True(App.Active("Canvas/MyInvitePanel/MeiDengluPanel"));
        App.Do("click Canvas/MyInvitePanel/ReturnButton");
        string user = LogIn();
        App.Do("click Canvas/MinePanleView/MinePage/LabelButtons/MyInvite");
        Assert.True(App.Until(() => App.Active("Canvas/MyInvitePanel/MeiShuJuPanel")));
        Assert.False(App.Active("Canvas/MyInvitePanel/MeiDengluPanel"));
        App.Do("click Canvas/MyInvitePanel/ReturnButton");
        // Owned by a random user id, not the logged-in user.
        string code = Content(Guid.NewGuid().ToString(), "别人的贺卡", "审核成功");
        using (var client = new WebClient())
            client.DownloadString(ServerAPI.MYSHOW_GET_CONTENT_BY_CODE + "?sharecode=" + code + "&userid=" + user);
        App.Do("click Canvas/MinePanleView/MinePage/LabelButtons/MyInvite");
        const string row = "Canvas/MyInvitePanel/ScrollView/ButtonParent/ButtonPrefab(Clone)";
        Assert.True(App.Until(() => GameObject.Find(row) != null));
        Assert.Equal("别人的贺卡", Shown(row + "/Name"));
        Assert.False(App.Active("Canvas/MyInvitePanel/MeiShuJuPanel"));
        App.Do("click " + row);
        Assert.True(App.Active(Tips + "TipsPlanelView/InputInviteCodeTip"));
    }

    [Fact]
    public void AnInviteCodeDownloadsTheContentAndItsTargetPlaysIt()
    {
        Start();
        // Made for another user before LogIn, so the logged-in user reaches it only by its code.
        string code = UploadedContent(Guid.NewGuid().ToString());
        LogIn();
        App.Do("click Canvas/BottomBarPanelView/MyShowButton");
        TypeCode(code);
        Assert.True(App.Until(() => Application.loadedLevelName == "MyShowScan"));
        // The effect's clone under target 1 appears once the download and the bundle load are
        // done.
        Assert.True(App.Until(() => GameObject.Find("MyShowLoad/1/ModelParent(Clone)/01(Clone)") != null));
        var load = MyShowLoad.Instance;
        Assert.Equal("我的贺卡", load.VerContentNameText.text);
        // Once target 1 is found, the recording and the background music both play; once it is
        // lost, both stop.
        App.Do("found 1");
        Assert.True(load.RecordAudioSource.isPlaying);
        Assert.True(load.BGMAS.isPlaying);
        App.Do("lost 1");
        Assert.False(load.RecordAudioSource.isPlaying);
        Assert.False(load.BGMAS.isPlaying);
        App.Do("click MyShowLoad/Canvas/MenuButton");
        App.Do("click MyShowLoad/Canvas/ButtonPanel/PhotoButton");
        // A PNG written to persistent data within the last five seconds counts as the new photo.
        Assert.True(App.Until(() => Directory.GetFiles(Application.persistentDataPath, "*.png").Any(f => File.GetLastWriteTime(f) > DateTime.Now.AddSeconds(-5))));
        App.Do("click MyShowLoad/Canvas/BackButton");
        Assert.True(App.Until(() => Application.loadedLevelName == "MainScene"));
    }

    [Fact]
    public void TheDownloadFetchesEachPartAndASecondScanKeepsWhatIsThere()
    {
        Start();
        string code = UploadedContent(Guid.NewGuid().ToString());
        LogIn();
        App.Do("click Canvas/BottomBarPanelView/MyShowButton");
        TypeCode(code);
        Assert.True(App.Until(() => Application.loadedLevelName == "MyShowScan"));
        string id = PlayerPrefs.GetString(PlayerPrefsEnum.ContentId.ToString()), data = Application.persistentDataPath + "/";
        // The parts a whole content leaves on the device are its target files under QCAR and its
        // config, voice and images. There are also the shared effect bundle with its music and the
        // bundle manifest.
        var files = new[]
        {
            "QCAR/" + id + ".xml", "QCAR/" + id + ".dat", "resource/" + id + "/TargetConfig.xml",
            "resource/" + id + "/" + id + ".mp3", "resource/" + id + "/image/filmimg.jpg", "resource/" + id + "/image/" + id + ".png",
            "resource/expression/01/01.unity3d", "resource/expression/01/01.mp3", "StreamingAssets.unity3d"
        };
        Assert.All(files, f => Assert.True(File.Exists(data + f), f));
        // The effect's bundle is fetched once, to the effects folder.
        Assert.False(File.Exists(data + "resource/" + id + "/01.unity3d"));
        Assert.Equal(id + ".png", PlayerPrefs.GetString(PlayerPrefsEnum.ImageName.ToString()));
        // Again from MainScene (the hub is back on top): the dataset and the voice are not fetched again.
        var kept = new[] { "QCAR/" + id + ".dat", "resource/" + id + "/" + id + ".mp3" };
        foreach (var f in kept)
            File.SetLastWriteTimeUtc(data + f, new DateTime(2020, 1, 1));
        App.Do("click MyShowLoad/Canvas/BackButton");
        Assert.True(App.Until(() => App.Active("Canvas/MyShowPanelView")));
        TypeCode(code);
        Assert.True(App.Until(() => Application.loadedLevelName == "MyShowScan"));
        Assert.True(App.Until(() => GameObject.Find("MyShowLoad/1/ModelParent(Clone)/01(Clone)") != null));
        Assert.All(kept, f => Assert.Equal(new DateTime(2020, 1, 1), File.GetLastWriteTimeUtc(data + f)));
        // A content with its photo alone (no effect, no voice) opens too.
        code = UploadedContent(Guid.NewGuid().ToString(), false);
        App.Do("click MyShowLoad/Canvas/BackButton");
        Assert.True(App.Until(() => App.Active("Canvas/MyShowPanelView")));
        TypeCode(code);
        Assert.True(App.Until(() => Application.loadedLevelName == "MyShowScan"));
    }

    [Fact]
    public void AWrongInviteCodeIsToldAndAContentMissingOnTheServerSavesNothing()
    {
        Start();
        string user = LogIn();
        App.Do("click Canvas/BottomBarPanelView/MyShowButton");
        // The tip shown before and cancelled leaves no second confirm behind (the checking tip keeps its text as the confirm ends).
        App.Do("click Canvas/MyShowPanelView/ScanButton");
        App.Do("click " + Tips + "TipsPlanelView/InputInviteCodeTip/CancelButton");
        App.Do("click Canvas/MyShowPanelView/ScanButton");
        App.Do("type " + Tips + "TipsPlanelView/InputInviteCodeTip/InputField 000000x");
        // Program.Command returns whether the command ran, and the loading text is read right
        // after the confirm.
        Assert.True(Program.Command("click " + Tips + "TipsPlanelView/InputInviteCodeTip/ConfirmButton"));
        Assert.Equal("正在验证邀请码", Shown(Tips + "TipsPlanelView/Loading/Text"));
        Assert.True(App.Until(() => App.Active(Tips + "OK(Clone)")));
        // A wrong code keeps the app in MainScene and hides the loading tip.
        Assert.Equal("MainScene", Application.loadedLevelName);
        Assert.Equal("邀请码不存在", Shown(Tips + "OK(Clone)/Image/Context"));
        Assert.False(App.Active(Tips + "TipsPlanelView/Loading"));
        App.Do("click " + Tips + "OK(Clone)/Image/OK");
        // A content whose files the server lacks: no error page is kept as its dataset, nor as its config once the dataset is there.
        string code = Content(user, "我的贺卡", "审核成功"), data = Application.persistentDataPath + "/";
        TypeCode(code);
        // Rows made by Content have no files on the server; two seconds let the download attempts
        // end.
        EngineHost.Run(2);
        string id = PlayerPrefs.GetString(PlayerPrefsEnum.ContentId.ToString());
        Assert.False(File.Exists(data + "QCAR/" + id + ".xml"));
        // Empty dataset files placed by hand let the second attempt pass the dataset step and
        // reach the config.
        Directory.CreateDirectory(data + "QCAR");
        File.WriteAllText(data + "QCAR/" + id + ".dat", "");
        File.WriteAllText(data + "QCAR/" + id + ".xml", "");
        TypeCode(code);
        EngineHost.Run(2);
        Assert.False(File.Exists(data + "resource/" + id + "/TargetConfig.xml"));
    }
}
