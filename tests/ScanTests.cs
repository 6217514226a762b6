/*
 * Drives the running app end to end through its scan flows. Each test starts the app with
 * App.Start, clicks from the home page to a movie or book page and taps its scan button, then
 * sends found and lost commands for image targets by name, checking the loaded scene, player
 * states and the files saved under the data folder. ScanSeedMovie and ScanSeedBook are the shared
 * preludes that leave a scanner scene ready, and Local maps a relative path into the data folder.
 * Tests that change server rows through Rows undo them in a finally block, so later tests see the
 * seed data again. A Return click must bring back MainScene with the starting page on top, and
 * History then reads the viewing from the server.
 */
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScanTests
{
    /// <summary>
    /// Prefix of every home page lookup; GameObject.Find takes it as a hierarchy path, so it must
    /// match the scene's object names exactly, trailing slash included, since callers append to it.
    /// </summary>
    const string Home = "Canvas/MainPanleView/BackgroundScrollView/";
    /// <summary>
    /// Stored in PlayerPrefs before each scan and sent as userid to the history endpoint, so
    /// History reads back what these tests viewed.
    /// </summary>
    const string User = "scan-tester";

    static string Local(string path)
    {
        // Saved downloads live under the app subfolder of App.Data; Local("") gives that folder
        // itself, which the gone* searches walk.
        return Path.Combine(App.Data, "app", path);
    }

    // Changes the server's resource rows; each test that adds rows gives them negative ids, so they come first and go after it.
    internal static void Rows(string sql)
    {
        // The store is disposed after its single statement, so every call opens a store of its
        // own.
        using (var store = App.ServerStore())
        {
            store.Exec(sql);
        }
    }

    static MediaPlayerCtrl Player(string target)
    {
        // The target is the name the found and lost commands use, e.g. "2" gives
        // ImageTargets/2/CameVideoPanel_2; GetComponent throws if the panel does not exist yet,
        // since Find then returns null.
        return GameObject.Find("ImageTargets/" + target + "/CameVideoPanel_" + target).GetComponent<MediaPlayerCtrl>();
    }

    static GameObject Model(string target)
    {
        // The model is the 3D(Clone) child of the same panel; its activeSelf follows whether the
        // target is found.
        return GameObject.Find("ImageTargets/" + target + "/CameVideoPanel_" + target).transform.FindChild("3D(Clone)").gameObject;
    }

    // Logged in, the seed movie's page opened from the home page and its scan button tapped.
    static void ScanSeedMovie()
    {
        PlayerPrefs.SetString(PlayerPrefsEnum.User.ToString(), User);
        // Cleared so the wait below passes only once the click has set it to movie_1, not on a
        // value left by an earlier test in the same process.
        MainBunttonManager.resourceId = null;
        // Waits until the first hot movie's cover is drawn, the sign that the home list has
        // arrived, before clicking it.
        Assert.True(App.Until(() => GameObject.Find(Home + "Content/HotItems/Movie/Item1").GetComponent<Image>().sprite != null));
        App.Do("click " + Home + "Content/HotItems/Movie/Item1");
        Assert.True(App.Until(() => MainBunttonManager.resourceId == "movie_1"));
        App.Do("click Canvas/MovieItemInfoPanleView/Panel/saomiao");
        // Ready: the targets' videos are loaded (a frame after the targets and their handlers came).
        Assert.True(App.Until(() => GameObject.Find("ImageTargets/2/CameVideoPanel_2") != null
            && Player("2").GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.READY));
        // Checked after the wait, so the switch to the movie scan scene has already happened.
        Assert.Equal("VideoScanner", Application.loadedLevelName);
    }

    // Logged in, the seed book's page opened from the home page and its scan button tapped.
    static void ScanSeedBook()
    {
        PlayerPrefs.SetString(PlayerPrefsEnum.User.ToString(), User);
        Assert.True(App.Until(() => GameObject.Find(Home + "Content/HotItems/Book/Item1").GetComponent<Image>().sprite != null));
        App.Do("click " + Home + "Content/HotItems/Book/Item1");
        // Waits for the page's own downloads of the target config and the dataset xml, so the scan
        // starts with both on disk.
        Assert.True(App.Until(() => File.Exists(Local("resource/book_1/TargetConfig.xml")) && File.Exists(Local("QCAR/book_1.xml"))));
        App.Do("click Canvas/BookItemInfoPanleView/Panel/saomiao");
        // Ready means BookScen is loaded, page 2's video plane exists and the static
        // BookPlayVideo.mediaPlayer has left NOT_READY.
        Assert.True(App.Until(() => Application.loadedLevelName == "BookScen" && GameObject.Find("Canvas/2/VideoPlan(Clone)/VideoCamera/VideoPlan_2") != null
            && BookPlayVideo.mediaPlayer != null && BookPlayVideo.mediaPlayer.GetCurrentState() != MediaPlayerCtrl.MEDIAPLAYER_STATE.NOT_READY));
    }

    [Fact]
    public void MovieScanDownloadsPlaysEachTargetsOwnVideoAndModelAndReturns()
    {
        App.Start();
        ScanSeedMovie();
        // Dataset, target config, model bundle, sound and the shared StreamingAssets bundle must
        // all be on disk once the scan scene is ready.
        Assert.True(File.Exists(Local("QCAR/movie_1.xml")));
        Assert.True(File.Exists(Local("resource/movie_1/TargetConfig.xml")));
        Assert.True(File.Exists(Local("resource/movie_1/media/movie_1.unity3d")));
        Assert.True(File.Exists(Local("resource/movie_1/media/movie_1.mp3")));
        Assert.True(File.Exists(Local("StreamingAssets.unity3d")));

        // The found and lost commands name a target under ImageTargets; that target's player and
        // model respond to them.
        App.Do("found 1");
        Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, Player("1").GetCurrentState());
        // Target 1 plays movie_1.mp4 and target 2 below plays movie_1b.mp4, so each target must
        // read its own config node rather than a shared one.
        Assert.EndsWith("/resource/movie_1/media/movie_1.mp4", Player("1").m_strFileName);
        Assert.True(Model("1").activeSelf);
        App.Do("lost 1");
        Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED, Player("1").GetCurrentState());
        Assert.False(Model("1").activeSelf);
        // The second target plays the video its config node names.
        App.Do("found 2");
        Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, Player("2").GetCurrentState());
        Assert.EndsWith("/resource/movie_1/media/movie_1b.mp4", Player("2").m_strFileName);
        Assert.True(Model("2").activeSelf);
        // Finding target 2 does not resume target 1, which its lost command paused.
        Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED, Player("1").GetCurrentState());

        // Return: MainScene again, with the page the scan started from on top.
        App.Do("click Canvas/Return");
        // Polls because the return reloads MainScene before the movie page is shown again.
        Assert.True(App.Until(() => App.Active("Canvas/MovieItemInfoPanleView")));
        Assert.Equal("MainScene", Application.loadedLevelName);
        // The movie's title in the server's history shows the scan was recorded for User.
        Assert.Contains("星际旅行", History());
    }

    // The user's viewing history as the server keeps it (ServerAPI is first read here, after App set the address).
    static string History()
    {
        using (var client = new WebClient())
        {
            return Regex.Unescape(client.DownloadString(ServerAPI.Get_HISTORY + "?userid=" + User));
        }
    }

    [Fact]
    public void BookScanPlaysThePagesMp3OrVideoWithVideoChoicePlayPauseAndReturns()
    {
        App.Start();
        ScanSeedBook();
        // Scanning the book leaves its sound and model bundle on disk and page 2's model
        // instantiated.
        Assert.True(File.Exists(Local("resource/book_1/media/3.mp3")));
        Assert.True(File.Exists(Local("resource/book_1/media/book_1.unity3d")));
        Assert.True(App.Active("Canvas/2/model(Clone)"));

        // Page 1 has the background music 3.mp3.
        App.Do("found 1");
        // Page 1's music is an AudioSource on Canvas/1; App.Until is needed because it starts
        // after the found command returns.
        AudioSource music = GameObject.Find("Canvas/1").GetComponent<AudioSource>();
        Assert.True(App.Until(() => music.isPlaying));
        App.Do("lost 1");
        // Losing the page stops the music at once, so there is no wait here.
        Assert.False(music.isPlaying);

        // Page 2 has the video; the play button and the progress follow the player.
        var video = GameObject.Find("Canvas/2/VideoPlan(Clone)/VideoCamera/VideoPlan_2").GetComponent<MediaPlayerCtrl>();
        var playOrPause = GameObject.Find("Canvas/VerticalUI/TopBar/PlayOrPause").GetComponent<Image>();
        var book = GameObject.Find("Canvas").GetComponent<BookPlayVideo>();
        // The found handler runs to its end (the log is standard error).
        TextWriter error = System.Console.Error;
        var log = new StringWriter();
        System.Console.SetError(log);
        try { App.Do("found 2"); }
        finally { System.Console.SetError(error); }
        Assert.DoesNotContain("[Exception]", log.ToString());
        Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, video.GetCurrentState());
        Assert.EndsWith("/resource/book_1/media/book_1.mp4", video.m_strFileName);
        // While the video plays the button shows the pause sprite, and the play sprite while it is
        // paused.
        Assert.Same(book.PauseSprite, playOrPause.sprite);
        // The progress Slider rises above zero only once playback advances, hence the wait.
        Assert.True(App.Until(() => GameObject.Find("Canvas/VerticalUI/TopBar/Progress").GetComponent<Slider>().value > 0));
        App.Do("click Canvas/VerticalUI/TopBar/PlayOrPause");
        Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED, video.GetCurrentState());
        Assert.Same(book.PlaySprite, playOrPause.sprite);
        App.Do("click Canvas/VerticalUI/TopBar/PlayOrPause");
        Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, video.GetCurrentState());
        // The menu's video choice loads the book's other video.
        App.Do("click Canvas/VerticalUI/TopBar/Menu");
        // The file name changes at once on the Video_1 click, but playing the new video is waited
        // for.
        App.Do("click Canvas/VerticalUI/MenuPanel/Buttons/Video_1");
        Assert.EndsWith("/resource/book_1/media/book_1b.mp4", video.m_strFileName);
        Assert.True(App.Until(() => video.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING));
        // Losing the page pauses the video the menu loaded, not only the first one.
        App.Do("lost 2");
        Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED, video.GetCurrentState());

        App.Do("click Canvas/VerticalUI/TopBar/Return");
        Assert.True(App.Until(() => Application.loadedLevelName == "MainScene" && App.Active("Canvas/BookItemInfoPanleView")));
        Assert.Contains("恐龙百科", History());
    }

    // Besides its own dataset the book lists a second one, and a dataset, a sound and a config that the server lacks.
    [Fact]
    public void BookScanKeepsEachDatasetsNameAndSavesNoFailedDownload()
    {
        // Ids -1 to -4 are negative for the cleanup in finally; going by the comment above, type
        // 10 rows are datasets, 9 a sound and 11 a config, and only -2, book_2's dataset, exists
        // on the server.
        Rows("INSERT INTO resources (id, resourceid, type, resourceurl) VALUES (-2, 'book_1', '10', '/resource/book_2/book_2.dat'), "
            + "(-1, 'book_1', '10', '/resource/book_1/gone.dat'), (-3, 'book_1', '9', '/resource/book_1/media/gone.mp3'), "
            + "(-4, 'book_1', '11', '/resource/book_1/gone.xml')");
        try
        {
            App.Start();
            Assert.True(App.Until(() => GameObject.Find(Home + "Content/HotItems/Book/Item1").GetComponent<Image>().sprite != null));
            App.Do("click " + Home + "Content/HotItems/Book/Item1");
            // book_2's dataset must be saved as QCAR/book_2.xml under its own name, not over
            // book_1.xml.
            Assert.True(App.Until(() => File.Exists(Local("resource/book_1/TargetConfig.xml")) && File.Exists(Local("QCAR/book_1.xml"))
                && File.Exists(Local("QCAR/book_2.xml"))));
            // The scene fetches both datasets again itself.
            File.Delete(Local("QCAR/book_1.xml"));
            File.Delete(Local("QCAR/book_2.xml"));
            // A double tap starts the download twice on the same page.
            TextWriter error = System.Console.Error;
            var log = new StringWriter();
            System.Console.SetError(log);
            try
            {
                // Both taps go through Program.Command back to back with no wait between them, so
                // the second arrives while the first download is running.
                Program.Command("click Canvas/BookItemInfoPanleView/Panel/saomiao");
                Program.Command("click Canvas/BookItemInfoPanleView/Panel/saomiao");
            }
            finally { System.Console.SetError(error); }
            Assert.DoesNotContain("[Exception]", log.ToString());
            Assert.True(App.Until(() => Application.loadedLevelName == "BookScen" && GameObject.Find("Canvas/2/VideoPlan(Clone)/VideoCamera/VideoPlan_2") != null
                && BookPlayVideo.mediaPlayer != null && BookPlayVideo.mediaPlayer.GetCurrentState() != MediaPlayerCtrl.MEDIAPLAYER_STATE.NOT_READY
                && File.Exists(Local("QCAR/book_1.xml")) && File.Exists(Local("QCAR/book_2.xml"))));
            // No gone* file may exist anywhere under the data folder: a failed download leaves no
            // file, empty or partial.
            Assert.Empty(Directory.GetFiles(Local(""), "gone*", SearchOption.AllDirectories));
            App.Do("click Canvas/VerticalUI/TopBar/Return");
            Assert.True(App.Until(() => Application.loadedLevelName == "MainScene"));
        }
        finally
        {
            // Removes every negative-id row, the ones this test added, even when an assert above
            // failed.
            Rows("DELETE FROM resources WHERE id < 0");
        }
    }

    [Fact]
    public void ABookWhoseDatasetIsNotListedStillOpensItsScene()
    {
        // Marks book_2's dataset rows deleted so the book has no dataset listed; the finally block
        // sets isdelete back to '0'.
        Rows("UPDATE resources SET isdelete='1' WHERE resourceid='book_2' AND type='10'");
        try
        {
            App.Start();
            Assert.True(App.Until(() => GameObject.Find(Home + "Content/HotItems/Book/Item2").GetComponent<Image>().sprite != null));
            App.Do("click " + Home + "Content/HotItems/Book/Item2");
            // Only the config is waited for, since no dataset is listed to download.
            Assert.True(App.Until(() => File.Exists(Local("resource/book_2/TargetConfig.xml"))));
            App.Do("click Canvas/BookItemInfoPanleView/Panel/saomiao");
            Assert.True(App.Until(() => Application.loadedLevelName == "BookScen"));
            App.Do("click Canvas/VerticalUI/TopBar/Return");
            Assert.True(App.Until(() => Application.loadedLevelName == "MainScene"));
        }
        finally
        {
            Rows("UPDATE resources SET isdelete='0' WHERE resourceid='book_2' AND type='10'");
        }
    }

    [Fact]
    public void BackFromAScanSceneHomeMineAndLoginPagesWorkAsOnAFirstStart()
    {
        App.Start();
        ScanSeedBook();
        App.Do("click Canvas/VerticalUI/TopBar/Return");
        Assert.True(App.Until(() => Application.loadedLevelName == "MainScene" && App.Active("Canvas/BookItemInfoPanleView")));
        // One GameManager with its managers; the copy that came with the scene is gone.
        Assert.Single(Object.FindObjectsOfType<Main>());
        Assert.True(TipsPlanelView.Instance != null && TipsPlanelView.Instance.gameObject.activeInHierarchy);
        // The kept dialog manager hid the new scene's single dialog and shows through it.
        Assert.False(App.Active("Canvas/SingleDialogePanel"));
        // The kept manager's ShowSingleDialoge must reach the panel of the reloaded scene; hiding
        // it again restores the page before the navigation below.
        Main.GetManager<PanelManagerInstance>().ShowSingleDialoge("x");
        Assert.True(App.Active("Canvas/SingleDialogePanel"));
        Main.GetManager<PanelManagerInstance>().HideSingleDialoge();
        App.Do("click Canvas/BookItemInfoPanleView/back");
        Assert.True(App.Active("Canvas/MainPanleView"));
        // The home page's loading view must not take the book scene up again.
        Assert.Null(LoadingSenceView.iphone);
        // Menu, Mine and login pages must each still open after the return, as on a first start.
        App.Do("click " + Home + "TopBar/MenuBar/MenuButton");
        Assert.True(App.Active(Home + "TopBar/MenuBar/MenuItem"));
        App.Do("click Canvas/BottomBarPanelView/MineButton");
        Assert.True(App.Active("Canvas/MinePanleView"));
        App.Do("click Canvas/MinePanleView/MinePage/IconLogin");
        Assert.True(App.Active("Canvas/LoginPage"));
        Assert.Equal("MainScene", Application.loadedLevelName);
    }

    [Fact]
    public void ACancelActionThatComesWhileLoadingShowsTakesTheCancelButton()
    {
        App.Start();
        // The scan button shows the tip first; the download's progress then brings its cancel.
        ShowLoadingConstroller.Instance.Execute(new Assets.SelfCreated.Scripts.Framework.Core.Message("Start"));
        bool cancelled = false;
        // A second Start arrives while the loading is shown, carrying progress text and a cancel
        // label; its callback is the one the cancel button must run.
        ShowLoadingConstroller.Instance.Execute(new Assets.SelfCreated.Scripts.Framework.Core.Message("Start", "正在下载资源 1/3 0%", "取消"), () => cancelled = true);
        App.Do("click GameManager/TipsCanvas/TipsPlanelView/Loading/CancelButton");
        Assert.True(cancelled);
        // Cancelling also hides the loading panel.
        Assert.False(App.Active("GameManager/TipsCanvas/TipsPlanelView/Loading"));
    }

    [Fact]
    public void SecondScanFetchesOnlyTheFilesMissingOnDisk()
    {
        App.Start();
        ScanSeedMovie();
        // The bundle is overwritten with marker text and the sound deleted, so the second scan
        // must fetch the sound and leave the bundle; the kept text shows no download replaced it.
        File.WriteAllText(Local("resource/movie_1/media/movie_1.unity3d"), "kept");
        File.Delete(Local("resource/movie_1/media/movie_1.mp3"));
        App.Do("click Canvas/Return");
        Assert.True(App.Until(() => App.Active("Canvas/MovieItemInfoPanleView")));

        App.Do("click Canvas/MovieItemInfoPanleView/Panel/saomiao");
        Assert.True(App.Until(() => Application.loadedLevelName == "VideoScanner" && GameObject.Find("ImageTargets/2/CameVideoPanel_2") != null));
        Assert.Equal("kept", File.ReadAllText(Local("resource/movie_1/media/movie_1.unity3d")));
        Assert.True(File.Exists(Local("resource/movie_1/media/movie_1.mp3")));
    }

    // The scanner fetches what is not on disk itself: a second dataset keeps its own name, and a dataset and a config that the
    // server lacks leave no file.
    [Fact]
    public void MovieScannerKeepsEachDatasetsNameAndSavesNoFailedDownload()
    {
        // Three negative-id rows: movie_2's dataset as a second dataset, and a dataset and a
        // config the server lacks; removed in finally.
        Rows("INSERT INTO resources (id, resourceid, type, resourceurl) VALUES (-2, 'movie_1', '10', '/resource/movie_2/movie_2.dat'), "
            + "(-1, 'movie_1', '10', '/resource/movie_1/gone.dat'), (-3, 'movie_1', '11', '/resource/movie_1/gone.xml')");
        try
        {
            App.Start();
            // With RetrenAction cleared and resourceId set by hand, the home top bar's scan button
            // opens the scanner for movie_1 without visiting its page.
            MainBunttonManager.RetrenAction = null;
            MainBunttonManager.resourceId = "movie_1";
            App.Do("click " + Home + "TopBar/Scan");
            Assert.True(App.Until(() => Application.loadedLevelName == "VideoScanner" && GameObject.Find("ImageTargets/2/CameVideoPanel_2") != null
                && File.Exists(Local("QCAR/movie_1.xml")) && File.Exists(Local("QCAR/movie_2.xml"))));
            // As in the book test, a failed download must leave no gone* file anywhere under the
            // data folder.
            Assert.Empty(Directory.GetFiles(Local(""), "gone*", SearchOption.AllDirectories));
        }
        finally
        {
            Rows("DELETE FROM resources WHERE id < 0");
        }
    }

    [Fact]
    public void HomeScanButtonOpensTheMovieScannerAndItsReturnGoesHome()
    {
        App.Start();
        // With RetrenAction cleared, the scanner's Return is expected to land on the home page
        // rather than an item page.
        MainBunttonManager.RetrenAction = null;
        App.Do("click " + Home + "TopBar/Scan");
        Assert.True(App.Until(() => Application.loadedLevelName == "VideoScanner" && App.Active("Canvas/Return")));
        App.Do("click Canvas/Return");
        Assert.True(App.Until(() => Application.loadedLevelName == "MainScene" && App.Active("Canvas/MainPanleView")));
    }
}
