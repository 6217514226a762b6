/*
 * Drives the phone registration panel. Awake finds the buttons and input fields by child path and
 * wires clicks to the inherited OnSign... methods, and Start binds the SignView events to this
 * class's handlers. Registration is a chain of requests: SignLogin checks the inputs and verifies
 * the SMS code, PhoneSign registers with an MD5-hashed password, and PhoneLogin signs the new
 * account in, stores its identity in PlayerPrefs and opens MinePanleContext. SignSendCode requests
 * a code and starts a countdown that TimeSign advances once per second.
 */
using UnityEngine;
using UnityEngine.UI;
using QuavaVan;
using Assets.SelfCreated.Scripts.Framework.Interfaces;
using System.Collections.Generic;
using LitJson;
using Assets.SelfCreated.Scripts.Utility;
using System;
using BestHTTP;
using Assets.SelfCreated.Scripts.Framework.Core;

public class SignBehaviours : SignView {

    /// <summary>
    /// True when no countdown is running; SignSendCode does nothing while it is false.
    /// </summary>
    private bool isFirstSign = true;
    /// <summary>
    /// Seconds left on the resend countdown; TimeSign resets it to 60 when it reaches zero.
    /// </summary>
    private int timer = 60;

    private void Awake()
    {
        // The handler clears the three input fields after popping the context. Those fields are
        // assigned further down in Awake, which is fine because the lambda only reads them on
        // click.
        transform.FindChild("Top/ReturnButton")
            .GetComponent<Button>().onClick.AddListener(() =>
        {
            ContextManager.Instance.Pop();
            SignPassWordInput.text = string.Empty;
            SignPhoneNumberInput.text = string.Empty;
            SignCodeInput.text = string.Empty;
        });
        // Each path must match the prefab hierarchy. If a path is missing, FindChild returns null
        // and the following GetComponent call throws.
        this.SignLoginButton = transform.FindChild("SignLoginButton")
            .GetComponent<Button>();
        this.SignLoginButton.onClick.AddListener(() =>
        {
            OnSignLoginButtonClick();
        });
        this.SignSendSecretCodeButton = transform.FindChild("SendSecretCodeButton")
            .GetComponent<Button>();
        this.SignSendSecretCodeButton.onClick.AddListener(() =>
        {
            OnSignSendCode();
        });
        this.SignShowPwButton = transform.FindChild("ShowPasswordButton")
            .GetComponent<Button>();
        this.SignShowPwButton.onClick.AddListener(() =>
        {
            OnSignShowPwButtonClick();
        });
        this.SignPhoneNumberInput = transform.FindChild("PhoneNumberInput")
            .GetComponent<InputField>();
        this.SignPassWordInput = transform.FindChild("PassWordInput")
            .GetComponent<InputField>();
        this.SignCodeInput = transform.FindChild("SignCodeInput")
            .GetComponent<InputField>();
    }


