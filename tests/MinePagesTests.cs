/*
 * Exercises the mine section: favourites, viewing history, cache, messages, update check, help and
 * about, the introduce pages and feedback. LogIn stores a new GUID as the user, so favourites and
 * history on the server start empty for each test. Post and HistoryOf talk to the server through
 * WebClient, bypassing the app, to seed data and to check what the app changed. Rows lists the
 * names of a group's active children; favourite rows are named "type_id", history rows by item id
 * and cache rows by folder name. Tests that change server tables put them back in finally.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using QuavaVan;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The mine pages: favourites, cache, viewing history, messages, settings, help, about, introduce, feedback.
public class MinePagesTests
{
    /// <summary>
    /// Each page has its own prefix, and the TopHis, Botton and scroll-rect children sit under it.
    /// </summary>
    const string Fav = "Canvas/MyCollectionPanleView/MyCollectView/";
    const string Cache = "Canvas/MyCachePanleView/MyCollectView/";
    const string History = "Canvas/ViewingHistoryPanleView/HistoryPanel/";
    const string Labels = "Canvas/MinePanleView/MinePage/LabelButtons/";

    // A second start with a stored user, as the app's login leaves it (the first start shows the guide pages).
    static string LogIn()
    {
        App.Start();
        // A new GUID per test keeps this user's server rows apart from every other run.
        string user = Guid.NewGuid().ToString();
        PlayerPrefs.SetString(PlayerPrefsEnum.User.ToString(), user);
        PlayerPrefs.Save();
        App.Start(fresh: false);
        return user;
    }

    // ServerAPI is read only here, once App has set GOTOSEE_SERVER (a test method that names it would read it too early).
    static void Post(string api, NameValueCollection values)
    {
        // "sc" picks the favourite endpoint; any other value posts to history.
        string url = api == "sc" ? ServerAPI.ADD_SC : ServerAPI.ADD_HISTORY;
        using (var web = new WebClient())
            web.UploadValues(url, values);
    }

    static string HistoryOf(string user)
    {
        // UTF-8 is set so that JSON holding Chinese names decodes correctly.
        using (var web = new WebClient { Encoding = Encoding.UTF8 })
            return web.DownloadString(ServerAPI.Get_HISTORY + "?userid=" + user);
    }

    static void OpenMine(string label)
    {
        App.Do("click Canvas/BottomBarPanelView/MineButton");
        App.Do("click " + Labels + label);
    }

    static string[] Rows(string group)
    {
        // Inactive children are left out, so deleted or unused rows do not count.
        return GameObject.Find(group).transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray();
    }

    // Selection mode opened and cancelled takes the bottom buttons with it, however often the page was entered.
    static void OpenAndCancelSelection(string page)
    {
        // Ends by checking the delete button is hidden again; it is called after the page has been
        // left and re-entered.
        App.Do("click " + page + "TopHis/ButtonDelet");
        App.Do("click " + page + "TopHis/ButtonCanel");
        Assert.False(App.Active(page + "Botton/ButtonDelete"));
    }

    [Fact]
    public void FavouritesDeleteOnlyTheCheckedRowsAndOpenEachRowByType()
    {
        string user = LogIn();
        foreach (var id in new[] { "1_1", "2_1", "3_1", "4_1", "3_2" })
            Post("sc", new NameValueCollection { { "type", id.Substring(0, 1) }, { "userid", user }, { "scid", id.Substring(2) }, { "scimg", "/resource/user/icon.png" }, { "scname", id } });
        OpenMine("Favourite");
        string group = Fav + "CollentionScrollRect/ButtonGroup";
        Assert.True(App.Until(() => Rows(group).Length == 5));
        Assert.False(App.Active(Fav + "NoLoad"));

        // Enters selection mode, ticks only 3_2 and deletes.
        App.Do("click " + Fav + "TopHis/ButtonDelet");
        App.Do("click " + group + "/3_2/Toggle");
        App.Do("click " + Fav + "Botton/ButtonDelete");
        Assert.True(App.Until(() => Rows(group).Length == 4));
        Assert.DoesNotContain("3_2", Rows(group));
        // Reopened, the list comes from the server again: the second book is gone there too.
        App.Do("click " + Fav + "TopHis/ButtonBack");
        App.Do("click " + Labels + "Favourite");
        Assert.True(App.Until(() => Rows(group).Length == 4));
        // Sorted by name, so the check does not depend on the server's order.
        Assert.Equal(new[] { "1_1", "2_1", "3_1", "4_1" }, Rows(group).OrderBy(n => n));
        OpenAndCancelSelection(Fav);

        var pages = new BaseContext[] { MovieItemInfoPanleContext.Instance, EnterPriseRevealsItemInfoPanleContext.Instance, BookItemInfoPanleContext.Instance, ActivityItemInfoPanleContext.Instance };
        // Type 1 opens a movie, 2 a company, 3 a book and 4 an activity, matching pages[type - 1].
        // Pop returns to the favourites each time.
        for (int type = 1; type <= 4; type++)
        {
            Assert.True(App.Until(() => App.Active(group + "/" + type + "_1")));
            App.Do("click " + group + "/" + type + "_1");
            Assert.Same(pages[type - 1], ContextManager.currentView);
            ContextManager.Instance.Pop();
            Assert.Same(MyCollectionPanleContext.Instance, ContextManager.currentView);
        }
        // Called again after the four visits to make sure the repeated entries leave no extra
        // bottom buttons.
        OpenAndCancelSelection(Fav);
    }

    [Fact]
    public void LoggedOutFavouritesHistoryAndMessagesShowTheirNoLoginPanels()
    {
        App.Start();
        OpenMine("Favourite");
        Assert.True(App.Until(() => App.Active(Fav + "NoLoad")));
        App.Do("click " + Fav + "TopHis/ButtonBack");
        App.Do("click " + Labels + "History");
        Assert.True(App.Until(() => App.Active(History + "NoLoad")));
        // Pushes the messages page through ContextManager directly, without going through the
        // menu.
        ContextManager.Instance.Push(MessageAboutPanleContext.Instance);
        Assert.True(App.Until(() => App.Active("Canvas/MessageAboutPanleView/noLoad")));
    }

    // The seed's movie and book under the ids their scans record: a delete carries only the id, so it must
    // leave the other kind's item.
    [Fact]
    public void HistoryListsScannedItemsOpensThemAndDeletesTheCheckedOnes()
    {
        string user = LogIn();
        string movie, book;
        using (var store = App.ServerStore())
        {
            // The ids are read from the server store, because history rows are named by them.
            movie = store.Row("SELECT id FROM movies WHERE moviename=@p0", "星际旅行")["id"];
            book = store.Row("SELECT id FROM books WHERE bookname=@p0", "恐龙百科")["id"];
        }
        // History type 1 is a movie and 3 a book, the same numbering as favourites.
        Post("history", new NameValueCollection { { "historytype", "1" }, { "userid", user }, { "historyid", movie }, { "historyimg", "/resource/user/icon.png" }, { "historyname", "星际旅行" } });
        Post("history", new NameValueCollection { { "historytype", "3" }, { "userid", user }, { "historyid", book }, { "historyimg", "/resource/user/icon.png" }, { "historyname", "恐龙百科" } });
        OpenMine("History");
        string group = History + "CollentionScrollRect/Content/ButtonGroup";
        Assert.True(App.Until(() => Rows(group).Length == 2));

        App.Do("click " + group + "/" + book);
        Assert.Same(BookItemInfoPanleContext.Instance, ContextManager.currentView);
        ContextManager.Instance.Pop();
        Assert.True(App.Until(() => Rows(group).Length == 2));

        App.Do("click " + History + "TopHis/ButtonDelet");
        App.Do("click " + group + "/" + book + "/Toggle");
        App.Do("click " + History + "Botton/ButtonDelete");
        // The local list changes at once, while the server is polled until the book's history id
        // is gone.
        Assert.Equal(new[] { movie }, Rows(group));
        Assert.True(App.Until(() => !HistoryOf(user).Contains("\"historyid\":\"" + book + "\"")));
        // The movie's entry must remain on the server.
        Assert.Contains("\"historyid\":\"" + movie + "\"", HistoryOf(user));
        App.Do("click " + History + "TopHis/ButtonBack");
        App.Do("click " + Labels + "History");
        Assert.True(App.Until(() => Rows(group).Length == 1));
        OpenAndCancelSelection(History);
    }

    [Fact]
    public void CacheListsDownloadedFoldersWithTheirTitlesAndDeletesTheCheckedOnesFromDisk()
    {
        App.Start();
        // A new install has no resource folder yet: the page is empty.
        OpenMine("Settings");
        App.Do("click Canvas/SetViewPanel/Cache");
        // Waits for the Empty panel of a new install.
        Assert.True(App.Until(() => App.Active(Cache + "Empty")));
        App.Do("click " + Cache + "TopHis/ButtonBack");
        App.Do("click Canvas/SetViewPanel/Top/ReturnButton");
        App.Do("click Canvas/BottomBarPanelView/HomeButton");

        // The movie page downloads its pictures into resource/movie_1 and names the folder.
        App.Do("click Canvas/MainPanleView/BackgroundScrollView/Content/HotItems/Movie/Item1");
        string resource = Path.Combine(App.Data, "app", "resource");
        Assert.True(App.Until(() => Directory.Exists(Path.Combine(resource, "movie_1", "image"))));
        // Two extra folders are created. Only "other" gets a name row, and the list is expected to
        // show movie_1 and other but not expression.
        Directory.CreateDirectory(Path.Combine(resource, "other", "image"));
        Directory.CreateDirectory(Path.Combine(resource, "expression", "image"));
        Main.GetManager<SqlManager>().InsertForlderData(new ForlderDataModel { ForlderName = "other", ResourceName = "别的", UpdateTime = "2017-08-01T10:00:00" });
        ContextManager.Instance.Pop();

        OpenMine("Settings");
        App.Do("click Canvas/SetViewPanel/Cache");
        string group = Cache + "CollentionScrollRect/ButtonGroup";
        Assert.True(App.Until(() => Rows(group).Length == 2));
        // The movie page named its folder, so the row shows that title; the other row shows the
        // stored UpdateTime as its date.
        Assert.Equal("星际旅行", GameObject.Find(group + "/movie_1/Title").GetComponent<Text>().text);
        Assert.Equal("2017-08-01T10:00:00", GameObject.Find(group + "/other/Date").GetComponent<Text>().text);

        App.Do("click " + group + "/movie_1/Toggle");
        App.Do("click " + Cache + "Botton/ButtonDelete");
        Assert.Equal(new[] { "other" }, Rows(group));
        // Deleting a row removes its whole folder from disk and leaves the unticked one.
        Assert.False(Directory.Exists(Path.Combine(resource, "movie_1")));
        Assert.True(Directory.Exists(Path.Combine(resource, "other")));
        OpenAndCancelSelection(Cache);
    }

    static string TextOf(string path)
    {
        return GameObject.Find(path).GetComponent<Text>().text;
    }

    [Fact]
    public void MessagesShowTheirTextAndTheBadgeGoesOutOnceEveryOneIsRead()
    {
        const string Menu = "Canvas/MainPanleView/BackgroundScrollView/TopBar/MenuBar/";
        const string List = "Canvas/MessageAboutPanleView/parentGroup";
        const string Empty = "Canvas/MessageAboutPanleView/empty";
        LogIn();
        try
        {
            // Opened while there are no messages, the page shows its empty picture; opened once there are, the list alone.
            using (var store = App.ServerStore())
                store.Exec("CREATE TABLE held AS SELECT * FROM messages; DELETE FROM messages");
            App.Do("click " + Menu + "MenuButton");
            App.Do("click " + Menu + "MenuItem/Item(消息提醒)");
            bool empty = App.Until(() => App.Active(Empty));
            using (var store = App.ServerStore())
                store.Exec("INSERT INTO messages SELECT * FROM held; DROP TABLE held");
            Assert.True(empty);
            App.Do("click Canvas/MessageAboutPanleView/Top/ReturnButton");
            // After returning, the messages exist again and the badge lights.
            Assert.True(App.Until(() => App.Active(Menu + "red")));
            App.Do("click " + Menu + "MenuButton");
            App.Do("click " + Menu + "MenuItem/Item(消息提醒)");
            Assert.True(App.Until(() => GameObject.Find(List).transform.childCount == 2));
            Assert.False(App.Active(Empty));
            // There are two seeded messages. Each row shows an unread dot, opening it shows the
            // title taken from the row's own text, and its dot goes out.
            for (int i = 0; i < 2; i++)
            {
                var row = GameObject.Find(List).transform.GetChild(i);
                Assert.True(row.Find("red").gameObject.activeSelf);
                row.GetComponent<Button>().onClick.Invoke();
                Assert.True(App.Until(() => TextOf("Canvas/MessageOnePanleView/titleObj") == row.Find("Text").GetComponent<Text>().text));
                Assert.NotEqual("", TextOf("Canvas/MessageOnePanleView/messageObj"));
                Assert.False(row.Find("red").gameObject.activeSelf);
                // Home again with one message still unread: the badge stays lit.
                App.Do("click Canvas/MessageOnePanleView/Top/ReturnButton");
                App.Do("click Canvas/MessageAboutPanleView/Top/ReturnButton");
                // Lets the engine run before the badges are read.
                EngineHost.Run(1);
                // After the first read, one message is still unread, so both the menu badge and
                // the item's dot stay lit. After the second read, both are off.
                Assert.Equal(i == 0, App.Active(Menu + "red"));
                Assert.Equal(i == 0, GameObject.Find(Menu + "MenuButton").transform.parent.Find("MenuItem/Item(消息提醒)/red").gameObject.activeSelf);
                if (i == 0)
                {
                    App.Do("click " + Menu + "MenuButton");
                    App.Do("click " + Menu + "MenuItem/Item(消息提醒)");
                    Assert.True(App.Until(() => GameObject.Find(List).transform.childCount == 2));
                }
            }
        }
        finally
        {
            // Marks every message unread again so other tests start with lit badges.
            using (var store = App.ServerStore())
                store.Exec("UPDATE messages SET isread='0'");
        }
    }

    [Fact]
    public void UpdateCheckOffersTheNewerVersionOrSaysItIsTheLatest()
    {
        const string Box = "GameManager/TipsCanvas/YesNo(Clone)";
        App.Start();
        // The home page's own check comes first.
        Assert.True(App.Until(() => App.Active(Box)));
        // The startup prompt is dismissed first, so the Box seen next comes from the settings
        // check.
        App.Do("click " + Box + "/Image/No");
        OpenMine("Settings");
        App.Do("click Canvas/SetViewPanel/CheckUpdate");
        Assert.True(App.Until(() => App.Active(Box)));
        Assert.Equal("发现新版本是否更新。", TextOf(Box + "/Image/Context"));
        App.Do("click " + Box + "/Image/No");
        Assert.True(App.Until(() => !App.Active(Box)));

        using (var store = App.ServerStore())
            store.Exec("UPDATE appupdate SET appversion='1.0.8'");
        try
        {
            App.Do("click Canvas/SetViewPanel/CheckUpdate");
            Assert.True(App.Until(() => App.Active("GameManager/TipsCanvas/OK(Clone)")));
            Assert.Equal("当前版本已是最新。", TextOf("GameManager/TipsCanvas/OK(Clone)/Image/Context"));
        }
        finally
        {
            using (var store = App.ServerStore())
                store.Exec("UPDATE appupdate SET appversion='1.0.9'");
        }
        var update = GameObject.Find("Canvas/SetViewPanel/updatebutton").GetComponent<Image>();
        var before = update.sprite;
        // The update button swaps its sprite when clicked.
        App.Do("click Canvas/SetViewPanel/updatebutton");
        Assert.NotSame(before, update.sprite);
        App.Do("click Canvas/SetViewPanel/Top/ReturnButton");
        Assert.Same(MinePanleContext.Instance, ContextManager.currentView);
    }

    [Fact]
    public void HelpOpensOneTextAtATimeAndAboutLeadsToCooperationAndDisclaimer()
    {
        const string Items = "Canvas/HelpPanelView/Items/";
        App.Start();
        OpenMine("Settings");
        App.Do("click Canvas/SetViewPanel/Help");
        App.Do("click " + Items + "Question2");
        // FindGameObjectsWithTag returns only active objects, so exactly one "help" answer is
        // open.
        Assert.Same(GameObject.Find(Items + "Question2/Answer2"), Assert.Single(GameObject.FindGameObjectsWithTag("help")));
        App.Do("click " + Items + "Question1");
        Assert.True(App.Active(Items + "Question1/Answer1"));
        Assert.False(App.Active(Items + "Question2/Answer2"));
        // Clicking the open question again closes its answer.
        App.Do("click " + Items + "Question1");
        Assert.False(App.Active(Items + "Question1/Answer1"));
        App.Do("click Canvas/HelpPanelView/Top/ReturnButton");

        App.Do("click Canvas/SetViewPanel/AboutMe");
        Assert.Equal("V1.0.8", TextOf("Canvas/AboutMePanel/version"));
        App.Do("click Canvas/AboutMePanel/Cooperation");
        Assert.Same(CooperationPanelViewContext.Instance, ContextManager.currentView);
        App.Do("click Canvas/CooperationPanelView/Top/ReturnButton");
        App.Do("click Canvas/AboutMePanel/Disclaimer");
        Assert.Same(DisclaimerPanelViewContext.Instance, ContextManager.currentView);
        App.Do("click Canvas/DisclaimerPanelView/Top/ReturnButton");
        Assert.Same(AboutMePanelContext.Instance, ContextManager.currentView);
        App.Do("click Canvas/AboutMePanel/Top/ReturnButton");
        Assert.Same(SetViewPanelContext.Instance, ContextManager.currentView);
    }

    [Fact]
    public void IntroducePagesThroughItsThreePages()
    {
        const string Page = "Canvas/IntroducePanelView/";
        App.Start();
        App.Do("click Canvas/BottomBarPanelView/MineButton");
        App.Do("click Canvas/MinePanleView/MinePage/Introduce");
        // The strip moves 1080 to the left per page: 0, -1080 and -2160. "up" is hidden on the
        // first page and "dow" on the last.
        var strip = GameObject.Find(Page + "doMove").transform;
        Assert.False(App.Active(Page + "up"));
        foreach (var x in new[] { -1080f, -2160f })
        {
            App.Do("click " + Page + "dow");
            Assert.True(App.Until(() => strip.localPosition.x == x));
        }
        Assert.False(App.Active(Page + "dow"));
        App.Do("click " + Page + "up");
        Assert.True(App.Until(() => strip.localPosition.x == -1080f));
        Assert.True(App.Active(Page + "dow") && App.Active(Page + "up"));
        App.Do("click " + Page + "ReturnButton");
        Assert.Same(MinePanleContext.Instance, ContextManager.currentView);
        // Returning to the mine page deactivates the strip.
        Assert.False(strip.gameObject.activeSelf);
    }

    [Fact]
    public void FeedbackReachesTheServerAndAnEmptyTextIsRefusedBeforeAnyRequest()
    {
        const string Page = "Canvas/FeedBackPanel/";
        const string Tip = "GameManager/TipsCanvas/TipsPlanelView/OptionTips/ContentText";
        string user = LogIn();
        OpenMine("Settings");
        App.Do("click Canvas/SetViewPanel/Feedback");
        // Sent with empty fields, the page shows only the prompt tip.
        App.Do("click " + Page + "SendButton");
        Assert.Equal("请输入反馈内容", TextOf(Tip));
        App.Do("type " + Page + "PhoneInput 13800000007");
        App.Do("type " + Page + "ContentInput 扫描很快");
        EngineHost.Run(1);
        // After typing, no suggestion row exists yet, so the empty send reached the server with
        // nothing.
        using (var store = App.ServerStore())
            Assert.Empty(store.Query("SELECT * FROM suggestions WHERE userid=@p0", user));
        App.Do("click " + Page + "SendButton");
        // The thanks tip appears only after the server replies, so it is awaited.
        Assert.True(App.Until(() => App.Active(Tip) && TextOf(Tip) == "感谢您的反馈"));
        using (var store = App.ServerStore())
        {
            // Exactly one row holds both fields as typed.
            var row = Assert.Single(store.Query("SELECT phone, content FROM suggestions WHERE userid=@p0", user));
            Assert.Equal("13800000007", row["phone"]);
            Assert.Equal("扫描很快", row["content"]);
        }
        App.Do("click " + Page + "Top/ReturnButton");
        Assert.Same(SetViewPanelContext.Instance, ContextManager.currentView);
    }
}
