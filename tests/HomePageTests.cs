/*
 * Covers the home page and the app's local database. HomePageTests starts the app and checks that
 * banners and recommendations are downloaded and cached, that the guide pages appear only on the
 * first start, that unread messages light the badge, and that pulling down refreshes the lists.
 * App.Start() with no argument starts from nothing, while fresh: false keeps the stored data and
 * preferences from the run before. LocalDatabaseTests calls SqlManager directly. It checks that a
 * filter object's set fields act as conditions, that duplicates are refused and that lookups leave
 * no files open, and it checks the alpha image request through GetNeteorkResourceInfo.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using QuavaVan;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HomePageTests
{
    /// <summary>
    /// Root of the home page's scroll view; the banner, hot items, top bar and content paths all
    /// hang under it.
    /// </summary>
    const string Home = "Canvas/MainPanleView/BackgroundScrollView/";

    /// <summary>
    /// True once the Image has a sprite, meaning its picture was downloaded or taken from the
    /// cache. It throws if the path is not in the scene.
    /// </summary>
    static bool Drawn(string path)
    {
        return GameObject.Find(path).GetComponent<Image>().sprite != null;
    }

    [Fact]
    public void BannersAndRecommendationsAreDownloadedCachedAndOpenTheirPages()
    {
        App.Start();
        Assert.True(App.Until(() => Drawn(Home + "Content/Banner/Banner1") && Drawn(Home + "Content/HotItems/Book/Item1")));
        var sql = Main.GetManager<SqlManager>();
        // Only the fields that are set act as conditions: rows that are not deleted and whose
        // module id is the banner module's enum value, written as a decimal string.
        var banners = sql.GetTableInfos(new ResourceTable { IsDelete = "0", ResourceModleId = ((int)ResourceModleEnum.首页Banner).ToString() });
        Assert.NotEmpty(banners);
        // Each banner's local path must point to an existing file; the cached start below relies
        // on this.
        Assert.All(banners, b => Assert.True(File.Exists(b.ResourceLocationUrl)));
        Assert.NotEmpty(sql.GetTableInfos(new ResourceTable { IsDelete = "0", ResourceModleId = ((int)ResourceModleEnum.图书推荐).ToString() }));

        App.Do("click " + Home + "Content/HotItems/Book/Item1");
        Assert.Same(BookItemInfoPanleContext.Instance, ContextManager.currentView);
        // Back closes the guide pages of the first start, then leaves the page.
        App.Do("key Escape");
        App.Do("key Escape");
        // The second Escape closes the book page, returning to the home page's context.
        Assert.Same(MainPanleContext.Instance, ContextManager.currentView);
        // A banner opens the page of its type (the seed's banners are movies, companies and books).
        App.Do("click " + Home + "Content/Banner");
        // Any of the three pages is accepted, because which banner is current when tapped is not
        // fixed.
        Assert.Contains(ContextManager.currentView, new BaseContext[] { MovieItemInfoPanleContext.Instance, EnterPriseRevealsItemInfoPanleContext.Instance, BookItemInfoPanleContext.Instance });

        // The next start, with the server gone, takes the pictures from the cache.
        App.Server.Stop();
        try
        {
            // fresh: false keeps the database and files from the first start, while the server is
            // stopped.
            App.Start(fresh: false);
            Assert.True(Drawn(Home + "Content/Banner/Banner1"));
            Assert.True(Drawn(Home + "Content/HotItems/Book/Item1"));
            // Movie/Item3 is expected to stay blank on this server-less start.
            Assert.False(Drawn(Home + "Content/HotItems/Movie/Item3"));
            // A banner tapped before its list came opens nothing, and throws nothing (the log is standard error).
            TextWriter error = System.Console.Error;
            var log = new StringWriter();
            // Standard error is swapped for a StringWriter and restored in finally, even if the
            // click throws.
            System.Console.SetError(log);
            try { App.Do("click " + Home + "Content/Banner"); }
            finally { System.Console.SetError(error); }
            // "[Exception]" is the marker the log gives a thrown exception; it must not appear.
            Assert.DoesNotContain("[Exception]", log.ToString());
            Assert.Same(MainPanleContext.Instance, ContextManager.currentView);
            // The menu still opens: the failed requests ended in the code's error paths.
            App.Do("click " + Home + "TopBar/MenuBar/MenuButton");
            Assert.True(App.Active(Home + "TopBar/MenuBar/MenuItem"));
        }
        finally
        {
            // Restart brings the app and server back for the tests that follow, whatever happened
            // above.
            App.Restart();
        }
    }

    [Fact]
    public void GuidePagesShowOnTheFirstStartOnly()
    {
        App.Start();
        // viewpanle01 is the first guide page. The database file exists after the first start, and
        // the second start reuses it.
        Assert.True(App.Active("GameManager/TipsCanvas/viewpanle01"));
        Assert.True(File.Exists(Path.Combine(App.Data, "app", "qukanba.db")));
        App.Start(fresh: false);
        Assert.False(App.Active("GameManager/TipsCanvas/viewpanle01"));
    }

    [Fact]
    public void UnreadMessagesLightTheBadge()
    {
        App.Start();
        // With no stored user the badge is off. The user is saved, so it survives the restart that
        // follows.
        Assert.False(App.Active(Home + "TopBar/MenuBar/red"));
        PlayerPrefs.SetString(PlayerPrefsEnum.User.ToString(), "u1");
        PlayerPrefs.Save();
        App.Start(fresh: false);
        Assert.True(App.Until(() => App.Active(Home + "TopBar/MenuBar/red")));
    }

    [Fact]
    public void PullingDownRefreshesTheLists()
    {
        App.Start();
        var banner = GameObject.Find(Home + "Content/Banner").GetComponent<BannerInfoController>();
        // dic fills from the server. Clearing it and then dragging the content 400 down must fill
        // it again, which proves the refresh asked the server.
        Assert.True(App.Until(() => banner.dic.Count > 0));
        banner.dic.Clear();
        App.Do("drag " + Home + "Content 0 -400");
        Assert.True(App.Until(() => banner.dic.Count > 0));
        // Over-scrolling hid the top bar; letting go (OnEndDrag) shows it again.
        Assert.Equal(1f, GameObject.Find(Home + "TopBar").GetComponent<CanvasGroup>().alpha);
    }
}

/// <summary>
/// Runs after App.Start so that Main's managers and the local database exist; each test then calls
/// SqlManager or the network classes directly.
/// </summary>
public class LocalDatabaseTests
{
    [Fact]
    public void LookupsFilterByModuleAndSkipDeletedOrRepeatedRows()
    {
        App.Start();
        var sql = Main.GetManager<SqlManager>();
        // Two rows differ only in module: 98 and 99.
        foreach (var module in new[] { "98", "99" })
            sql.Insert(new ResourceTable { ResourceId = "r" + module, ResourceTypeId = "2", ResourceNetworkUrl = "n", ResourceLocationUrl = "l", ResourceClassifyId = "1", ResourceModleId = module, IsDelete = "0" });
        var found = sql.GetTableInfos(new ResourceTable { IsDelete = "0", ResourceModleId = "98" });
        Assert.Equal("r98", Assert.Single(found).ResourceId);
        // After Delete, a lookup for rows not deleted no longer returns the row, while module 99's
        // row is untouched.
        sql.Delete(found[0]);
        Assert.Empty(sql.GetTableInfos(new ResourceTable { IsDelete = "0", ResourceModleId = "98" }));
        Assert.Single(sql.GetTableInfos(new ResourceTable { IsDelete = "0", ResourceModleId = "99" }));

        var folder = new ForlderDataModel { ForlderName = "movie_9", ResourceName = "星际", UpdateTime = "2017-08-01T10:00:00" };
        // InsertForlderData returns 1 when it adds the folder and 0 when the same folder name is
        // added again. GetForlderInfos then finds the folder by name alone.
        Assert.Equal(1, sql.InsertForlderData(folder));
        Assert.Equal(0, sql.InsertForlderData(folder));
        Assert.Equal("星际", sql.GetForlderInfos(new ForlderDataModel { ForlderName = "movie_9" }).ResourceName);
    }

    [Fact]
    public void EachRowIsItsOwnObjectAnIdAloneFindsOneRowAndLookupsCloseTheirFiles()
    {
        App.Start();
        var sql = Main.GetManager<SqlManager>();
        foreach (var n in new[] { "1", "2" })
        {
            sql.Insert(new UserInfoTable { UserId = "u" + n, IsDelete = "0" });
            sql.Insert(new ResourceClassifyTable { ResourceClassifyId = n, ResourceClassName = "c" + n, IsDelete = "0" });
            sql.Insert(new ResourceTypeTable { ResourceTypeId = n, ResourceTypeName = "t" + n, IsDelete = "0" });
            sql.Insert(new ResourceModleTable { ResourceModleId = n, ResourceModleName = "m" + n, IsDelete = "0" });
        }
        var filter = new UserInfoTable { IsDelete = "0" };
        Assert.Equal(new[] { "u1", "u2" }, sql.GetTableInfos(filter).Select(u => u.UserId));
        // The filter object is left as it was, and each returned row is its own object.
        Assert.Null(filter.UserId);
        var classes = sql.GetTableInfos(new ResourceClassifyTable { IsDelete = "0" });
        Assert.Equal(new[] { "c1", "c2" }, classes.Select(c => c.ResourceClassName));
        var types = sql.GetTableInfos(new ResourceTypeTable { IsDelete = "0" });
        Assert.Equal(new[] { "t1", "t2" }, types.Select(t => t.ResourceTypeName));
        var modles = sql.GetTableInfos(new ResourceModleTable { IsDelete = "0" });
        Assert.Equal(new[] { "m1", "m2" }, modles.Select(m => m.ResourceModleName));
        // A filter holding only Id returns exactly one row for each table type.
        Assert.Equal("c2", Assert.Single(sql.GetTableInfos(new ResourceClassifyTable { Id = classes[1].Id })).ResourceClassName);
        Assert.Equal("t2", Assert.Single(sql.GetTableInfos(new ResourceTypeTable { Id = types[1].Id })).ResourceTypeName);
        Assert.Equal("m2", Assert.Single(sql.GetTableInfos(new ResourceModleTable { Id = modles[1].Id })).ResourceModleName);

        // A book picture saved again keeps its one row; another book gets its own.
        foreach (var modle in new[] { "97", "97", "96" })
            Main.GetManager<NetworkManager>().SaveBookImage(Path.Combine(App.Data, "app", "book_" + modle), new ResourceTable { ResourceTypeId = "2", ResourceClassifyId = "3", ResourceModleId = modle, IsDelete = "0" }, "1.png", new byte[1]);
        var saved = Assert.Single(sql.GetTableInfos(new ResourceTable { IsDelete = "0", ResourceModleId = "97" }));
        Assert.Equal("97", Assert.Single(sql.GetTableInfos(new ResourceTable { Id = saved.Id })).ResourceModleId);

        // Lookups leave no database file open behind them.
        int open = Directory.GetFileSystemEntries("/proc/self/fd").Length;
        for (int i = 0; i < 20; i++)
            sql.GetTableInfos(new ResourceTable { Id = saved.Id });
        Assert.InRange(Directory.GetFileSystemEntries("/proc/self/fd").Length, 0, open + 5);
    }

    [Fact]
    public void AlphaImagesComeBackOncePerRequestAndNeedNoCallback()
    {
        App.Start();
        // Two type '7' rows for alpha_9 are added to the server store.
        using (var store = App.ServerStore())
            foreach (var n in new[] { "1", "2" })
                store.Exec("INSERT INTO resources (resourceid, type, resourceurl, resourcename) VALUES ('alpha_9', '7', @p0, @p1)", "/resource/a" + n + ".png", "a" + n);
        var sql = Main.GetManager<SqlManager>();
        List<Dictionary<string, string>> images = null;
        TextWriter error = Console.Error;
        var log = new StringWriter();
        Console.SetError(log);
        try
        {
            // The first request has no callback. It must still complete, storing both rows
            // locally, and throw nothing.
            GetNeteorkResourceInfo.GetInstance().GetResourceInfo("alpha_9", ResourceType.ALPHA_IMAGE);
            Assert.True(App.Until(() => sql.GetTableInfos(new ResourceTable { ResourceId = "alpha_9" }).Count == 2));
            // The second request passes a callback, which receives a list of dictionaries with a
            // "Name" entry.
            GetNeteorkResourceInfo.GetInstance().GetResourceInfo("alpha_9", ResourceType.ALPHA_IMAGE, d => images = (List<Dictionary<string, string>>)d);
            Assert.True(App.Until(() => images != null));
        }
        finally
        {
            Console.SetError(error);
        }
        Assert.DoesNotContain("[Exception]", log.ToString());
        // Names arrive once each and in insert order.
        Assert.Equal(new[] { "a1", "a2" }, images.Select(i => i["Name"]));
    }
}
