/*
 * Runs the phone-and-password login page. Start finds its buttons and input fields by full scene
 * path under Canvas/LoginPage and sends each click to an On... method. It also subscribes the
 * local handlers, and two LoginView handlers, to the page events. PhoneLogin checks the input,
 * sends the hashed password, and on success does several things: it stores the returned user
 * fields in PlayerPrefs, fills LoginView's name and icon, and pops the page. BackButton and both
 * exit-complete overrides clear the two input fields.
 */
using Assets.SelfCreated.Scripts.Framework.Core;
using Assets.SelfCreated.Scripts.Framework.Interfaces;
using BestHTTP;
using LitJson;
using System;
using System.Collections.Generic;
using Assets.SelfCreated.Scripts.Utility;
using UnityEngine;
using UnityEngine.UI;
using QuavaVan;

public class LoginBehaviours : LoginPage
{
    /// <summary>
    /// This return button only pops the context. Clearing the fields is left to BackButton and the
    /// exit-complete overrides.
    /// </summary>
    void Awake()
    {
        transform.FindChild("Top/ReturnButton").GetComponent<Button>().onClick.AddListener(() =>
        {
            
            ContextManager.Instance.Pop();
        });
    }
    void Start()
    {
        // GameObject.Find only finds active objects by this exact path. If the page were inactive
        // or moved, GetComponent would be called on null and Start would throw here.
        WeChatLoginButton = GameObject.Find("Canvas/LoginPage/WechatLoginButton").GetComponent<Button>();
        WeChatLoginButton.onClick.AddListener(() =>
        {
            OnWeChatLogin();
        });
        QQLoginButton = GameObject.Find("Canvas/LoginPage/QQLoginButton").GetComponent<Button>();
        QQLoginButton.onClick.AddListener(() =>
        {
            OnQQLogin();
        });
        SignButton = GameObject.Find("Canvas/LoginPage/SignButton").GetComponent<Button>();
        SignButton.onClick.AddListener(() =>
        {
            OnSignButtonClick();
        });
        FindPasswordButton = GameObject.Find("Canvas/LoginPage/FindPassWordButton").GetComponent<Button>();
        FindPasswordButton.onClick.AddListener(() =>
        {
            OnFindPasswordButtonClick();
        });
        LoginPageLoginButton = GameObject.Find("Canvas/LoginPage/LoginButton").GetComponent<Button>();
        LoginPageLoginButton.onClick.AddListener(() =>
        {
            OnLoginPageLoginButtonClick();
        });
        LoginShowPwButton = GameObject.Find("Canvas/LoginPage/ShowPasswordButton").GetComponent<Button>();
        LoginShowPwButton.onClick.AddListener(() =>
        {
           
            OnLoginShowPwButtonClick();
        });
        LoginPassWordInput = GameObject.Find("Canvas/LoginPage/Password").GetComponent<InputField>();
        LoginPhoneNumberInput = GameObject.Find("Canvas/LoginPage/PhoneNumber").GetComponent<InputField>();

        LoginPageLoginButtonClickEvent += PhoneLogin;
        FindPasswordButtonClickEvent += ShowFindPasswordPage;
        LoginShowPwButtonClickEvent += LoginShowPassword;
        SignButtonClickEvent += ShowSignPage;
        // These two events go straight to the LoginView singleton, so those logins are handled
        // outside this page.
        QQLoginEvent += LoginView.Instance.QQLogin;
        WeChatLoginEvent += LoginView.Instance.WeChatLogin;
    }
    /// <summary>
    /// Sends "Stop" to the loading overlay, which PhoneLogin may have started, then clears both
    /// fields and pops the context. No code in this class calls it.
    /// </summary>
    public void BackButton()
    {
        ShowLoadingConstroller.Instance.Execute(new Message("Stop"));
        LoginPassWordInput.text = string.Empty;
        LoginPhoneNumberInput.text = string.Empty;
        ContextManager.Instance.Pop();
    }

    /// <summary>
    /// Clears the fields after the base exit handling finishes. The left-exit override below does
    /// the same.
    /// </summary>
    public override void OnRightExitComplete()
    {
        base.OnRightExitComplete();
        LoginPassWordInput.text = string.Empty;
        LoginPhoneNumberInput.text = string.Empty;
    }
    public override void OnLeftExitComplete()
    {
        base.OnLeftExitComplete();
        LoginPassWordInput.text = string.Empty;
        LoginPhoneNumberInput.text = string.Empty;
    }