    void Start()
    {
        // Binds the SignView events to this class's handlers, so the chain that starts at
        // SignLogin runs only after Start.
        SignLoginEvent += SignLogin;
        SignSendCodeEvent += SignSendCode;
        SignShowPwEvent += SignShowPassWord;
    }
    /// <summary>
    /// 注册点击显示密码
    /// </summary>
    private void SignShowPassWord()
    {
        // Toggles between plain and masked input and swaps the button sprite to match. Select puts
        // focus back on the field after the change.
        if (this.SignPassWordInput.contentType == InputField.ContentType.Standard)
        {
            this.SignShowPwButton.gameObject.GetComponent<Image>().sprite = UnShowSprite;
            this.SignPassWordInput.contentType = InputField.ContentType.Password;
            SignPassWordInput.Select();
        }
        else
        {
            this.SignShowPwButton.gameObject.GetComponent<Image>().sprite = ShowSprite;
            this.SignPassWordInput.contentType = InputField.ContentType.Standard;
            SignPassWordInput.Select();
        }

    }
    /// <summary>
    /// 时间计时器
    /// </summary>
    private void TimeSign()
    {
        // One tick per second. The first tick, which InvokeRepeating schedules with zero delay,
        // shows 59, and about 59 seconds later the tick that reaches 0 unlocks the button.
        timer--;
        // The countdown label sits at time/timetext under the send button's parent, not under the
        // button itself.
        SignSendSecretCodeButton.transform.parent.FindChild("time/timetext")
            .GetComponent<Text>().text = timer.ToString()+"秒";
        // At zero, the button is unlocked, the gate reopens, the repeat stops and the timer is
        // reset, so the next send starts again from 60.
        if (timer <= 0)
        {
            SignSendSecretCodeButton.GetComponent<Button>().interactable = true;
            isFirstSign = true;
            CancelInvoke("TimeSign");
            timer = 60;
        }
        else
        {
            SignSendSecretCodeButton.GetComponent<Button>().interactable = false;
            isFirstSign = false;
        }
    }
    private void SignSendCode()
    {
        // The countdown starts before the phone number is checked, so an empty or invalid number
        // still locks the button for the full period.
        if (isFirstSign)
        {
            InvokeRepeating("TimeSign", 0.0f, 1.0f);
            Dictionary<string, string> Dic = new Dictionary<string, string>();
            Dic["TipsName"] = "OptionTips";
            // Dic carries the tip panel name and text. Each branch or callback sets ContentText
            // just before ShowTips.
            if (SignPhoneNumberInput.text != string.Empty)
            {
                if (Util.IsPhoneNumber(SignPhoneNumberInput.text))
                {
                    NetworkManagerInstance.SendSignCodeRequest(SignPhoneNumberInput.text, obj =>
                    {
                        HTTPResponse response = (HTTPResponse)obj.Body;
                        JsonData data = JsonMapper.ToObject(response.DataAsText);
                        string code = data["code"].ToString();
                        string msg = data["msg"].ToString();
                        // Success and the four listed server codes show the server's msg; any
                        // other code shows nothing.
                        switch (code)
                        {
                            case "000000":
                            case "100214":
                            case "100212":
                            case "100211":
                            case "100213":
                                Dic["ContentText"] = msg;
                                TipsPlanelView.Instance.ShowTips(Dic, null, null);
                                break;
                            default:
                                break;
                        }

                    }, obj =>
                    {
                        Dic["ContentText"] = "验证码发送失败";
                        TipsPlanelView.Instance.ShowTips(Dic, null, null);
                    });

                }
                else
                {
                    Dic["ContentText"] = "手机号格式不正确，请重新输入";
                    TipsPlanelView.Instance.ShowTips(Dic, null, null);
                }
            }
            else
            {
                Dic["ContentText"] = "请先输入手机号";
                TipsPlanelView.Instance.ShowTips(Dic, null, null);
            }
        }
    }
    /// <summary>
    /// 手机登陆
    /// </summary>
    private void PhoneLogin()
    {
        Dictionary<string, string> Dic = new Dictionary<string, string>();
        Dic["TipsName"] = "OptionTips";
        // The password is sent as an upper-case MD5 hex string, the same form PhoneSign uses to
        // register, so login matches registration.
        NetworkManagerInstance.SendPhoneLoginRequest(SignPhoneNumberInput.text,Util.GetMD5(SignPassWordInput.text).ToUpper(),
            objss =>
        {
            HTTPResponse response = (HTTPResponse)objss.Body;
            JsonData data = JsonMapper.ToObject(response.DataAsText);
            object resultData = data["data"];
            string code = data["code"].ToString();
            string text = data["msg"].ToString();
            switch (code)
            {
                case "000000":
                    // The data node is re-serialized so its user fields can be read by key:
                    // UserImgUri, UserNike, UserPhone, Userid and UserPassword.
                    JsonData userData = JsonMapper.ToObject(JsonMapper.ToJson(resultData));
                    string userImgUri = userData["UserImgUri"].ToString();
                    // The nickname is shown in upper case on LoginView.
                    string userName = userData["UserNike"].ToString().ToUpper();
                    LoginView.Instance.UserName.text = userName;
                    // The avatar downloads asynchronously, so the panel switch below happens
                    // before the icon arrives. A failed download shows the login-failure tip.
                    NetworkManagerInstance.SendGetType(userImgUri, null,
                        objsss =>
                    {
                        HTTPResponse res = (HTTPResponse)objsss.Body;

                        if (res.DataAsTexture2D != null)
                        {
                            // The sprite covers the whole texture with a centered pivot. A null
                            // texture leaves the previous icon in place.
                            Sprite userIcon = Sprite.Create(res.DataAsTexture2D, new Rect(0, 0, res.DataAsTexture2D.width, res.DataAsTexture2D.height), new Vector2(0.5f, 0.5f));
                            LoginView.Instance.UserIcon.sprite = userIcon;
                        }

                    }, objsss =>
                    {
                        Dic["ContentText"] = "登陆请求发送失败";
                        TipsPlanelView.Instance.ShowTips(Dic, null, null);
                    });
                    // UserID holds the phone number, while User holds the server's Userid, which
                    // MovieInfoBehaviours reads as the id for favorite requests.
                    PlayerPrefs.SetString(PlayerPrefsEnum.UserID.ToString(), userData["UserPhone"].ToString());
                    PlayerPrefs.SetString(PlayerPrefsEnum.User.ToString(), userData["Userid"].ToString());
                    PlayerPrefs.SetString(PlayerPrefsEnum.UserType.ToString(), "1");
                    //记住密码
                    PlayerPrefs.SetString(PlayerPrefsEnum.UserPassword.ToString(), userData["UserPassword"].ToString());
                    PlayerPrefs.Save();
                    // Stops the loading indicator started in SignLogin and PhoneSign, then moves
                    // to MinePanleContext and shows the server's message.
                    ShowLoadingConstroller.Instance.Execute(new Message("Stop"));
                    ContextManager.Instance.Push(MinePanleContext.Instance);
                    Dic["ContentText"] = text;
                    TipsPlanelView.Instance.ShowTips(Dic, null, null);
                    break;
                // These codes show the server's msg but send no Stop to the loading indicator;
                // only success and the default branch stop it.
                case "100909":
                case "100221":
                case "100217":
                case "100222":
                    Dic["ContentText"] = text;
                    TipsPlanelView.Instance.ShowTips(Dic, null, null);
                    break;
                // Unlisted codes stop the indicator without any tip.
                default:
                    ShowLoadingConstroller.Instance.Execute(new Message("Stop"));
                    break;
            }
        },
            objss =>
        {
            Dic["ContentText"] = "登陆请求发送失败";
            TipsPlanelView.Instance.ShowTips(Dic, null, null);
            // A failed request shows both the tip panel and a single dialog with the same text.
            base.PanelManagerInstance.ShowSingleDialoge("登陆请求发送失败", null);
        });
    }
    /// <summary>
    /// 手机注册
    /// </summary>
    private void PhoneSign()
    {
        Dictionary<string, string> Dic = new Dictionary<string, string>();
        Dic["TipsName"] = "OptionTips";
        // PhoneSign is only called after SignLogin has checked the phone number and the server has
        // accepted the code, so only the password is checked here.
        if (SignPassWordInput.text!=string.Empty)
        {
            //注册
            NetworkManagerInstance.SendPhoneSignRequest(SignPhoneNumberInput.text, Util.GetMD5(SignPassWordInput.text).ToUpper(),
                objs =>
                { 
                    HTTPResponse response = (HTTPResponse)objs.Body;
                    JsonData data = JsonMapper.ToObject(response.DataAsText);
                    string code = data["code"].ToString();
                    string text = data["msg"].ToString();
                    switch (code)
                    {
                    
                        // On success the registration indicator stops, then PhoneLogin starts and
                        // a new "logging in" indicator starts. The login reply arrives
                        // asynchronously, after this Start, and its success branch sends the
                        // matching Stop.
                        case "000000":
                            ShowLoadingConstroller.Instance.Execute(new Message("Stop"));
                            Dic["ContentText"] = "注册成功!";
                            TipsPlanelView.Instance.ShowTips(Dic, null, null);
                            PhoneLogin();
                            ShowLoadingConstroller.Instance.Execute(new Message("Start","正在登陆"), null);
                            break;
                        // These codes show the server's msg and leave the loading indicator
                        // running; the default branch stops it silently.
                        case "100218":
                        case "100219":
                        case "100217":
                            Dic["ContentText"] = text;
                            TipsPlanelView.Instance.ShowTips(Dic, null, null);
                            break;
                      
                        default:
                            ShowLoadingConstroller.Instance.Execute(new Message("Stop"));
                            break;
                    }
                }, 
                objs=>
                {
                    Dic["ContentText"] = "注册请求发送失败";
                    TipsPlanelView.Instance.ShowTips(Dic, null, null);
                });
        }
        else
        {
            Dic["ContentText"] = "请输入密码";
            TipsPlanelView.Instance.ShowTips(Dic, null, null);
        }
        

    }

