using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using LitJson;
using QuavaVan;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MyShowTests
{
    const string Tips = "GameManager/TipsCanvas/";
    const string Step2 = "Canvas/MyShowStep2PanelView/";
    const string Step3 = "Canvas/MyShowStep3PanelView/";
    static readonly Random random = new Random();

    // A user signed up and logged in through the server's own API, stored as the log-in page stores it.
    static string LogIn()
    {
        string phone;
        lock (random)
            phone = "139" + random.Next(10000000, 99999999);
        var form = new NameValueCollection { { "type", "1" }, { "userid", phone }, { "password", "E10ADC3949BA59ABBE56E057F20F883E" } };
        using (var client = new WebClient())
        {
            client.UploadValues(ServerAPI.USER_SIGN, form);
            var data = JsonMapper.ToObject(Encoding.UTF8.GetString(client.UploadValues(ServerAPI.USER_LOGIN, form)))["data"];
            PlayerPrefs.SetString(PlayerPrefsEnum.User.ToString(), data["Userid"].ToString());
            PlayerPrefs.SetString(PlayerPrefsEnum.UserID.ToString(), phone);
            return data["Userid"].ToString();
        }
    }

    // A fresh start whose update offer (the seed's newer version) is declined, so the next message box can show.
    static void Start()
    {
        App.Start();
        Assert.True(App.Until(() => App.Active(Tips + "YesNo(Clone)")));
        App.Do("click " + Tips + "YesNo(Clone)/Image/No");
    }

    static string Shown(string path)
    {
        return GameObject.Find(path).GetComponent<Text>().text;
    }

    static string Photo()
    {
        string file = Path.Combine(App.Data, "photo.png");
        var tex = new Texture2D(8, 8);
        File.WriteAllBytes(file, tex.EncodeToPNG());
        return file;
    }

    // Logged in: MyShow, create, the album answers with a photo, step 2 with the first love effect, step 3 with a recording.
    static void MakeUpToStep3()
    {
        App.Do("click Canvas/BottomBarPanelView/MyShowButton");
        App.Do("click Canvas/MyShowPanelView/CreatButton");
        App.Do("click Canvas/MyShowStep1-1PanelView/AlbumButton");
        App.Do("pick " + Photo());
        Assert.True(App.Until(() => ContextManager.currentView == MyShowStep1_2PanelContext.Instance));
        App.Do("click Canvas/MyShowStep1-2PanelView/NextButton");
        Assert.True(App.Until(() => GameObject.Find(Step2 + "LoveSuoluetuPanel/AiQingButtonParent/01玫瑰") != null));
        App.Do("click " + Step2 + "LoveSuoluetuPanel/AiQingButtonParent/01玫瑰");
        // A thumbnail previews its video.
        Assert.EndsWith("/Expression/01/01.mp4", GameObject.Find(Step2 + "DonghuaYuLanPanel/GifYuLanImage").GetComponent<MediaPlayerCtrl>().m_strFileName);
        App.Do("click " + Step2 + "NextButton");
        App.Do("click " + Step3 + "RecordButton");
        App.Do("click " + Step3 + "RecordButton");
    }

    [Fact]
    public void HubCreatesScansAndReturnsHome()
    {
        Start();
        App.Do("click Canvas/BottomBarPanelView/MyShowButton");
        // A guest is sent to the log-in page.
        App.Do("click Canvas/MyShowPanelView/CreatButton");
        Assert.Same(LoginPanelContext.Instance, ContextManager.currentView);
        App.Do("click Canvas/LoginPage/Top/ReturnButton");
        LogIn();
        App.Do("click Canvas/MyShowPanelView/CreatButton");
        Assert.Same(MyShowStep1_1PanelContext.Instance, ContextManager.currentView);
        Guid id;
        Assert.True(Guid.TryParse(PlayerPrefs.GetString(PlayerPrefsEnum.ContentId.ToString()), out id));
        App.Do("click Canvas/MyShowStep1-1PanelView/ReturnButton");
        App.Do("click Canvas/MyShowPanelView/ScanButton");
        Assert.True(App.Active(Tips + "TipsPlanelView/InputInviteCodeTip"));
        App.Do("click " + Tips + "TipsPlanelView/InputInviteCodeTip/CancelButton");
        App.Do("click Canvas/MyShowPanelView/ReturnButton");
        Assert.Same(MainPanleContext.Instance, ContextManager.currentView);
    }

    [Fact]
    public void MadeContentIsUploadedWithItsPhotoAndRecording()
    {
        Start();
        string user = LogIn();
        MakeUpToStep3();
        Assert.Equal("01", PlayerPrefs.GetString(PlayerPrefsEnum.MyShowEffect.ToString()));
        App.Do("type " + Step3 + "TitleInputField 我的贺卡");
        App.Do("type " + Step3 + "WenZi 生日快乐");
        App.Do("click " + Step3 + "NextButton");
        // The preview: the photo, the effect's bundle, the text.
        Assert.True(App.Until(() => GameObject.Find("3DCanvas/ExpressionParent/01(Clone)") != null));
        Assert.Equal("生日快乐", Shown("Canvas/Finish/Step1Panel/YulanwenziText"));
        App.Do("click Canvas/Finish/UpLoadButton");
        Assert.True(App.Until(() => App.Active(Tips + "YesNo(Clone)")));
        Assert.Equal("上传成功 ，是否继续？", Shown(Tips + "YesNo(Clone)/Image/Context"));
        var uploads = Directory.GetFiles(Path.Combine(App.Data, "server", "uploads")).Select(Path.GetExtension).ToList();
        Assert.Contains(".png", uploads);
        Assert.Contains(".amr", uploads);
        string id = PlayerPrefs.GetString(PlayerPrefsEnum.ContentId.ToString());
        Assert.True(App.Until(() => File.ReadAllText(Path.Combine(App.Data, "server", "resource", id, "TargetConfig.xml")).Contains("01.unity3d")));
        App.Do("click " + Tips + "YesNo(Clone)/Image/No");
        Assert.Same(MainPanleContext.Instance, ContextManager.currentView);
    }

    [Fact]
    public void RecordButtonRecordsStopsPlaysAndStopsAtTheLimit()
    {
        Start();
        LogIn();
        MakeUpToStep3();
        var calls = AndroidJavaObject.Calls;
        Assert.Contains("com.unity3d.player.UnityPlayerActivity.StartRecord(MyShowRecord)", calls);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "MyShowRecord.amr")));
        Assert.Equal("com.unity3d.player.UnityPlayerActivity.StopRecord()", calls.Last());
        App.Do("click " + Step3 + "RecordButton");
        Assert.Equal("com.unity3d.player.UnityPlayerActivity.PlayRecord(MyShowRecord)", calls.Last());
        // Playing ends by itself after the recording's length (well under a second here).
        App.Do("wait 1");
        App.Do("click " + Step3 + "RecordButton");
        Assert.Equal("com.unity3d.player.UnityPlayerActivity.PlayRecord(MyShowRecord)", calls.Last());
        // Re-record: the next press records again, and the recording stops by itself at the limit.
        App.Do("click " + Step3 + "ReStartButton");
        Assert.Equal("点击录音", Shown(Step3 + "TipText"));
        Assert.False(App.Active(Step3 + "ReStartButton"));
        typeof(MyShowStep3PanelView).GetField("RecordTimeLimit", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .SetValue(MyShowStep3PanelView.Instance, 0.5f);
        App.Do("click " + Step3 + "RecordButton");
        Assert.Equal("com.unity3d.player.UnityPlayerActivity.StartRecord(MyShowRecord)", calls.Last());
        Assert.True(App.Until(() => calls.Last() == "com.unity3d.player.UnityPlayerActivity.StopRecord()"));
    }

    [Fact]
    public void Step3WantsATitle()
    {
        Start();
        LogIn();
        MakeUpToStep3();
        App.Do("type " + Step3 + "WenZi 生日快乐");
        App.Do("click " + Step3 + "NextButton");
        Assert.Same(MyShowStep3PanelContext.Instance, ContextManager.currentView);
        Assert.Equal("请先输入内容标题", Shown(Tips + "OK(Clone)/Image/Context"));
        App.Do("click " + Tips + "OK(Clone)/Image/OK");
        App.Do("type " + Step3 + "TitleInputField 我的贺卡");
        App.Do("click " + Step3 + "NextButton");
        Assert.Same(MyShowFinishPanelContext.Instance, ContextManager.currentView);
        Assert.Equal("我的贺卡", PlayerPrefs.GetString(PlayerPrefsEnum.MyShowContentTitle.ToString()));
        Assert.Equal("生日快乐", PlayerPrefs.GetString(PlayerPrefsEnum.MyShowWenZi.ToString()));
        Assert.Equal("file://" + Application.persistentDataPath + "/MyShowRecord.amr", PlayerPrefs.GetString(PlayerPrefsEnum.MyShowRecordUrl.ToString()));
    }
}
