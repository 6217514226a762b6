/*
 * Opens the movie, book, company and activity detail pages as a user would, from the home page's
 * module tile through its list, and checks their texts, gallery, intro toggle, favourite star,
 * ticket page, picture saving and scan. Each Page value holds the scene paths and expected content
 * that differ between the four pages, so Open, Leave, Gallery, Text and Star serve all of them.
 * Every Open is paired with a Leave, which walks back to the home page, so the next page opens
 * from the same place. Favourites and scan history are checked on the server's side, through
 * App.ServerStore or its HTTP API, under a fresh user name.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using QuavaVan;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DetailPageTests
{
    class Page
    {
        /// <summary>
        /// Picture names the file expected in the folder's image directory; it defaults to h.png,
        /// and only the activity page overrides it.
        /// </summary>
        public string Module, List, Row, View, Title, Unfold, Star, Name, Folder, Picture = "h.png";
    }

    static readonly Page Movie = new Page { Module = "Movie", List = "MovieModulePanleView", Row = "movie_1", View = "MovieItemInfoPanleView", Title = "Panel/name", Unfold = "Panel/jianjie/OpenBtn", Star = "Panel/shoucang", Name = "星际旅行", Folder = "movie_1" };
    static readonly Page Book = new Page { Module = "Book", List = "BookModulePanleView", Row = "3", View = "BookItemInfoPanleView", Title = "Panel/bookName", Unfold = "Panel/jianjie/ButtonOpen", Star = "Panel/ButtonCollent", Name = "恐龙百科", Folder = "book_1" };
    static readonly Page Company = new Page { Module = "EnterPrise", List = "EnterPriseRevealsPanleView", Row = "5", View = "EnterPriseRevealsItemInfoPanleView", Title = "Panel/name", Unfold = "Panel/jianjie/OpenBtn", Star = "Panel/shoucang", Name = "未来汽车", Folder = "company_1" };
    static readonly Page Activity = new Page { Module = "Activity", List = "ActivityModulePanleView", Row = "7", View = "ActivityItemInfoPanleView", Title = "Panel/name", Unfold = "Panel/jianjie/OpenBtn", Star = "Panel/shoucang", Name = "公园寻宝", Folder = "activity_1", Picture = "1.png" };

    static Transform Gallery(Page p)
    {
        // The book page keeps its gallery under another path; p == Book compares references, which
        // works because the four pages are single static instances.
        var root = GameObject.Find("Canvas/" + p.View).transform.FindChild(p == Book ? "Panel/jieshao/wanfa/SlideView/SpotBillPanel" : "Panel/JieShao/wanFa_1/ScanerBill/SpotBillPanel");
        return root.FindChild("HorizontalPanel/Panel");
    }

    static string Text(Page p, string path)
    {
        return GameObject.Find("Canvas/" + p.View + "/" + path).GetComponent<Text>().text;
    }

    // From the home page through the module's list, as a user goes; waits for the texts and the gallery,
    // and with starred for the star that the server's favourite check sets: a tap before it would be undone.
    static void Open(Page p, bool starred = false)
    {
        App.Do("click Canvas/MainPanleView/BackgroundScrollView/Content/Modules/" + p.Module);
        Assert.True(App.Until(() => App.Active("Canvas/" + p.List + "/List/" + p.Row)));
        Assert.True(Program.Command("click Canvas/" + p.List + "/List/" + p.Row));
        var star = GameObject.Find("Canvas/" + p.View + "/" + p.Star).GetComponent<Image>();
        // Clearing the star first means the wait below can only end once the server's favourite
        // check has set a sprite again.
        if (starred)
            star.sprite = null;
        // Waits for the title, a non-empty gallery whose pictures have all loaded, and, when
        // asked, the star; p.View labels a failed wait.
        Assert.True(App.Until(() => Text(p, p.Title) == p.Name && Gallery(p).childCount > 0 && Gallery(p).Cast<Transform>().All(t => t.GetComponent<Image>().sprite != null) && (!starred || star.sprite != null)), p.View);
    }

    static void Leave(Page p)
    {
        App.Do("click Canvas/" + p.View + "/back");
        App.Do("click Canvas/" + p.List + "/Back");
        // Leave always ends on the home page, which the next Open starts from.
        Assert.Same(MainPanleContext.Instance, ContextManager.currentView);
    }

    static string Star(Page p)
    {
        return GameObject.Find("Canvas/" + p.View + "/" + p.Star).GetComponent<Image>().sprite.name;
    }

    [Fact]
    public void EachPageShowsItsTextsGalleryAndUnfoldsItsIntro()
    {
        App.Start();
        var sql = Main.GetManager<SqlManager>();
        foreach (var p in new[] { Movie, Book, Company, Activity })
        {
            Open(p);
            // The page's name must match the local database's record for its resource folder.
            Assert.Equal(p.Name, sql.GetForlderInfos(new ForlderDataModel { ForlderName = p.Folder }).ResourceName);
            Assert.True(File.Exists(Path.Combine(App.Data, "app", "resource", p.Folder, "image", p.Picture)), p.Folder);
            App.Do("click Canvas/" + p.View + "/" + p.Unfold);
            // After the intro is unfolded, its button reads 收起.
            Assert.Equal("收起", Text(p, p.Unfold + "/Text"));
            Leave(p);
        }
    }

    [Fact]
    public void AGalleryPictureOnDiskIsReadFromThere()
    {
        App.Start();
        foreach (var p in new[] { Movie, Book })
        {
            Open(p);
            Leave(p);
            // A picture of its own size in place of the saved one: reopening shows that one.
            File.WriteAllBytes(Path.Combine(App.Data, "app", "resource", p.Folder, "image", "h.png"),
                new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 0, 7, 0, 0, 0, 3 });
            // The gallery's first item must now show the file written above, 7 pixels wide,
            // instead of the saved one.
            Open(p);
            Assert.True(App.Until(() => Gallery(p).FindChild("Item_Billl_1") != null));
            Assert.Equal(7, Gallery(p).FindChild("Item_Billl_1").GetComponent<Image>().sprite.texture.width);
            Leave(p);
        }
    }

    [Fact]
    public void TheFavouriteIsSentOnLeavingAndReadOnReopening()
    {
        App.Start();
        // A new user name per run keeps favourites from other runs out of the check.
        PlayerPrefs.SetString(PlayerPrefsEnum.User.ToString(), "fav-" + Guid.NewGuid().ToString("N"));
        // The movie and activity pages name their "on" picture ShouCangOff.
        foreach (var c in new[] { new { P = Movie, On = "ShouCangOff", Off = "ShouCangOn" }, new { P = Book, On = "collectON", Off = "collectOff" }, new { P = Activity, On = "ShouCangOff", Off = "ShouCangOn" } })
        {
            // The first tap turns the star on and the second turns it off; each state must survive
            // leaving and reopening, so it was sent on leave and read back on open.
            foreach (var want in new[] { c.On, c.Off })
            {
                Open(c.P, starred: true);
                App.Do("click Canvas/" + c.P.View + "/" + c.P.Star);
                Assert.Equal(want, Star(c.P));
                Leave(c.P);
                Open(c.P, starred: true);
                Assert.Equal(want, Star(c.P));
                Leave(c.P);
            }
        }
    }

    [Fact]
    public void LeavingAPageBeforeItLoadedSendsNoFavourite()
    {
        // One user for all three rounds; each round starts the app afresh and sets it again, so
        // earlier rounds' favourites stay on the server.
        string user = "fav-" + Guid.NewGuid().ToString("N");
        // On a new start a page is left at once, before its favourite check, after another page's favourite: that one stays.
        foreach (var c in new[] { new { P = Activity, Fav = Movie, Type = "1" }, new { P = Company, Fav = Movie, Type = "1" }, new { P = Movie, Fav = Company, Type = "2" } })
        {
            App.Start();
            PlayerPrefs.SetString(PlayerPrefsEnum.User.ToString(), user);
            Open(c.Fav);
            // In the company's round the movie is a favourite already.
            if (c.P != Company)
                App.Do("click Canvas/" + c.Fav.View + "/" + c.Fav.Star);
            Leave(c.Fav);
            App.Do("click Canvas/MainPanleView/BackgroundScrollView/Content/Modules/" + c.P.Module);
            Assert.True(App.Until(() => App.Active("Canvas/" + c.P.List + "/List/" + c.P.Row)));
            // The row is opened and left straight away, without Open's waits, so the page's
            // favourite check cannot have finished.
            Assert.True(Program.Command("click Canvas/" + c.P.List + "/List/" + c.P.Row));
            Leave(c.P);
            // Gives any favourite sent on leaving time to reach the server before the store is
            // read.
            App.Do("wait 1");
            using (var store = App.ServerStore())
                Assert.Single(store.Query("SELECT type FROM favourites WHERE userid=@p0 AND type=@p1", user, c.Type));
        }
    }

    [Fact]
    public void AGuestIsSentToTheLogInPage()
    {
        // The second start shows no guide pages, which back would close first.
        App.Start();
        // The second start, with fresh: false, shows no guide pages, which the back taps in Leave
        // would otherwise close first.
        App.Start(fresh: false);
        foreach (var p in new[] { Movie, Book })
        {
            Open(p);
            App.Do("click Canvas/" + p.View + "/" + p.Star);
            Assert.Same(LoginPanelContext.Instance, ContextManager.currentView);
            // Escape returns from the login page to the detail page so Leave can walk back.
            App.Do("key Escape");
            Leave(p);
        }
    }

    [Fact]
    public void TicketOpensTheWebPageAndSaveHandsThePicturesToTheAlbum()
    {
        App.Start();
        Open(Movie);
        App.Do("click Canvas/MovieItemInfoPanleView/Panel/goupiao");
        var web = OpenWebController.GetInstance.GetComponent<UniWebView>();
        Assert.Equal(ServerAPI.WebUrl + "/index.html?sb=0", web.url);
        // Shown once the page came: the lower half of the screen.
        Assert.True(App.Until(() => web.insets.top == UniWebViewHelper.screenHeight / 2));

        // Clearing the recorded calls lets Single see only the calls the save tap makes.
        AndroidJavaObject.Calls.Clear();
        App.Do("click Canvas/MovieItemInfoPanleView/Panel/DownloadImageButton");
        string call = Assert.Single(AndroidJavaObject.Calls, c => c.Contains(".SaveJpg("));
        Assert.Contains("resource/movie_1/image/h", call);
        // Only the page's h pictures are saved, none named p.
        Assert.DoesNotContain("image/p", call);
    }

    [Fact]
    public void ScanRecordsTheHistoryOfAUserAndStartsTheDownload()
    {
        App.Start();
        string user = "scan-" + Guid.NewGuid().ToString("N");
        PlayerPrefs.SetString(PlayerPrefsEnum.User.ToString(), user);
        Open(Movie);
        App.Do("click Canvas/MovieItemInfoPanleView/Panel/saomiao");
        // Scanning downloads the movie's target file into its resource folder.
        Assert.True(App.Until(() => File.Exists(Path.Combine(App.Data, "app", "resource", "movie_1", "TargetConfig.xml"))));
        // The server's history for this new user must hold exactly one entry, the scan just made.
        Assert.True(App.Until(() => LitJson.JsonMapper.ToObject(new WebClient().DownloadString(ServerAPI.Get_HISTORY + "?userid=" + user))["data"].Count == 1));
    }
}
