using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScanTests
{
    const string Home = "Canvas/MainPanleView/BackgroundScrollView/";
    const string User = "scan-tester";

    static string Local(string path)
    {
        return Path.Combine(App.Data, "app", path);
    }

    static MediaPlayerCtrl Player(string target)
    {
        return GameObject.Find("ImageTargets/" + target + "/CameVideoPanel_" + target).GetComponent<MediaPlayerCtrl>();
    }

    static GameObject Model(string target)
    {
        return GameObject.Find("ImageTargets/" + target + "/CameVideoPanel_" + target).transform.FindChild("3D(Clone)").gameObject;
    }

    // Logged in, the seed movie's page opened from the home page and its scan button tapped.
    static void ScanSeedMovie()
    {
        PlayerPrefs.SetString(PlayerPrefsEnum.User.ToString(), User);
        MainBunttonManager.resourceId = null;
        Assert.True(App.Until(() => GameObject.Find(Home + "Content/HotItems/Movie/Item1").GetComponent<Image>().sprite != null));
        App.Do("click " + Home + "Content/HotItems/Movie/Item1");
        Assert.True(App.Until(() => MainBunttonManager.resourceId == "movie_1"));
        App.Do("click Canvas/MovieItemInfoPanleView/Panel/saomiao");
        // Ready: the targets' videos are loaded (a frame after the targets and their handlers came).
        Assert.True(App.Until(() => GameObject.Find("ImageTargets/2/CameVideoPanel_2") != null
            && Player("2").GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.READY));
        Assert.Equal("VideoScanner", Application.loadedLevelName);
    }

    [Fact]
    public void MovieScanDownloadsPlaysEachTargetsOwnVideoAndModelAndReturns()
    {
        App.Start();
        ScanSeedMovie();
        Assert.True(File.Exists(Local("QCAR/movie_1.xml")));
        Assert.True(File.Exists(Local("resource/movie_1/TargetConfig.xml")));
        Assert.True(File.Exists(Local("resource/movie_1/media/movie_1.unity3d")));
        Assert.True(File.Exists(Local("resource/movie_1/media/movie_1.mp3")));
        Assert.True(File.Exists(Local("StreamingAssets.unity3d")));

        App.Do("found 1");
        Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, Player("1").GetCurrentState());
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
        Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED, Player("1").GetCurrentState());

        // Return: MainScene again, with the page the scan started from on top; its back goes home.
        App.Do("click Canvas/Return");
        Assert.True(App.Until(() => App.Active("Canvas/MovieItemInfoPanleView")));
        Assert.Equal("MainScene", Application.loadedLevelName);
        App.Do("click Canvas/MovieItemInfoPanleView/back");
        Assert.True(App.Active("Canvas/MainPanleView"));
        App.Do("click Canvas/BottomBarPanelView/MineButton");
        Assert.True(App.Active("Canvas/MinePanleView"));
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
    public void SecondScanFetchesOnlyTheFilesMissingOnDisk()
    {
        App.Start();
        ScanSeedMovie();
        File.WriteAllText(Local("resource/movie_1/media/movie_1.unity3d"), "kept");
        File.Delete(Local("resource/movie_1/media/movie_1.mp3"));
        App.Do("click Canvas/Return");
        Assert.True(App.Until(() => App.Active("Canvas/MovieItemInfoPanleView")));

        App.Do("click Canvas/MovieItemInfoPanleView/Panel/saomiao");
        Assert.True(App.Until(() => Application.loadedLevelName == "VideoScanner" && GameObject.Find("ImageTargets/2/CameVideoPanel_2") != null));
        Assert.Equal("kept", File.ReadAllText(Local("resource/movie_1/media/movie_1.unity3d")));
        Assert.True(File.Exists(Local("resource/movie_1/media/movie_1.mp3")));
    }

    [Fact]
    public void HomeScanButtonOpensTheMovieScannerAndItsReturnGoesHome()
    {
        App.Start();
        MainBunttonManager.RetrenAction = null;
        App.Do("click " + Home + "TopBar/Scan");
        Assert.True(App.Until(() => Application.loadedLevelName == "VideoScanner" && App.Active("Canvas/Return")));
        App.Do("click Canvas/Return");
        Assert.True(App.Until(() => Application.loadedLevelName == "MainScene" && App.Active("Canvas/MainPanleView")));
    }
}
