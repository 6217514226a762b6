/*
 * Checks the search page end to end. Search starts the app, opens the page from the home top bar
 * and types a word; result rows then appear under searchInfo, each named by its item id. Drawn
 * counts a row only once its button has a cover sprite, since rows can exist before their covers.
 * The tests check row counts, the view ContextManager reports as current after clicking a row or
 * back, the no-match hint, that a reply for an earlier word adds nothing, and that a cover saved
 * on disk is read from there on a later search.
 */
using System.IO;
using QuavaVan;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SearchTests
{
    const string Page = "Canvas/SearchPanleView/";

    static GameObject Row(string id)
    {
        return GameObject.Find(Page + "searchInfo/" + id);
    }

    static int Rows()
    {
        // One child per result row; GameObject.Find returns only active objects, so this needs the
        // search page open.
        return GameObject.Find(Page + "searchInfo").transform.childCount;
    }

    static bool Drawn(string id)
    {
        var row = Row(id);
        // A row not yet created counts as not drawn rather than throwing.
        return row != null && row.transform.FindChild("Button").GetComponent<Image>().sprite != null;
    }

    static void Search(string word)
    {
        App.Start();
        App.Do("click Canvas/MainPanleView/BackgroundScrollView/TopBar/Search");
        // The type command sets the text of the SearchText input field.
        App.Do("type " + Page + "SearchText " + word);
    }

    [Fact]
    public void AWordListsItsItemsWhichOpenTheirPagesAndBackClearsThePage()
    {
        Search("星际");
        // 星际旅行 is movie 1, 星际探索 book 4: a row is named by its id.
        Assert.True(App.Until(() => Drawn("1") && Drawn("4")));
        Assert.Equal(2, Rows());
        Assert.Equal("星际旅行", Row("1").transform.FindChild("Image/Text").GetComponent<Text>().text);

        App.Do("click " + Page + "searchInfo/4/Button");
        // ContextManager.currentView is the page on top; a book row must push the book page's
        // context.
        Assert.Same(BookItemInfoPanleContext.Instance, ContextManager.currentView);
        Assert.True(App.Until(() => GameObject.Find("Canvas/BookItemInfoPanleView/Panel/bookName").GetComponent<Text>().text == "星际探索"));
        App.Do("click Canvas/BookItemInfoPanleView/back");
        Assert.Same(SearchPanelContext.Instance, ContextManager.currentView);
        // Going back from an item page keeps the search results.
        Assert.Equal(2, Rows());

        App.Do("click " + Page + "Back");
        Assert.Same(MainPanleContext.Instance, ContextManager.currentView);
        App.Do("click Canvas/MainPanleView/BackgroundScrollView/TopBar/Search");
        // Leaving the search page and reopening it shows no rows and an empty field.
        Assert.Equal(0, Rows());
        Assert.Equal("", GameObject.Find(Page + "SearchText").GetComponent<InputField>().text);
    }

    [Fact]
    public void ARowOpensThePageOfItsType()
    {
        Search("星际");
        Assert.True(App.Until(() => Row("1") != null));
        App.Do("click " + Page + "searchInfo/1/Button");
        Assert.Same(MovieItemInfoPanleContext.Instance, ContextManager.currentView);
        App.Do("click Canvas/MovieItemInfoPanleView/back");

        App.Do("type " + Page + "SearchText 未来汽车");
        Assert.True(App.Until(() => Row("5") != null));
        App.Do("click " + Page + "searchInfo/5/Button");
        // Item 5's row must open the enterprise item page, chosen by its type.
        Assert.Same(EnterPriseRevealsItemInfoPanleContext.Instance, ContextManager.currentView);
    }

    [Fact]
    public void NoMatchShowsTheHintAndAnEmptyWordClearsTheRows()
    {
        Search("不存在");
        Assert.True(App.Until(() => App.Active(Page + "noSearch")));
        Assert.Equal(0, Rows());

        App.Do("type " + Page + "SearchText 星际");
        Assert.True(App.Until(() => Rows() == 2));
        Assert.False(App.Active(Page + "noSearch"));
        // A blank word clears the rows at once, with no wait for a reply.
        App.Do("type " + Page + "SearchText  ");
        Assert.Equal(0, Rows());
        // Typed faster than the replies come: the earlier word's reply adds no rows.
        Assert.True(Program.Command("type " + Page + "SearchText 星际"));
        App.Do("type " + Page + "SearchText 未来汽车");
        Assert.True(App.Until(() => Row("5") != null));
        // One more engine second gives a late reply for the earlier word time to arrive; still
        // only row 5 may show.
        EngineHost.Run(1);
        Assert.Equal(1, Rows());
    }

    [Fact]
    public void ACoverIsDownloadedOnceThenReadFromTheDisk()
    {
        // The home page saves the same cover under the same name: it is done and gone before the search.
        App.Start();
        Assert.True(App.Until(() => GameObject.Find("Canvas/MainPanleView/BackgroundScrollView/Content/HotItems/Movie/Item1").GetComponent<Image>().sprite != null));
        // Half a second more lets the home page finish saving the cover before it is deleted.
        EngineHost.Run(0.5f);
        string cover = Path.Combine(App.Data, "app", "movie_1.png");
        File.Delete(cover);
        App.Do("click Canvas/MainPanleView/BackgroundScrollView/TopBar/Search");
        App.Do("type " + Page + "SearchText 星际旅行");
        // The search must fetch the cover again and save it as movie_1.png.
        Assert.True(App.Until(() => Drawn("1") && File.Exists(cover)));
        // Waits again so the save has ended before the file is overwritten.
        EngineHost.Run(0.5f);
        // A picture of its own size in place of the saved cover: the next search shows that one.
        File.WriteAllBytes(cover, new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 0, 7, 0, 0, 0, 3 });
        App.Do("type " + Page + "SearchText 星际");
        Assert.True(App.Until(() => Drawn("1")));
        Assert.Equal(7, Row("1").transform.FindChild("Button").GetComponent<Image>().sprite.texture.width);
    }
}
