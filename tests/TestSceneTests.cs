/*
 * Boots the Test scene on a fresh data folder and exercises its demo page and the framework under
 * it: downloads, uploads, the sql and timer managers, the thread download queue, NetworkDownload,
 * raw uploads, bundles, the web view and the video player. StartTestScene wipes the app folder,
 * fetches each Seed file from the in-process server, resets static context state and boots the
 * scene. Server reads GOTOSEE_SERVER only once App.Data is set. Several tests skip the scene and
 * use the network classes directly; uploads land under server/uploads in the data folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using Assets.SelfCreated.Scripts.Manager.Interface;
using Assets.SelfCreated.Scripts.Network;
using Assets.SelfCreated.Scripts.Utility;
using QuavaVan;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The Test scene: the framework's test page and the demo scripts.
public class TestSceneTests
{
    // What the page reads from the data folder as downloaded before (README): server path, the folder part
    // StreamingAssets/ dropped.
    static readonly string[] Seed =
    {
        "StreamingAssets/StreamingAssets.unity3d", "StreamingAssets/c1.unity3d", "StreamingAssets/c7.unity3d", "A2.mp4",
        "testmodel/testproject/other/3.zip", "resource/Movie_XLTFN/audio/1.mp3", "resource/Book_XXNALS/TargetConfig.xml",
        "resource/Book_XXNALS/audio/bg.mp3", "QCAR/book_xiao_xian_nv_ai_li_si.xml"
    };

    static string AppData
    {
        get { return Path.Combine(App.Data, "app"); }
    }

    // The in-process server, read after App has set it: ServerAPI.Url is fixed when first read.
    static string Server
    {
        get { return App.Data != null ? Environment.GetEnvironmentVariable("GOTOSEE_SERVER") : null; }
    }

    // As `Player.exe Test` starts it, on a fresh data folder holding the seed.
    static void StartTestScene()
    {
        // Deleting the whole app folder gives every test the same start, holding only the seed
        // files.
        if (Directory.Exists(AppData))
            Directory.Delete(AppData, true);
        using (var client = new WebClient())
            foreach (string f in Seed)
            {
                // Strips StreamingAssets/ from the path: StreamingAssets/c1.unity3d is saved as
                // app/c1.unity3d, while resource/ paths keep their folders.
                string to = Path.Combine(AppData, f.Replace("StreamingAssets/", ""));
                // WebClient.DownloadFile does not create folders, so each one is made first.
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                client.DownloadFile(Server + "/" + f, to);
            }
        // Static state from an earlier test, the context stack and Util.preView, is reset before
        // booting.
        ContextManager.ClearContext();
        Util.preView = null;
        Program.Boot("Test");
        // One engine second lets the scene's start code run before any lookup.
        EngineHost.Run(1);
    }

    class Counter : ITimerBehaviour
    {
        /// <summary>
        /// Counts the TimerUpdate calls the timer manager makes.
        /// </summary>
        public int Ticks;

        public void TimerUpdate()
        {
            Ticks++;
        }
    }

    [Fact]
    public void TestPageButtonsDownloadUploadAndInsert()
    {
        StartTestScene();
        App.Do("click Canvas/TestPage/DownloadMoreFiles");
        Assert.True(App.Until(() => File.Exists(Path.Combine(AppData, "Panic.mp3"))));
        Assert.True(File.Exists(Path.Combine(AppData, "test_asset.unity3d")));
        // The large file: its button turns to pause while it downloads.
        App.Do("click Canvas/TestPage/1");
        Assert.Equal("暂停", GameObject.Find("Canvas/TestPage/1/Text").GetComponent<Text>().text);
        Assert.True(App.Until(() => File.Exists(Path.Combine(AppData, "5.zip"))));
        App.Do("click Canvas/TestPage/UploadFile");
        Assert.True(App.Until(() => File.Exists(Path.Combine(App.Data, "server/uploads/3.zip"))));
        App.Do("click Canvas/TestPage/Insert");
        // Queries with a ResourceTable carrying only ResourceNetworkUrl; a non-empty result shows
        // the Insert button wrote its row.
        Assert.NotEmpty(Main.GetManager<SqlManager>().GetTableInfos(new ResourceTable { ResourceNetworkUrl = "网络图片地址" }));
        // The Vuforia xml: its target gets the model named by TargetConfig.xml.
        App.Do("click Canvas/TestPage/LoadVuforiaXml");
        // The loaded target is taken to be the page's last child.
        Transform target = GameObject.Find("Canvas/TestPage").transform.GetChild(GameObject.Find("Canvas/TestPage").transform.childCount - 1);
        Assert.Equal("1", target.name);
        Assert.NotNull(target.Find("3D(Clone)"));
    }

    [Fact]
    public void TimerTicksEachSecondUntilStopped()
    {
        StartTestScene();
        var timers = Main.GetManager<TimerManager>();
        var counter = new Counter();
        var info = new TimerInfo(counter);
        timers.AddTimerEvent(info);
        // Added twice, it still ticks once a second.
        timers.AddTimerEvent(info);
        // 2.5 seconds gives two ticks, at 1s and 2s; a double add counted twice would give 4.
        EngineHost.Run(2.5f);
        Assert.Equal(2, counter.Ticks);
        timers.StopTimerEvent(info);
        // After the stop, 1.5 more seconds add no tick.
        EngineHost.Run(1.5f);
        Assert.Equal(2, counter.Ticks);
        // Stopping what was never added (the page's StopRecord before any Recording) is no fault.
        timers.StopTimerEvent(null);
        timers.RemoveTimerEvent(null);
    }

    [Fact]
    public void DownloadQueueFetchesInOrderAndDropsAFileWhoseMd5Differs()
    {
        StartTestScene();
        string good = Path.Combine(AppData, "q/Panic.mp3"), bad = Path.Combine(AppData, "q/5.zip"), last = Path.Combine(AppData, "q/shows.json");
        var progress = new List<string>();
        ThreadEventModel done = null;
        Main.GetManager<ThreadManager>().AddEvent(new List<ThreadEventModel>
        {
            new ThreadEventModel(Server + "/Musics/Panic.mp3", good, 0, Util.GetMD5("GotoSee placeholder Musics/Panic.mp3\n")),
            new ThreadEventModel(Server + "/Resources/5.zip", bad, 1, "00000000000000000000000000000000"),
            new ThreadEventModel(Server + "/open/maoyan/v1/movie/76365/shows.json", last, 2)
        }, (text, model) => done = model, progress.Add);
        Assert.True(App.Until(() => done != null));
        Assert.Equal(2, done.Index);
        // Two lines per file, 0% then 100%, numbered index/count in queue order.
        Assert.Equal(new[] { "正在下载资源 1/3 0%", "正在下载资源 1/3 100%", "正在下载资源 2/3 0%", "正在下载资源 2/3 100%", "正在下载资源 3/3 0%", "正在下载资源 3/3 100%" }, progress);
        Assert.True(File.Exists(good));
        Assert.False(File.Exists(bad));
        // Neither the dropped file nor its .tmp download file remains.
        Assert.False(File.Exists(bad + ".tmp"));
        Assert.True(File.Exists(last));
        // A download that fails leaves the file that was there.
        IEnumerator save = Main.GetManager<NetworkManager>().WwwDownloadSave(Server + "/Musics/none.mp3", Path.GetDirectoryName(good), "Panic.mp3");
        while (save.MoveNext()) { }
        Assert.Equal("GotoSee placeholder Musics/Panic.mp3\n", File.ReadAllText(good));
    }

    [Fact]
    public void NetworkDownloadFetchesEveryQueuedFileAndQueuesAgainAfterADispose()
    {
        string dir = Path.Combine(App.Data, "nd");
        // A second NetworkDownload after the first is disposed must still fetch its queue.
        var first = new NetworkDownload();
        first.AddEvent(new List<ThreadEventModel>
        {
            new ThreadEventModel(Server + "/Musics/Panic.mp3", Path.Combine(dir, "Panic.mp3"), 0),
            new ThreadEventModel(Server + "/open/maoyan/v1/movie/76365/shows.json", Path.Combine(dir, "shows.json"), 1)
        });
        Assert.True(App.Until(() => File.Exists(Path.Combine(dir, "shows.json"))));
        first.Dispose();
        var second = new NetworkDownload();
        second.AddEvent(new List<ThreadEventModel> { new ThreadEventModel(Server + "/Resources/5.zip", Path.Combine(dir, "5.zip"), 0) });
        Assert.True(App.Until(() => File.Exists(Path.Combine(dir, "5.zip"))));
        second.Dispose();
    }

    [Fact]
    public void ARawUploadStartedWhileAnotherRunsStillLands()
    {
        string url = Server + "/Scripts/UploadFile.ashx";
        var firstEnded = new ManualResetEvent(false);
        // firstEnded is set on the first upload's first message not starting with 已经上传, which the
        // test takes as that upload's end.
        NetworkBase.UploadFile(url, new byte[100], "first.bin", m => { if (!m.Body.ToString().StartsWith("已经上传")) firstEnded.Set(); });
        bool held = false;
        // The second upload holds after its first chunk until the first one has ended.
        NetworkBase.UploadFile(url, new byte[3000], "second.bin", m =>
        {
            if (!held)
            {
                held = true;
                // Waits at most 30 seconds for the first upload, then one more second, before the
                // second continues.
                firstEnded.WaitOne(30000);
                Thread.Sleep(1000);
            }
        });
        Assert.True(App.Until(() => File.Exists(Path.Combine(App.Data, "server/uploads/second.bin"))));
    }

    [Fact]
    public void BundlesInstantiateAndLoadingScence2LeadsToMainScene()
    {
        StartTestScene();
        GameObject c1 = GameObject.Find("c1(Clone)");
        Assert.NotNull(c1.GetComponent<ScaleControl>());
        // Compared to three decimal places.
        Assert.Equal(0.08f, c1.transform.localScale.x, 3);
        App.Do("click Canvas/aaaaaa");
        Assert.NotNull(GameObject.Find("c7(Clone)"));
        App.Do("click Canvas/fasad/LoadDingScene");
        Assert.True(App.Until(() => Application.loadedLevelName == "MainScene" && App.Active("Canvas/MainPanleView")));
        Assert.Same(MainPanleContext.Instance, ContextManager.currentView);
    }

    [Fact]
    public void WebDemoShowsAndClosesTheWebView()
    {
        StartTestScene();
        GameObject demo = GameObject.Find("Canvas/MyWebTest");
        App.Do("click Canvas/MyWebTest/Show");
        // Shown once loaded, with half the screen left free at the bottom.
        Assert.True(App.Until(() => demo.GetComponent<UniWebView>().insets.bottom == Screen.height / 2));
        App.Do("click Canvas/MyWebTest/Close");
        // Close removes the UniWebView component from the demo object.
        Assert.Null(demo.GetComponent<UniWebView>());
    }

    [Fact]
    public void VideoPlaysWhileItsRendererIsOnAndQiNiuUploadLands()
    {
        StartTestScene();
        var media = GameObject.Find("PlayFast").GetComponent<MediaPlayerCtrl>();
        Assert.Equal("End.mp4", media.m_strFileName);
        Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, media.GetCurrentState());
        media.GetComponent<Renderer>().enabled = false;
        // A tenth of a second after its renderer is disabled, the player must be paused.
        EngineHost.Run(0.1f);
        Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED, media.GetCurrentState());
        // The QiNiu demo upload is saved under server/uploads as yourdefinekey.
        Assert.True(App.Until(() => File.Exists(Path.Combine(App.Data, "server/uploads/yourdefinekey"))));
        // The TestRotation object must end up turned 30 degrees about y, to three places.
        Assert.Equal(30f, GameObject.Find("TestRotation").transform.localRotation.eulerAngles.y, 3);
    }
}