    void ShowSignPage()
    {
        ContextManager.Instance.Push(SignPanelContext.Instance);
    }
    /// <summary>
    /// The toggle is driven by the field's current content type, not by stored state. Standard
    /// switches to Password with UnShowSprite, and any other type switches to Standard with
    /// ShowSprite. Example: a field in some third type becomes Standard on the first press.
    /// </summary>
    void LoginShowPassword()
    {
        if (LoginPassWordInput.contentType == InputField.ContentType.Standard)
        {
            LoginShowPwButton.gameObject.GetComponent<Image>().sprite = UnShowSprite;
            LoginPassWordInput.contentType = InputField.ContentType.Password;
            LoginPassWordInput.Select();
        }

        else
        {
            LoginShowPwButton.gameObject.GetComponent<Image>().sprite = ShowSprite;
            LoginPassWordInput.contentType = InputField.ContentType.Standard;
            LoginPassWordInput.Select();
        }

    }
    void ShowFindPasswordPage()
    {
        ContextManager.Instance.Push(FindPasswordPanelContext.Instance);
    }
    /// <summary>
    /// The loading overlay starts before validation. Validation failures show a tip, but only the
    /// request's callbacks send "Stop".
    /// </summary>
    void PhoneLogin()
    {
        ShowLoadingConstroller.Instance.Execute(new Message("Start", "正在登陆"));
        // A local dictionary rather than ViewBase.TipsDictionary, captured by the callbacks below.
        // Keys set here do not carry over into other views' tips.
        Dictionary<string, string> Dic = new Dictionary<string, string>();
        
        Dic["TipsName"] = "OptionTips";
        if (LoginPhoneNumberInput.text != string.Empty)
        {
            if (Util.IsPhoneNumber(LoginPhoneNumberInput.text))
            {


                if (LoginPassWordInput.text != string.Empty)
                {
                    
                    // The password is hashed the same way ChangePassword hashes it on the recovery
                    // screen: upper-cased Util.GetMD5. So a password set there matches here.
                    NetworkManagerInstance.SendPhoneLoginRequest(LoginPhoneNumberInput.text, Util.GetMD5(LoginPassWordInput.text).ToUpper(), (obj) =>
                    {
                        HTTPResponse responses = (HTTPResponse)obj.Body;
                        var data = (JsonMapper.ToObject(responses.DataAsText));
                        // "data" is only used on the success branch, but "code" and "msg" are read
                        // for every reply.
                        var datas = data["data"];
                        string code = data["code"].ToString();
                        string msg = data["msg"].ToString();

                        ShowLoadingConstroller.Instance.Execute(new Message("Stop"));
                        switch (code)
                        {
                            case "000000":
                                // Round-trips "data" through ToJson and ToObject to get its own
                                // JsonData for the user fields. The nickname is upper-cased before
                                // display.
                                var LoginModels = JsonMapper.ToObject(JsonMapper.ToJson(datas));
                                string iconUrl = LoginModels["UserImgUri"].ToString();
                                string nickName = LoginModels["UserNike"].ToString().ToUpper();
                                string ID = LoginModels["Userid"].ToString();
                                // Saves the user id before the icon request starts. The same id is
                                // written again below with the other fields.
                                PlayerPrefs.SetString(PlayerPrefsEnum.User.ToString(), ID);
                                PlayerPrefs.Save();

                                LoginView.Instance.UserName.text = nickName;
                                // The icon download runs asynchronously. On success, it builds a
                                // sprite from the whole texture with a centred pivot, and skips it
                                // if the body is not a texture.
                                NetworkManagerInstance.SendGetType(iconUrl, null, delegate (IMessage objsss)
                                {
                                    HTTPResponse responsess = (HTTPResponse)objsss.Body;
                                    if (responsess.DataAsTexture2D != null)
                                    {
                                        Sprite sprites = Sprite.Create(responsess.DataAsTexture2D,
                                        new Rect(0, 0, responsess.DataAsTexture2D.width, responsess.DataAsTexture2D.height),
                                        new Vector2(0.5f, 0.5f));
                                        LoginView.Instance.UserIcon.sprite = sprites;
                                    }

                                }, delegate (IMessage objsss)
                                {
                                    // The page is popped once, below; a failed icon request pops
                                    // only a login page that is still showing.
                                    if (ContextManager.currentView == LoginPanelContext.Instance)
                                    {
                                        ContextManager.Instance.Pop();
                                    }
                                });

                                Dic["ContentText"] = "登陆成功";
                                TipsPlanelView.Instance.ShowTips(Dic, ()=>
                                {
                                    Debug.Log("000");
                                    Debug.Log("111");

                                });
                                
                                
                                // The pop happens straight after the tip is shown. It does not
                                // wait for the icon download or the tip's callback.
                                ContextManager.Instance.Pop();
                                // Stores the phone number, the server's password field, the user
                                // id and a fixed user type of "1". Save then writes them all at
                                // once.
                                PlayerPrefs.SetString(PlayerPrefsEnum.UserID.ToString(), LoginModels["UserPhone"].ToString());
                                PlayerPrefs.SetString(PlayerPrefsEnum.UserPassword.ToString(), LoginModels["UserPassword"].ToString());
                                PlayerPrefs.SetString(PlayerPrefsEnum.User.ToString(), LoginModels["Userid"].ToString());
                                PlayerPrefs.SetString(PlayerPrefsEnum.UserType.ToString(), "1");
                                PlayerPrefs.Save();

                                break;
                            // Each listed failure code shows the server's msg. The overlay was
                            // already stopped above the switch, whatever the code.
                            case "100909":
                                Dic["ContentText"] = msg;
                                TipsPlanelView.Instance.ShowTips(Dic, null);
                                break;
                            case "100221":
                                Dic["ContentText"] = msg;
                                TipsPlanelView.Instance.ShowTips(Dic, null);
                                break;
                            case "100217":
                                Dic["ContentText"] = msg;
                                TipsPlanelView.Instance.ShowTips(Dic, null);
                                break;
                            case "100222":
                                Dic["ContentText"] = msg;
                                TipsPlanelView.Instance.ShowTips(Dic, null);
                                break;
                        }

                    }, (obj) =>
                    {
                        // A transport failure stops the overlay and shows a fixed tip.
                        ShowLoadingConstroller.Instance.Execute(new Message("Stop"));
                        Dic["ContentText"] = "登陆请求发送失败";
                        TipsPlanelView.Instance.ShowTips(Dic, null);
                    });
                }
                else
                {
                    Dic["ContentText"] = "请输入密码";
                    TipsPlanelView.Instance.ShowTips(Dic, null);
                }


            }
            else
            {
                Dic["ContentText"] = "手机号格式不正确";
                TipsPlanelView.Instance.ShowTips(Dic, null);
            }
        }
        else
        {
            Dic["ContentText"] = "请先输入手机号";
            TipsPlanelView.Instance.ShowTips(Dic, null);
        }



    }

}
