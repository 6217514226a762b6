/*
 * Drives the company AR scanner end to end through App's scripted commands ("click", "found",
 * "lost", "wait"), then checks scene objects, video player state, files on disk and the server's
 * resources table. OpenScanner is the shared entry point. It walks from the home page's company
 * item to the scanner scene and returns only once target 1 has its model clone and the load
 * controller holds resource URLs, so each test calls App.Start before it. Video and Model look up
 * the target's panel by number on every call, so they always see the current scene. Tests that add
 * server rows through ScanTests.Rows delete them in finally, so later tests see only the seed.
 */
using System.IO;
using QuavaVan;
using UnityEngine;
using Xunit;

public class EnterPriseScanTests
{
    /// <summary>
    /// Prefix for the vertical layout's canvas; paths under HerizontalUI are written out in full
    /// because that layout has no constant.
    /// </summary>
    const string Ui = "Canvas/VerticalUI/";

    // From the home page's company to the scanner scene with its targets loaded, as a user taps it.
    internal static void OpenScanner(int item)
    {
        // The item number is appended as is: item 1 gives ".../EnterPrise/Item1".
        string hot = "Canvas/MainPanleView/BackgroundScrollView/Content/HotItems/EnterPrise/Item" + item;
        // The click is sent only after the item's picture is drawn, which shows the home list has
        // been filled from the server.
        Assert.True(App.Until(() => GameObject.Find(hot).GetComponent<UnityEngine.UI.Image>().sprite != null));
        App.Do("click " + hot);
        // The page knows the company's resources once its gallery is in.
        Assert.True(App.Until(() => App.Active("Canvas/EnterPriseRevealsItemInfoPanleView/Panel/JieShao/wanFa_1/ScanerBill/SpotBillPanel/VerticalPanel/Panel/Item_Bill_4")));
        // Clicked only after the page shows the bill item above, so the company's resources are
        // known when the scanner opens.
        App.Do("click Canvas/EnterPriseRevealsItemInfoPanleView/Panel/saomiao");
        // The model clone appears under the panel after the scene loads; until it does, Model()
        // would throw, because FindChild returns null and .gameObject is then read on it.
        Assert.True(App.Until(() => Application.loadedLevelName == "EnterPriseScanner" && GameObject.Find("ImageTargets/1/CameVideoPanel_1") != null
            && GameObject.Find("ImageTargets/1/CameVideoPanel_1").transform.FindChild("model(Clone)") != null));
        // resourceUrlList is static, so a non-empty list shows the scanner has filled it for this
        // company.
        Assert.True(App.Until(() => EnterPriseLoadController.resourceUrlList.Count > 0));
        // The targets' handlers start a frame after the targets and hear their status then: a lost one pauses the current video.
        App.Do("wait 1");
    }

    /// <summary>
    /// Builds the panel path from the target name: "1" gives "ImageTargets/1/CameVideoPanel_1". It
    /// throws if the panel is not in the scene.
    /// </summary>
    static MediaPlayerCtrl Video(string target)
    {
        return GameObject.Find("ImageTargets/" + target + "/CameVideoPanel_" + target).GetComponent<MediaPlayerCtrl>();
    }

    static GameObject Model(string target)
    {
        // Throws when the panel has no "model(Clone)" child, because FindChild then returns null.
        return GameObject.Find("ImageTargets/" + target + "/CameVideoPanel_" + target).transform.FindChild("model(Clone)").gameObject;
    }