    /// <summary>
    /// 注册方法
    /// </summary>
    private void SignLogin()
    {
        // The indicator starts before validation. The empty-phone, bad-format and empty-code
        // branches below show a tip but send no Stop.
        ShowLoadingConstroller.Instance.Execute(new Message("Start", "正在注册"), null);
        Dictionary<string, string> Dic = new Dictionary<string, string>();
        Dic["TipsName"] = "OptionTips";
        if (SignPhoneNumberInput.text != string.Empty)
        {

            if (Util.IsPhoneNumber(SignPhoneNumberInput.text))
            {
                // The code is sent together with the phone number; only a "000000" reply moves on
                // to PhoneSign, and from there to PhoneLogin.
                if (SignCodeInput.text != string.Empty)
                {
                    //请求验证验证码
                    NetworkManagerInstance.SendCheckPhoneSignRequest(SignPhoneNumberInput.text, SignCodeInput.text, obj =>
                    {
                        HTTPResponse response = (HTTPResponse)obj.Body;
                        JsonData data = JsonMapper.ToObject(response.DataAsText);
                        string code = data["code"].ToString();
                        string msg = data["msg"].ToString();
                        switch (code)
                        {
                            // Each step in the chain advances only on "000000".
                            case "000000":
                                PhoneSign();
                                break;
                            // These two codes show the server's msg and keep the indicator
                            // running.
                            case "100216":
                            case "100215":
                                Dic["ContentText"] = msg;
                                TipsPlanelView.Instance.ShowTips(Dic, null, null);
                                break;
                            // Any other code stops the indicator with no tip.
                            default:
                                ShowLoadingConstroller.Instance.Execute(new Message("Stop"));
                                break;
                        }
                    }, obj =>
                    {
                        Dic["ContentText"] = "验证请求发送失败";
                        TipsPlanelView.Instance.ShowTips(Dic, null, null);
                    });
                }
                else
                {
                    Dic["ContentText"] = "请输入验证码";
                    TipsPlanelView.Instance.ShowTips(Dic, null, null);
                }
            }
            else
            {
                Dic["ContentText"] = "手机号格式不正确，请重新输入";
                TipsPlanelView.Instance.ShowTips(Dic, null, null);
            }
        }
        else
        {
            Dic["ContentText"] = "请你输入手机号";
            TipsPlanelView.Instance.ShowTips(Dic, null, null);
        }

    }
}
