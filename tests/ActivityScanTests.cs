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
    static void OpenScanner(int item)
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
        OpenScanner(1);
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

        App.Do("type " + Form + "InformationInputPanel/PhoneInput 13800000000");
        App.Do("type " + Form + "InformationInputPanel/AddressInput 城市公园1号");
        App.Do("click " + Form + "ButtonPanel/tijiao");
        Assert.True(App.Active("GameManager/TipsCanvas/TipsPlanelView/OptionTips"));
        Assert.Equal("请补全信息后提交", Text("GameManager/TipsCanvas/TipsPlanelView/OptionTips/ContentText"));
        App.Until(() => false == App.Active("GameManager/TipsCanvas/TipsPlanelView/OptionTips"));
        Assert.False(App.Active(Form + "tijiaochenggongPanel"));

        App.Do("type " + Form + "InformationInputPanel/NameInput 张三");
        App.Do("click " + Form + "ButtonPanel/tijiao");
        Assert.True(App.Until(() => App.Active(Form + "tijiaochenggongPanel")));
        Assert.Equal("姓名： 张三\n电话： 13800000000\n地址： 城市公园1号", Text(Form + "tijiaochenggongPanel/xingmingdianhuadizhiTEXT"));

        // Closing the form starts the camera again (the form stopped it).
        App.Do("click " + Form + "CloseButton");
        Assert.False(App.Active(Ui + "VLingJiangPanel"));
        App.Do("click " + Ui + "VReturnButton");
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
}