    [Fact]
    public void AFoundTargetPlaysItsVideoAndShowsItsModelUntilLost()
    {
        App.Start();
        OpenScanner(1);
        // Before any detection, the model is inactive.
        Assert.False(Model("1").activeSelf);

        // Simulates target 1 being detected by the tracker.
        App.Do("found 1");
        Assert.True(App.Until(() => Video("1").GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING));
        Assert.True(Model("1").activeSelf);
        // The path comes from company_1's seeded media resource.
        Assert.EndsWith("/resource/company_1/media/company_1.mp4", Video("1").m_strFileName);

        App.Do("lost 1");
        Assert.False(Model("1").activeSelf);
        // Read without waiting: losing the target pauses the video within the same step.
        Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED, Video("1").GetCurrentState());
    }

    // Next and previous step on from the video the found target plays, and wrap at either end.
    [Fact]
    public void NextAndPreviousStepThroughTheCompanysVideosFromTheFoundOne()
    {
        // Adds a second type '5' video for company_1. The fixed id 1000 lets finally delete
        // exactly this row.
        ScanTests.Rows("INSERT INTO resources (id, resourceid, type, resourceurl, resourcename) VALUES (1000, 'company_1', '5', '/resource/company_1/media/company_1b.mp4', '视频二')");
        try
        {
            App.Start();
            OpenScanner(1);
            App.Do("found 1");
            Assert.True(App.Until(() => Video("1").GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING));

            // The list is [company_1.mp4, company_1b.mp4]. Right moves from the first to the
            // second, Right again wraps back to the first, and Left from the first wraps to the
            // last.
            App.Do("click " + Ui + "BottomBar/Right_Button");
            Assert.EndsWith("/company_1/media/company_1b.mp4", Video("1").m_strFileName);
            Assert.True(App.Until(() => Video("1").GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING));
            App.Do("click " + Ui + "BottomBar/Right_Button");
            Assert.EndsWith("/company_1/media/company_1.mp4", Video("1").m_strFileName);
            App.Do("click " + Ui + "BottomBar/Left_Button");
            Assert.EndsWith("/company_1/media/company_1b.mp4", Video("1").m_strFileName);
        }
        finally
        {
            // Removes the added video even when an assertion failed.
            ScanTests.Rows("DELETE FROM resources WHERE id = 1000");
        }
    }

    [Fact]
    public void AModelTheConfigKeepsStaysWhenItsTargetIsLost()
    {
        App.Start();
        // The cached config starts with an XML declaration.
        string config = Path.Combine(App.Data, "app", "resource", "company_2", "TargetConfig.xml");
        // Saves the server's config, with the declaration prepended, into company_2's resource
        // folder, so the scanner finds a cached copy before it opens.
        Directory.CreateDirectory(Path.GetDirectoryName(config));
        using (var client = new System.Net.WebClient())
        {
            File.WriteAllText(config, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" + client.DownloadString(ServerAPI.Url + "/resource/company_2/TargetConfig.xml"));
        }
        // Company 2's config governs these targets, unlike company 1's in the other tests.
        OpenScanner(2);
        App.Do("found 1");
        Assert.True(Model("1").activeSelf);
        App.Do("lost 1");
        // Here losing the target leaves the model active and the panel's renderer enabled, whereas
        // for company 1 the model is hidden.
        Assert.True(Model("1").activeSelf);
        Assert.True(Model("1").transform.parent.GetComponent<Renderer>().enabled);
    }

    [Fact]
    public void TheBarsPauseSwitchLayoutTakePhotosShowPostersAndKeepTheFavourite()
    {
        App.Start();
        // A stored user id is what lets the menu's favourite entry act; without one it does
        // nothing.
        PlayerPrefs.SetString(PlayerPrefsEnum.User.ToString(), "u-scan");
        OpenScanner(1);
        App.Do("found 1");
        Assert.True(App.Until(() => Video("1").GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING));

        // PlayOrPause toggles the state, and the state is read right after each click without
        // waiting.
        App.Do("click " + Ui + "TopBar/PlayOrPause");
        Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED, Video("1").GetCurrentState());
        App.Do("click " + Ui + "TopBar/PlayOrPause");
        Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, Video("1").GetCurrentState());

        // From here on, the vertical canvas is inactive, so later clicks use HerizontalUI paths.
        App.Do("click " + Ui + "BottomBar/ChangeUI");
        Assert.True(App.Active("Canvas/HerizontalUI/TopBar/Return"));
        Assert.False(App.Active("Canvas/VerticalUI"));

        // Counts the png files with a colon in their name; taking a photo adds exactly one.
        int photos = Directory.GetFiles(Application.persistentDataPath, "*:*.png").Length;
        App.Do("click Canvas/HerizontalUI/BottomBar/Photo");
        Assert.Equal(photos + 1, Directory.GetFiles(Application.persistentDataPath, "*:*.png").Length);

        const string menu = "Canvas/HerizontalUI/MenuPanel/";
        App.Do("click Canvas/HerizontalUI/TopBar/Menu");
        // Button_0 fills the poster panel; it is expected to end with three children, one per
        // poster.
        App.Do("click " + menu + "Buttons/Button_0");
        var posters = GameObject.Find(menu + "TipsButton/CanScannerPosterPanel/HorizontalPanel/Panel").transform;
        Assert.True(App.Until(() => posters.childCount == 3));

        App.Do("click Canvas/HerizontalUI/TopBar/Menu");
        App.Do("click " + menu + "Buttons/Button_1");
        // Button_1 stores "1" under ShouCang and shows the favourite tip.
        Assert.Equal("1", PlayerPrefs.GetString(PlayerPrefsEnum.ShouCang.ToString()));
        Assert.True(App.Active("GameManager/TipsCanvas/TipsPlanelView/TipShouCang"));

        // Leaving tells the server; the company page the user comes back to asks it again.
        App.Do("click Canvas/HerizontalUI/TopBar/Return");
        Assert.True(App.Until(() => Application.loadedLevelName == "MainScene" && App.Active("Canvas/EnterPriseRevealsItemInfoPanleView")));
        // The preference is cleared first, so the wait can only pass if the returning page asks
        // the server again and writes "1" back.
        PlayerPrefs.SetString(PlayerPrefsEnum.ShouCang.ToString(), "");
        Assert.True(App.Until(() => PlayerPrefs.GetString(PlayerPrefsEnum.ShouCang.ToString()) == "1"));
    }

    // Full screen shows the found target's video through its own camera in the horizontal layout; the
    // button again, or ChangeUI, goes back to the AR camera.
    [Fact]
    public void FullScreenShowsTheFoundVideoThroughItsCameraUntilLeft()
    {
        App.Start();
        OpenScanner(1);
        App.Do("found 1");
        Assert.True(App.Until(() => Video("1").GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING));
        // Both cameras and the icon are captured once and read after each click. The video camera
        // is a child of target 1's panel.
        var ar = GameObject.Find("ARCamera").GetComponent<Camera>();
        var video = Video("1").transform.FindChild("VideoCamera").GetComponent<Camera>();
        var horizontal = GameObject.Find("Canvas").transform.FindChild("HerizontalUI");
        var icon = horizontal.FindChild("TopBar/FullScreen").GetComponent<UnityEngine.UI.Image>();
        var bars = horizontal.GetComponent<CanvasGroup>();

        // Full screen from the vertical layout swaps the cameras, hides the vertical canvas and
        // swaps the icon's texture. The bars fade, so their alpha is awaited.
        App.Do("click " + Ui + "TopBar/FullScreen");
        Assert.True(video.enabled && !ar.enabled);
        Assert.False(App.Active("Canvas/VerticalUI"));
        Assert.Equal("exit", icon.sprite.texture.name);
        Assert.True(App.Until(() => bars.alpha == 0));

        // The second press restores everything at once: alpha is back to 1 with no wait.
        App.Do("click Canvas/HerizontalUI/TopBar/FullScreen");
        Assert.True(ar.enabled && !video.enabled);
        Assert.Equal("fullscreen", icon.sprite.texture.name);
        Assert.Equal(1, bars.alpha);
        Assert.False(App.Active("Canvas/Fullobj"));

        // Entering full screen again and leaving it through ChangeUI must also restore the AR
        // camera and the vertical canvas.
        App.Do("click Canvas/HerizontalUI/TopBar/FullScreen");
        App.Do("click Canvas/HerizontalUI/BottomBar/ChangeUI");
        Assert.True(ar.enabled && !video.enabled);
        Assert.True(App.Active("Canvas/VerticalUI"));
    }

    // Opened without the page's download, the scanner fetches its own files: a second dataset keeps its own name, and a
    // dataset and a config that the server lacks leave no file.
    [Fact]
    public void TheScannersOwnDownloadsKeepEachDatasetsNameAndSaveNoFailedDownload()
    {
        // Negative ids keep these rows apart from the seed: -2 is a second type '10' dataset taken
        // from company_2's path, while -1 (a dataset) and -3 (a type '11' config) point at files
        // the server does not have.
        ScanTests.Rows("INSERT INTO resources (id, resourceid, type, resourceurl) VALUES (-2, 'company_1', '10', '/resource/company_2/company_2.dat'), "
            + "(-1, 'company_1', '10', '/resource/company_1/gone.dat'), (-3, 'company_1', '11', '/resource/company_1/gone.xml')");
        try
        {
            App.Start();
            // Sets the static company id and loads the scene directly, skipping the company page,
            // so the scanner does its own downloads.
            EnterPriseMainBunttonManager.resourceId = "company_1";
            Application.LoadLevel("EnterPriseScanner");
            string qcar = Path.Combine(App.Data, "app", "QCAR");
            // Each dataset's xml is named after its own file, so company_1.xml and company_2.xml
            // both exist side by side.
            Assert.True(App.Until(() => GameObject.Find("ImageTargets/1/CameVideoPanel_1") != null
                && File.Exists(Path.Combine(qcar, "company_1.xml")) && File.Exists(Path.Combine(qcar, "company_2.xml"))));
            // Searches every folder under app; no file whose name starts with "gone" may be left
            // by the failed downloads.
            Assert.Empty(Directory.GetFiles(Path.Combine(App.Data, "app"), "gone*", SearchOption.AllDirectories));
        }
        finally
        {
            // Deletes all three added rows in one statement, because only they have negative ids.
            ScanTests.Rows("DELETE FROM resources WHERE id < 0");
        }
    }

    [Fact]
    public void BackInMainSceneTheHomeMineAndAccountPagesWork()
    {
        App.Start();
        OpenScanner(1);
        // With no user the menu's favourite entry does nothing.
        App.Do("click " + Ui + "TopBar/Menu");
        App.Do("click " + Ui + "MenuPanel/Buttons/Button_1");
        Assert.NotEqual("1", PlayerPrefs.GetString(PlayerPrefsEnum.ShouCang.ToString()));
        App.Do("click " + Ui + "TopBar/Return");
        Assert.True(App.Until(() => Application.loadedLevelName == "MainScene" && App.Active("Canvas/EnterPriseRevealsItemInfoPanleView")));
        // Returning from the scanner puts the company page back as the current context.
        Assert.Same(EnterPriseRevealsItemInfoPanleContext.Instance, ContextManager.currentView);

        App.Do("click Canvas/EnterPriseRevealsItemInfoPanleView/back");
        Assert.Same(MainPanleContext.Instance, ContextManager.currentView);
        // The home page is only used once the book item's picture is drawn.
        Assert.True(App.Until(() => GameObject.Find("Canvas/MainPanleView/BackgroundScrollView/Content/HotItems/Book/Item1").GetComponent<UnityEngine.UI.Image>().sprite != null));
        App.Do("click Canvas/BottomBarPanelView/MineButton");
        Assert.True(App.Active("Canvas/MinePanleView"));
        // IconLogin opens the login page, which becomes the current context.
        App.Do("click Canvas/MinePanleView/MinePage/IconLogin");
        Assert.Same(LoginPanelContext.Instance, ContextManager.currentView);
        Assert.True(App.Active("Canvas/LoginPage/LoginButton"));
    }
}
