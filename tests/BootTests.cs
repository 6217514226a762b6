/*
 * Checks the main scene right after App.Start: the home page is current with the bottom bar and
 * tip panel up, the bottom bar swaps the home and mine pages, ContextManager's Push and Pop hide
 * and restore the page below, and only one message box shows at a time. Each test starts the app
 * anew and reads state through App.Active, GameObject.Find and ContextManager.currentView.
 */
using Assets.SelfCreated.Scripts.Utility;
using QuavaVan;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BootTests
{
    [Fact]
    public void MainSceneStartsOnTheHomePage()
    {
        App.Start();
        Assert.Same(MainPanleContext.Instance, ContextManager.currentView);
        Assert.True(App.Active("Canvas/MainPanleView"));
        Assert.False(App.Active("Canvas/MinePanleView"));
        Assert.True(App.Active("Canvas/BottomBarPanelView"));
        Assert.True(App.Active("GameManager/TipsCanvas/TipsPlanelView"));
    }

    [Fact]
    public void BottomBarSwitchesBetweenHomeAndMine()
    {
        App.Start();
        App.Do("click Canvas/BottomBarPanelView/MineButton");
        Assert.Same(MinePanleContext.Instance, ContextManager.currentView);
        Assert.True(App.Active("Canvas/MinePanleView"));
        Assert.False(App.Active("Canvas/MainPanleView"));
        App.Do("click Canvas/BottomBarPanelView/HomeButton");
        Assert.Same(MainPanleContext.Instance, ContextManager.currentView);
        Assert.True(App.Active("Canvas/MainPanleView"));
        Assert.False(App.Active("Canvas/MinePanleView"));
    }

    [Fact]
    public void PushCoversThePageAndPopBringsItBack()
    {
        App.Start();
        const string menu = "Canvas/MainPanleView/BackgroundScrollView/TopBar/MenuBar/MenuItem";
        App.Do("click Canvas/MainPanleView/BackgroundScrollView/TopBar/MenuBar/MenuButton");
        Assert.True(App.Active(menu));
        // Pushes from code rather than by a tap; EngineHost.Run lets the push take effect before
        // the checks.
        ContextManager.Instance.Push(LoginPanelContext.Instance);
        EngineHost.Run(0.3f);
        Assert.True(App.Active("Canvas/LoginPage"));
        Assert.False(App.Active("Canvas/MainPanleView"));
        Assert.False(App.Active("Canvas/BottomBarPanelView"));
        // Pushing the page already on top changes nothing.
        ContextManager.Instance.Push(LoginPanelContext.Instance);
        // A single Pop is enough to return home, which proves the second Push added nothing.
        ContextManager.Instance.Pop();
        EngineHost.Run(0.3f);
        Assert.False(App.Active("Canvas/LoginPage"));
        Assert.True(App.Active("Canvas/MainPanleView"));
        Assert.Same(MainPanleContext.Instance, ContextManager.currentView);
        // The home page left to the left: its OnLeftExitComplete closed the menu.
        Assert.False(App.Active(menu));
    }

    [Fact]
    public void OneMessageBoxAtATime()
    {
        // The update check opens a YesNo box (the seed has a newer version); a box asked for meanwhile is dropped.
        App.Start();
        Assert.True(App.Until(() => App.Active("GameManager/TipsCanvas/YesNo(Clone)")));
        int ok = 0;
        // This box is asked for while the YesNo box is open; its action must never run, so ok can
        // only reach 1 through the second box.
        Util.ShowMessage("a", "dropped", MessageBoxButtons.OK, () => ok++);
        EngineHost.Run(0.1f);
        Assert.Null(GameObject.Find("GameManager/TipsCanvas/OK(Clone)"));
        // Closing the update box with No removes it and opens the gate.
        App.Do("click GameManager/TipsCanvas/YesNo(Clone)/Image/No");
        Assert.Null(GameObject.Find("GameManager/TipsCanvas/YesNo(Clone)"));
        // The gate is open again.
        Util.ShowMessage("b", "shown", MessageBoxButtons.OK, () => ok++);
        EngineHost.Run(0.1f);
        Assert.Equal("shown", GameObject.Find("GameManager/TipsCanvas/OK(Clone)/Image/Context").GetComponent<Text>().text);
        App.Do("click GameManager/TipsCanvas/OK(Clone)/Image/OK");
        Assert.Equal(1, ok);
        Assert.Null(GameObject.Find("GameManager/TipsCanvas/OK(Clone)"));
        // The single dialog's OK runs the action of its last showing only.
        var panel = Main.GetManager<PanelManagerInstance>();
        panel.ShowSingleDialoge("a", () => ok += 10);
        panel.HideSingleDialoge();
        panel.ShowSingleDialoge("b", () => ok += 100);
        App.Do("click Canvas/SingleDialogePanel/Panel/OK");
        // ok was 1; the first showing's +10 was replaced, and the tap adds only 100, giving 101.
        Assert.Equal(101, ok);
    }
}
