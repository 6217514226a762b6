/*
 * Drives the app's account screens end to end: sign-up with a check code, phone login, password
 * recovery, logout, QQ and WeChat login, and sharing, each after a new App.Start. Steps go through
 * App.Do commands on scene paths, and results are read back from the shared tip panel,
 * ContextManager.currentView and the stored PlayerPrefs. All console and standard-error output
 * lands in one static buffer, which Code searches for the server's check codes and the share test
 * searches for its log lines. Every step that stops App.Server is followed by App.Restart in a
 * finally block before the test goes on.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Assets.SelfCreated.Scripts.Utility;
using QuavaVan;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AccountTests
{
    // The server prints each check code on the console; the app's log (Debug) goes to standard error.
    static readonly StringWriter console = new StringWriter();
    /// <summary>
    /// Static, so it keeps counting across all tests in the run, and every number NewPhone gives is
    /// new to the server's store for that run.
    /// </summary>
    static int phones;

    static AccountTests()
    {
        // The synchronized wrapper keeps writes from the app's worker threads and the test thread
        // from interleaving inside the buffer.
        Console.SetOut(TextWriter.Synchronized(console));
        // Must come after SetOut: standard error is pointed at the synchronized writer already in
        // Console.Out, so both streams land in one buffer in the order they were written.
        Console.SetError(Console.Out);
    }

    static string NewPhone()
    {
        // The counter is padded to three digits, so the first call gives 13900000001, an 11-digit
        // number; past 999 the number would grow to 12 digits.
        return "13900000" + (++phones).ToString("D3");
    }

    static string Log()
    {
        // Returns everything captured since the class was first used, not just this test's output,
        // so searches must name something unique, such as the phone.
        lock (console) return console.ToString();
    }

    static string Code(string phone)
    {
        string code = null;
        // Groups[1].Value is empty when there is no match, so the wait ends at the first logged
        // code for this phone; if App.Until gives up, the empty string is returned and typed as
        // the code.
        App.Until(() => (code = Regex.Match(Log(), "check code for " + phone + ": (\\d+)").Groups[1].Value) != "");
        return code;
    }

    static string Tip()
    {
        // Every tip in these tests is read from this one text, so TipIs matches whatever tip is
        // shown last.
        return GameObject.Find("GameManager/TipsCanvas/TipsPlanelView").transform.FindChild("OptionTips/ContentText").GetComponent<Text>().text;
    }

    static bool TipIs(string text)
    {
        // Hands back App.Until's result rather than asserting, so each caller wraps it in
        // Assert.True.
        return App.Until(() => Tip() == text);
    }

    static bool Loading()
    {
        return App.Active("GameManager/TipsCanvas/TipsPlanelView/Loading");
    }

    static string Pref(PlayerPrefsEnum key)
    {
        // A key that was never set reads as an empty string, which is what the tests compare with
        // to mean "not stored".
        return PlayerPrefs.GetString(key.ToString(), "");
    }

    // Signs up through the app's own request, as SignBehaviours.PhoneSign sends it.
    static void Register(string phone, string password)
    {
        bool done = false;
        // The password is sent as an upper-case MD5, the form the app stores. Both the success and
        // the failure callback set done, so this only waits for an answer; a failed sign-up shows
        // up later as a failed login.
        Main.GetManager<NetworkManager>().SendPhoneSignRequest(phone, Util.GetMD5(password).ToUpper(), m => done = true, m => done = true);
        Assert.True(App.Until(() => done));
    }

    static void OpenLogin()
    {
        App.Do("click Canvas/BottomBarPanelView/MineButton");
        App.Do("click Canvas/MinePanleView/MinePage/IconLogin");
        // Fails unless the login page is the current view after the two taps.
        Assert.Same(LoginPanelContext.Instance, ContextManager.currentView);
    }

    static void Login(string phone, string password)
    {
        // Only types and taps; it does not wait, so callers follow it with TipIs or App.Until.
        App.Do("type Canvas/LoginPage/PhoneNumber " + phone);
        App.Do("type Canvas/LoginPage/Password " + password);
        App.Do("click Canvas/LoginPage/LoginButton");
    }

    [Fact]
    public void SignUpLogsInAndTheNextStartLogsInAgain()
    {
        App.Start();
        string phone = NewPhone();
        OpenLogin();
        App.Do("click Canvas/LoginPage/SignButton");
        App.Do("type Canvas/SignPage/PhoneNumberInput " + phone);
        App.Do("click Canvas/SignPage/SendSecretCodeButton");
        // The code is scraped from the server's console line, so it must have been requested
        // before.
        App.Do("type Canvas/SignPage/SignCodeInput " + Code(phone));
        // An accepted code without a password ends in a tip, not under the spinner.
        App.Do("click Canvas/SignPage/SignLoginButton");
        // The password tip must appear while the loading spinner is already gone.
        Assert.True(TipIs("请输入密码"));
        Assert.False(Loading());
        App.Do("type Canvas/SignPage/PassWordInput pw123");
        App.Do("click Canvas/SignPage/SignLoginButton");
        // Substring(7) keeps the last four digits, so phone 13900000001 gives the default name
        // 用户0001.
        string name = "用户" + phone.Substring(7);
        Assert.True(App.Until(() => App.Active("Canvas/MinePanleView") && LoginView.Instance.UserName.text == name));
        Assert.Equal(phone, Pref(PlayerPrefsEnum.UserID));
        Assert.Equal(Util.GetMD5("pw123").ToUpper(), Pref(PlayerPrefsEnum.UserPassword));
        // "1" marks a phone login; the QQ and WeChat test expects "3" and "2".
        Assert.Equal("1", Pref(PlayerPrefsEnum.UserType));
        Assert.NotEqual("", Pref(PlayerPrefsEnum.User));

        // The next start: LoginView logs in with the stored prefs, into the mine page's own name.
        App.Start(fresh: false);
        App.Do("click Canvas/BottomBarPanelView/MineButton");
        var shown = GameObject.Find("Canvas/MinePanleView/MinePage/UserName").GetComponent<Text>();
        Assert.True(App.Until(() => shown.text == name));
        // Proves that LoginView's UserName is the very Text on the mine page, not a copy.
        Assert.Same(shown, LoginView.Instance.UserName);
    }

    [Fact]
    public void SendingACodeLocksTheButtonAndChecksThePhone()
    {
        App.Start();
        OpenLogin();
        App.Do("click Canvas/LoginPage/SignButton");
        App.Do("type Canvas/SignPage/PhoneNumberInput 12345");
        App.Do("click Canvas/SignPage/SendSecretCodeButton");
        // "12345" is too short for a phone number, so the format tip appears.
        Assert.True(TipIs("手机号格式不正确，请重新输入"));
        // The 60 s lock started before the check: the next tap sends nothing.
        Assert.False(GameObject.Find("Canvas/SignPage/SendSecretCodeButton").GetComponent<Button>().interactable);
        string phone = NewPhone();
        App.Do("type Canvas/SignPage/PhoneNumberInput " + phone);
        App.Do("click Canvas/SignPage/SendSecretCodeButton");
        App.Do("wait 0.5");
        // After half a second no code was logged for the valid phone, because the locked button
        // sent nothing.
        Assert.DoesNotContain("check code for " + phone, Log());
        // A wrong code ends in the server's tip.
        App.Do("type Canvas/SignPage/SignCodeInput 000000");
        App.Do("click Canvas/SignPage/SignLoginButton");
        // No code was ever sent for this phone, so any code gets the server's expiry tip, and the
        // sign page stays current.
        Assert.True(TipIs("验证码已过期，请重新获取"));
        Assert.Same(SignPanelContext.Instance, ContextManager.currentView);
        // With the server gone the check ends in a tip, not under the spinner.
        App.Server.Stop();
        try
        {
            App.Do("click Canvas/SignPage/SignLoginButton");
            Assert.True(TipIs("验证请求发送失败"));
            Assert.False(Loading());
        }
        finally
        {
            // Runs even when an assertion above fails, so the server is back for the rest of the
            // test.
            App.Restart();
        }
    }

    [Fact]
    public void LoginStoresTheUserAndShowsTheServersErrors()
    {
        App.Start();
        string phone = NewPhone();
        Register(phone, "right1");
        OpenLogin();
        // Seven digits fail the app's phone format check, so no request should be sent.
        Login("1380000", "x");
        Assert.True(TipIs("手机号格式不正确"));
        // A new number never registered on the server gets the unregistered-user tip.
        Login(NewPhone(), "right1");
        Assert.True(TipIs("该用户未注册"));
        Login(phone, "wrong1");
        Assert.True(TipIs("密码错误"));
        // None of the failed logins stored a user ID.
        Assert.Equal("", Pref(PlayerPrefsEnum.UserID));
        // With the server gone the login ends in a tip, not under the overlay.
        App.Server.Stop();
        try
        {
            Login(phone, "right1");
            Assert.True(TipIs("登陆请求发送失败"));
            Assert.False(Loading());
        }
        finally
        {
            App.Restart();
        }
        // An icon that cannot be fetched leaves the user on the mine page.
        using (var store = App.ServerStore())
            store.Exec("UPDATE users SET UserImgUri=@p0 WHERE UserPhone=@p1", "http://127.0.0.1:1/icon.png", phone);
        Login(phone, "right1");
        Assert.True(App.Until(() => ContextManager.currentView == MinePanleContext.Instance));
        // Two seconds give the failed icon fetch time to act; the page must still be the mine page
        // afterwards, with the name and prefs stored.
        App.Do("wait 2");
        Assert.Same(MinePanleContext.Instance, ContextManager.currentView);
        Assert.Equal("用户" + phone.Substring(7), LoginView.Instance.UserName.text);
        Assert.Equal(phone, Pref(PlayerPrefsEnum.UserID));
        Assert.Equal(Util.GetMD5("right1").ToUpper(), Pref(PlayerPrefsEnum.UserPassword));
        Assert.Equal("1", Pref(PlayerPrefsEnum.UserType));
    }

    [Fact]
    public void FindPasswordChangesIt()
    {
        App.Start();
        string phone = NewPhone();
        Register(phone, "old111");
        OpenLogin();
        App.Do("click Canvas/LoginPage/FindPassWordButton");
        // Ends with a slash, so child names are appended directly.
        const string page2 = "Canvas/FindPasswordPage/FindPasswordPage2/";
        App.Do("click Canvas/FindPasswordPage/NextStepButton");
        Assert.True(TipIs("请先输入手机号"));
        // Without a phone the second step never opens.
        Assert.False(App.Active(page2));
        App.Do("type Canvas/FindPasswordPage/PhoneNumberInput " + phone);
        App.Do("click Canvas/FindPasswordPage/NextStepButton");
        App.Do("click " + page2 + "SendSecretCodeButton");
        App.Do("type " + page2 + "SignCodeInput " + Code(phone));
        // No new password: the password stays, as the next step's answer shows.
        App.Do("click " + page2 + "PutUpButton");
        // A valid code with an empty password gets only the password tip.
        Assert.True(TipIs("请输入密码"));
        App.Server.Stop();
        try
        {
            App.Do("click " + page2 + "PutUpButton");
            Assert.True(TipIs("验证请求发送失败"));
        }
        finally
        {
            App.Restart();
        }
        // The same password as before is refused by the server.
        App.Do("type " + page2 + "PassWordInput old111");
        App.Do("click " + page2 + "PutUpButton");
        Assert.True(TipIs("新密码不能与原密码相同"));
        App.Do("type " + page2 + "PassWordInput new222");
        App.Do("click " + page2 + "PutUpButton");
        Assert.True(TipIs("密码修改成功"));
        // Closing the success tip with Button_3 returns to the login page, as the next assertion
        // checks.
        App.Do("click GameManager/TipsCanvas/TipsPlanelView/OptionTips/Button_3");
        Assert.Same(LoginPanelContext.Instance, ContextManager.currentView);
        Login(phone, "old111");
        // The old password no longer works, so the change reached the server.
        Assert.True(TipIs("密码错误"));
        Login(phone, "new222");
        // A stored user ID is the sign that the login with the new password went through.
        Assert.True(App.Until(() => Pref(PlayerPrefsEnum.UserID) == phone));
    }

    [Fact]
    public void LogoutResetsTheMinePageAndShowsItsTip()
    {
        App.Start();
        string phone = NewPhone();
        Register(phone, "pw4444");
        OpenLogin();
        Login(phone, "pw4444");
        // Waits until the login has finished and the mine page shows the user's name before going
        // to settings.
        Assert.True(App.Until(() => LoginView.Instance.UserName.text != LoginView.Instance.DefaultName && ContextManager.currentView == MinePanleContext.Instance));
        App.Do("click Canvas/MinePanleView/MinePage/LabelButtons/Settings");
        App.Do("click Canvas/SetViewPanel/Logout");
        Assert.True(TipIs("退出成功"));
        // After logout the name and the icon are the view's defaults again.
        Assert.Equal(LoginView.Instance.DefaultName, LoginView.Instance.UserName.text);
        Assert.Same(LoginView.Instance.DefaultIcon, LoginView.Instance.UserIcon.sprite);
        App.Do("click GameManager/TipsCanvas/TipsPlanelView/OptionTips/Button_3");
        Assert.Same(MinePageContext.Instance, ContextManager.currentView);
        Assert.True(App.Active("Canvas/MinePanel"));
    }

    [Fact]
    public void QQAndWeChatLogInAsThePlatformsUser()
    {
        App.Start();
        OpenLogin();
        App.Do("click Canvas/LoginPage/QQLoginButton");
        // A QQ login stores user type "3"; the name and the ID asserted below are built from the
        // OS user name.
        Assert.True(App.Until(() => Pref(PlayerPrefsEnum.UserType) == "3" && ContextManager.currentView == MinePanleContext.Instance));
        Assert.Equal(("QQ " + Environment.UserName).ToUpper(), LoginView.Instance.UserName.text);
        Assert.Equal("openid_qq_" + Environment.UserName, Pref(PlayerPrefsEnum.UserID));
        // Tapping the icon while logged in leads back to the login page, where the WeChat button
        // is tapped.
        App.Do("click Canvas/MinePanleView/MinePage/IconLogin");
        App.Do("click Canvas/LoginPage/WechatLoginButton");
        Assert.True(App.Until(() => Pref(PlayerPrefsEnum.UserType) == "2" && ContextManager.currentView == MinePanleContext.Instance));
        Assert.Equal(("WeChat " + Environment.UserName).ToUpper(), LoginView.Instance.UserName.text);
        // Platform logins store no password.
        Assert.Equal("", Pref(PlayerPrefsEnum.UserPassword));
    }

    [Fact]
    public void ShareHandsLoginViewsContentToThePlatform()
    {
        App.Start();
        App.Do("click Canvas/BottomBarPanelView/MineButton");
        App.Do("click Canvas/MinePanleView/MinePage/LabelButtons/Share");
        Assert.True(App.Active("Canvas/SharePanelView"));
        App.Do("click Canvas/SharePanelView/WeChat");
        Assert.False(App.Active("Canvas/SharePanelView"));
        // The share result is only known from the captured log, so the test waits for the success
        // line before reading the rest.
        Assert.True(App.Until(() => Log().Contains("share successfully")));
        Assert.Contains("ShareSDK: share to WeChat:", Log());
        Assert.Equal("去看吧", LoginView.Instance.shareContent["title"]);
        App.Do("click Canvas/MinePanleView/MinePage/LabelButtons/Share");
        // Cancel closes the share panel without changing the current view.
        App.Do("click Canvas/SharePanelView/Cancel");
        Assert.False(App.Active("Canvas/SharePanelView"));
        Assert.Same(MinePanleContext.Instance, ContextManager.currentView);
    }
}
