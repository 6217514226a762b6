using System;
using System.IO;
using System.Linq;
using QuavaVan;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ActivityScanTests
{
    const string Ui = "Canvas/VerticalUI/";
    const string Tips = Ui + "VTipsPanel/";
    const string Form = Ui + "VLingJiangPanel/";

    // A logged-in user taps the home page's activity, then its scan button, then the intro box's OK.
    // before runs just before the scan button.
    static void OpenScanner(int item, Action before = null)
    {
        App.Start();
        PlayerPrefs.SetString(PlayerPrefsEnum.User.ToString(), "u-activity");
        // The first start's update question is answered first: one message box at a time.
        Assert.True(App.Until(() => App.Active("GameManager/TipsCanvas/YesNo(Clone)")));
        App.Do("click GameManager/TipsCanvas/YesNo(Clone)/Image/No");
        string hot = "Canvas/MainPanleView/BackgroundScrollView/Content/HotItems/Activity/Item" + item;
        Assert.True(App.Until(() => GameObject.Find(hot).GetComponent<Image>().sprite != null));
        App.Do("click " + hot);
        Assert.True(App.Until(() => App.Active("Canvas/ActivityItemInfoPanleView/Panel/JieShao/wanFa_1/ScanerBill/SpotBillPanel/VerticalPanel/Panel/Item_Bill_4")));
        if (before != null)
            before();
        App.Do("click Canvas/ActivityItemInfoPanleView/Panel/saomiao");
        Assert.True(App.Until(() => Application.loadedLevelName == "ActivityScanScene" && App.Active(Ui + "Goals/GoalsParent/2") && App.Active("ImageTargets/2")));
        Assert.True(App.Until(() => App.Active("GameManager/TipsCanvas/OK(Clone)")));
        App.Do("click GameManager/TipsCanvas/OK(Clone)/Image/OK");
    }

    static bool Lit(string layout, string target)
    {
        return GameObject.Find("Canvas").transform.FindChild(layout + "/Goals/GoalsParent/" + target + "/Toggle").GetComponent<Toggle>().isOn;
    }

    static string Text(string path)
    {
        return GameObject.Find(path).GetComponent<Text>().text;
    }

    [Fact]
    public void CollectingEveryTargetOpensThePrizeFormWhichSendsOnlyWhenComplete()
    {
        // A scan tapped before the page's pictures were saved: the item has no folder yet.
        OpenScanner(1, () => Directory.Delete(Path.Combine(App.Data, "app", "resource", "activity_1"), true));
        // The model of target 1 waits on its video panel.
        Assert.NotNull(GameObject.Find("ImageTargets/1").transform.FindChild("CameVideoPanel_1/model(Clone)"));
        App.Do("found 1");
        Assert.True(Lit("VerticalUI", "1") && Lit("HorizontalUI", "1"));
        Assert.False(Lit("VerticalUI", "2"));
        Assert.True(App.Active(Tips + "ZhaoDaoLe"));
        Assert.False(App.Active(Tips + "VLingJiangTiShi"));
        App.Do("click " + Tips + "ZhaoDaoLe/OK");

        App.Do("found 2");
        Assert.True(Lit("VerticalUI", "2") && Lit("HorizontalUI", "2"));
        Assert.True(App.Active(Tips + "VLingJiangTiShi"));
        App.Do("click " + Tips + "VLingJiangTiShi/OK");
        Assert.True(App.Active(Form + "InformationInputPanel/NameInput"));
        Assert.Equal("纪念徽章", Text(Form + "GiftImage/jiangpinmincheng"));
        // Closed and opened again from the gift: the form still sends once.
        App.Do("click " + Form + "CloseButton");
        App.Do("click " + Ui + "VGiftPanel");
        Assert.True(App.Active(Form + "InformationInputPanel/NameInput"));

        App.Do("type " + Form + "InformationInputPanel/PhoneInput 13800000000");
        App.Do("type " + Form + "InformationInputPanel/AddressInput 城市公园1号");
        App.Do("click " + Form + "ButtonPanel/tijiao");
        Assert.True(App.Active("GameManager/TipsCanvas/TipsPlanelView/OptionTips"));
        Assert.Equal("请补全信息后提交", Text("GameManager/TipsCanvas/TipsPlanelView/OptionTips/ContentText"));
        App.Until(() => false == App.Active("GameManager/TipsCanvas/TipsPlanelView/OptionTips"));
        Assert.False(App.Active(Form + "tijiaochenggongPanel"));

        App.Do("type " + Form + "InformationInputPanel/NameInput 张三");
        // The server is down: the loading ends with an error, and a later try goes through.
        App.Server.Stop();
        try
        {
            App.Do("click " + Form + "ButtonPanel/tijiao");
            Assert.True(App.Until(() => App.Active("GameManager/TipsCanvas/TipsPlanelView/OptionTips")));
            Assert.Equal("网络错误！", Text("GameManager/TipsCanvas/TipsPlanelView/OptionTips/ContentText"));
            Assert.False(App.Active("GameManager/TipsCanvas/TipsPlanelView/Loading"));
        }
        finally
        {
            App.Restart();
        }
        App.Do("click " + Form + "ButtonPanel/tijiao");
        Assert.True(App.Until(() => App.Active(Form + "tijiaochenggongPanel")));
        Assert.Equal("姓名： 张三\n电话： 13800000000\n地址： 城市公园1号", Text(Form + "tijiaochenggongPanel/xingmingdianhuadizhiTEXT"));
        using (var store = App.ServerStore())
            Assert.Single(store.Query("SELECT id FROM prizes WHERE userid='u-activity' AND username='张三'"));

        // Closing the form starts the camera again (the form stopped it).
        App.Do("click " + Form + "CloseButton");
        Assert.False(App.Active(Ui + "VLingJiangPanel"));
        // Turned to landscape, whose tiles still answer a tap when all are lit: a tile shows its own clue.
        App.Do("click " + Ui + "VChangeUI");
        App.Do("click Canvas/HorizontalUI/Goals/GoalsParent/1");
        Assert.Equal("灯笼", Text("Canvas/HorizontalUI/HTipsPanel/MuBiaoTiShi/MuBiaoMingCheng"));
        App.Do("click Canvas/HorizontalUI/HReturnButton");
        Assert.True(App.Until(() => Application.loadedLevelName == "MainScene" && App.Active("Canvas/ActivityItemInfoPanleView")));
    }

    [Fact]
    public void AQuizTargetAsksUntilAnsweredRightThenLightsAndPointsToTheNext()
    {
        OpenScanner(2);
        App.Do("found 1");
        Assert.Equal("恐龙生活在哪个地质年代？", Text(Tips + "DaTi/TiMu"));
        var options = GameObject.Find(Tips + "DaTi/Options").transform;
        Assert.Equal(new[] { "新生代", "中生代", "古生代", "元古代" }, Enumerable.Range(0, options.childCount).Select(i => options.GetChild(i).GetComponentInChildren<Text>().text));

        // A wrong answer: the next question of the same target.
        App.Do("click " + Tips + "DaTi/Options/Option(Clone)");
        Assert.True(App.Active(Tips + "DaTi/CuoWu"));
        Assert.True(App.Until(() => App.Active(Tips + "DaTi/TiMu") && Text(Tips + "DaTi/TiMu") == "恐龙是从蛋里孵出来的吗？"));
        Assert.False(Lit("VerticalUI", "1"));

        // The right one lights the tile in both layouts, then the clue to the next target shows.
        App.Do("click " + Tips + "DaTi/Options/Option(Clone)");
        Assert.True(App.Until(() => App.Active(Tips + "MuBiaoTiShi")));
        Assert.True(Lit("VerticalUI", "1") && Lit("HorizontalUI", "1"));
        Assert.Equal("火箭", Text(Tips + "MuBiaoTiShi/MuBiaoMingCheng"));
        Assert.Equal("在展馆二层的窗边", Text(Tips + "MuBiaoTiShi/MuBiaoXianSuoJieShao"));
        App.Do("click " + Tips + "MuBiaoTiShi/Close");

        // A tile tap shows its own clue.
        App.Do("click " + Ui + "Goals/GoalsParent/2");
        Assert.Equal("在展馆二层的窗边", Text(Tips + "MuBiaoTiShi/MuBiaoXianSuoJieShao"));
        App.Do("click " + Ui + "Goals/GoalsParent/2");
        Assert.False(App.Active(Tips + "MuBiaoTiShi"));

        App.Do("found 2");
        Assert.Equal("第一位进入太空的人是谁？", Text(Tips + "DaTi/TiMu"));
        App.Do("click " + Tips + "DaTi/Options/Option(Clone)");
        Assert.True(App.Until(() => App.Active(Tips + "VLingJiangTiShi")));
        Assert.True(Lit("VerticalUI", "2"));
        Assert.False(App.Active(Tips + "MuBiaoTiShi"));
    }

    [Fact]
    public void EachDataSetOfAnActivityIsSavedUnderItsOwnName()
    {
        // The collecting activity lists a second data set.
        using (var store = App.ServerStore())
            store.Exec("INSERT INTO resources (resourceid, type, resourceurl) VALUES ('activity_1', '10', '/resource/activity_2/activity_2.dat')");
        try
        {
            OpenScanner(1);
            foreach (string name in new[] { "activity_1.xml", "activity_1.dat", "activity_2.xml", "activity_2.dat" })
                Assert.True(App.Until(() => File.Exists(Path.Combine(App.Data, "app", "QCAR", name))), name);
        }
        finally
        {
            using (var store = App.ServerStore())
                store.Exec("DELETE FROM resources WHERE resourceid='activity_1' AND resourceurl='/resource/activity_2/activity_2.dat'");
        }
    }

    [Fact]
    public void WithThreeCardsTheClueFindsTheCardLeftBeforeTheAnsweredOneAndEachModelStaysOnItsCard()
    {
        string app = Path.Combine(App.Data, "app");
        // A third card (a vertical picture); the data set and the config on the phone list three targets, a model on each of the first two.
        // The models' bundle is on the phone too: the scanner does not wait for its download.
        using (var store = App.ServerStore())
            store.Exec("INSERT INTO resources (resourceid, type, resourceurl, resourcename) VALUES ('activity_2', '3', '/resource/banner/3.png', '卫星_在展馆三层的顶上')");
        try
        {
            OpenScanner(2, () =>
            {
                Directory.CreateDirectory(Path.Combine(app, "QCAR"));
                File.WriteAllText(Path.Combine(app, "QCAR", "activity_2.dat"), "dat");
                File.WriteAllText(Path.Combine(app, "QCAR", "activity_2.xml"), "<QCARConfig><Tracking><ImageTarget name=\"1\" size=\"100 100\" /><ImageTarget name=\"2\" size=\"100 100\" /><ImageTarget name=\"3\" size=\"100 100\" /></Tracking></QCARConfig>");
                Directory.CreateDirectory(Path.Combine(app, "resource", "activity_2"));
                File.WriteAllText(Path.Combine(app, "resource", "activity_2", "TargetConfig.xml"), "<Root><Type>4_2</Type><ImageTarget1><Modles><Modle name=\"a\">activity_2.unity3d</Modle></Modles></ImageTarget1>"
                    + "<ImageTarget2><Modles><Modle name=\"b\">activity_2.unity3d</Modle></Modles></ImageTarget2><ImageTarget3 /></Root>");
                Directory.CreateDirectory(Path.Combine(app, "resource", "activity_2", "media"));
                using (var web = new System.Net.WebClient())
                    web.DownloadFile(ServerAPI.Url + "/resource/activity_2/media/activity_2.unity3d", Path.Combine(app, "resource", "activity_2", "media", "activity_2.unity3d"));
            });
            Assert.True(App.Until(() => App.Active(Ui + "Goals/GoalsParent/3") && App.Active("ImageTargets/3")));
            var targets = GameObject.Find("ImageTargets").transform;
            Assert.NotNull(targets.FindChild("1/CameVideoPanel_1/a(Clone)"));
            Assert.NotNull(targets.FindChild("2/CameVideoPanel_2/b(Clone)"));

            // Card 3's question has not come yet: its scan opens nothing; once it came, a new scan asks it.
            App.Do("found 3");
            Assert.False(App.Active(Tips + "DaTi"));
            Main.GetManager<SqlManager>().InsertQuestionData(new QuestionModel { ActivityId = ActivityScanView.ActivityId, Type = "3", Id = "9", Question = "第一颗人造卫星是哪国发射的？", AnswerAmount = "2", A = "苏联", B = "美国", C = "", D = "", Answer = "苏联", IsDelete = "0" });
            App.Do("lost 3");
            App.Do("found 3");
            App.Do("click " + Tips + "DaTi/Options/Option(Clone)");
            Assert.True(App.Until(() => App.Active(Tips + "MuBiaoTiShi")));
            Assert.Equal("恐龙", Text(Tips + "MuBiaoTiShi/MuBiaoMingCheng"));
            App.Do("click " + Tips + "MuBiaoTiShi/Close");

            // Card 2 answered while 3 is lit and 1 is not: the clue, and then card 2's tile, point back to card 1.
            App.Do("found 2");
            App.Do("click " + Tips + "DaTi/Options/Option(Clone)");
            Assert.True(App.Until(() => App.Active(Tips + "MuBiaoTiShi")));
            Assert.Equal("恐龙", Text(Tips + "MuBiaoTiShi/MuBiaoMingCheng"));
            App.Do("click " + Tips + "MuBiaoTiShi/Close");
            App.Do("click " + Ui + "Goals/GoalsParent/2");
            Assert.Equal("恐龙", Text(Tips + "MuBiaoTiShi/MuBiaoMingCheng"));
        }
        finally
        {
            using (var store = App.ServerStore())
                store.Exec("DELETE FROM resources WHERE resourceurl='/resource/banner/3.png'");
        }
    }
}
