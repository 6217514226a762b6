/*
 * Drives the running app through clicks to check each of the four content modules on the main
 * page. Each module must open a list page with two rows, and a chosen row must open a detail page
 * titled with the row's name. The detail page's back button must return to the list, and the
 * list's Back button to the main page. Shown is polled through App.Until because rows and their
 * sprites arrive after the list loads.
 */
using QuavaVan;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ModuleListTests
{
    /// <summary>
    /// Path prefix of the main page's module buttons; each case appends its Button name.
    /// </summary>
    const string Modules = "Canvas/MainPanleView/BackgroundScrollView/Content/Modules/";
    const string LoadTip = "GameManager/TipsCanvas/TipsPlanelView/loadPanel";

    /// <summary>
    /// Throws if the page or its List is absent, so it is only called after Shown has succeeded.
    /// </summary>
    static Transform List(string page)
    {
        return GameObject.Find("Canvas/" + page + "/List").transform;
    }

    static bool Shown(string page, int count)
    {
        var list = GameObject.Find("Canvas/" + page + "/List");
        // Stays false until the List exists and holds exactly the expected count, so a list still
        // filling keeps the poll waiting.
        if (list == null || list.transform.childCount != count)
            return false;
        foreach (Transform row in list.transform)
            if (row.GetComponent<Image>().sprite == null)
                return false;
        return true;
    }

    [Fact]
    public void EachModuleListsItsItemsWhichOpenTheirPages()
    {
        App.Start();
        // Row is the child name under List, so the movie list names its rows differently from the
        // others. Name is both the row's text and the detail page's title.
        var cases = new[]
        {
            new { Button = "Movie", Page = "MovieModulePanleView", Row = "movie_2", Name = "海底世界", Detail = "MovieItemInfoPanleView", Title = "Panel/name", Context = (BaseContext)MovieItemInfoPanleContext.Instance },
            new { Button = "Book", Page = "BookModulePanleView", Row = "4", Name = "星际探索", Detail = "BookItemInfoPanleView", Title = "Panel/bookName", Context = (BaseContext)BookItemInfoPanleContext.Instance },
            new { Button = "EnterPrise", Page = "EnterPriseRevealsPanleView", Row = "6", Name = "绿色家居", Detail = "EnterPriseRevealsItemInfoPanleView", Title = "Panel/name", Context = (BaseContext)EnterPriseRevealsItemInfoPanleContext.Instance },
            new { Button = "Activity", Page = "ActivityModulePanleView", Row = "8", Name = "科技馆答题", Detail = "ActivityItemInfoPanleView", Title = "Panel/name", Context = (BaseContext)ActivityItemInfoPanleContext.Instance },
        };
        foreach (var c in cases)
        {
            App.Do("click " + Modules + c.Button);
            Assert.True(App.Until(() => Shown(c.Page, 2)), c.Page);
            Assert.Equal(c.Name, List(c.Page).FindChild(c.Row + "/Name").GetComponent<Text>().text);
            Assert.False(App.Active(LoadTip));

            App.Do("click Canvas/" + c.Page + "/List/" + c.Row);
            // The context is checked without waiting, while the detail title is polled because its
            // text is filled in later.
            Assert.Same(c.Context, ContextManager.currentView);
            Assert.True(App.Until(() => GameObject.Find("Canvas/" + c.Detail + "/" + c.Title).GetComponent<Text>().text == c.Name), c.Detail);
            App.Do("click Canvas/" + c.Detail + "/back");
            Assert.True(App.Active("Canvas/" + c.Page));
            App.Do("click Canvas/" + c.Page + "/Back");
            // Ending each round on the main page lets the next case click its module button.
            Assert.Same(MainPanleContext.Instance, ContextManager.currentView);
        }
    }

    [Fact]
    public void ReenteringAListShowsEachItemOnce()
    {
        App.Start();
        App.Do("click " + Modules + "Book");
        Assert.True(App.Until(() => Shown("BookModulePanleView", 2)));
        App.Do("click Canvas/BookModulePanleView/Back");
        App.Do("click " + Modules + "Book");
        Assert.True(App.Until(() => Shown("BookModulePanleView", 2)));
        // Running half a second more after the second load gives rows left from the first visit
        // time to show up before exactly two are required.
        EngineHost.Run(0.5f);
        Assert.Equal(2, List("BookModulePanleView").childCount);
    }
}
