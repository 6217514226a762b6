/*
 * Drives a login screen and its sharing buttons. After a short delay it tries to log in again with
 * an identity saved in PlayerPrefs; otherwise the user authorizes through QQ, WeChat or Sina Weibo
 * with ShareSDK. Start hooks ShareSDK's events to this view's handlers, so Authorize, GetUserInfo
 * and share calls only report back through those handlers. A successful authorization sends a
 * sign-up request, then a login request, then fetches the avatar image. On login success it writes
 * the identity to PlayerPrefs, which LocalLogin reads on the next launch. Server replies are JSON
 * with a "code" field, where "000000" is handled as success.
 */
using UnityEngine;
using QuavaVan;
using UnityEngine.UI;
using LitJson;
using System.Collections;
using cn.sharesdk.unity3d;
using System.Collections.Generic;
using Assets.SelfCreated.Scripts.Framework.Interfaces;
using Assets.SelfCreated.Scripts.Framework.Core;
using Assets.SelfCreated.Scripts.Utility;
using System;
using BestHTTP;

/// <summary>
/// Must sit on a GameObject that also carries a ShareSDK component, because Start fetches it with
/// GetComponent and at once adds handlers to it, which throws if none is found.
/// </summary>
public class LoginView : LoginPage {

    #region Private/Public Declaration

    /// <summary>
    /// Awake sets this, so it holds whichever LoginView woke last; a second instance replaces the
    /// first.
    /// </summary>
    public static LoginView Instance;//静态该类,用于子类取值

    public Image UserIcon;//显示用户头像
    public Text UserName;//显示用户昵称
    public Sprite DefaultIcon;//默认头像

    /// <summary>
    /// Any value assigned in the Inspector is replaced in Start by the ShareSDK component found on
    /// the same GameObject.
    /// </summary>
    public ShareSDK ssdk;//ShareSDK扩展
    public string DefaultName = "UnkownUser";//默认用户名
    /// <summary>
    /// One table is reused by every share call; keys are overwritten in place and never cleared, so
    /// a key set by an earlier call (such as "image") stays for later ones, and ShowShareMenu sends
    /// whatever was set last.
    /// </summary>
    public Hashtable shareContent = new Hashtable();//ShareSDK分享数据

    /// <summary>
    /// 第三方登录返回的用户类
    /// </summary>
    private UserInfoModel UserInfo;
    /// <summary>
    /// ShareSDK授权/取消授权/获取用户信息/分享结果
    /// </summary>
    private string message;

    #endregion

    #region Start/Awake

    /// <summary>
    /// 静态化
    /// </summary>
    public void Awake()
    {
        //初始化静态类
        Instance = this;
    }

    /// <summary>
    /// Handlers are attached before the LocalLogin coroutine starts, so any ShareSDK callback that
    /// arrives afterwards already has a receiver.
    /// </summary>
    public void Start()
    {
        ssdk = GetComponent<ShareSDK>();//ShareSDK扩展
        ssdk.authHandler += AuthResultHandler;//授权事件回掉
        ssdk.shareHandler += ShareResultHandler;//分享事件回掉
        ssdk.showUserHandler += GetUserInfoResultHandler;//获取用户信息事件回掉
        ssdk.getFriendsHandler += GetFriendsResultHandler;//获取其它账号事件回掉
        ssdk.followFriendHandler += FollowFriendResultHandler;//操作其它账好事件回掉
        //进入界面时判断是否存在用户，则直接登陆

        StartCoroutine(LocalLogin());
    }

    /// <summary>
    /// Chooses a saved login path from three stored values. Example: type "1" with a saved password
    /// goes to phone login; type "2" or "3" with an empty password goes to third-party login; type
    /// "1" with no password, or another type with a password, sends nothing.
    /// </summary>
    public IEnumerator LocalLogin()
    {
        // Waits two seconds of scaled game time before reading the saved values, so nothing is
        // sent on the first frames of the screen.
        yield return new WaitForSeconds(2f);
        string uid = PlayerPrefs.GetString(PlayerPrefsEnum.UserID.ToString(), string.Empty);
        string usertype = PlayerPrefs.GetString(PlayerPrefsEnum.UserType.ToString(), string.Empty);
        string userpw = PlayerPrefs.GetString(PlayerPrefsEnum.UserPassword.ToString(), string.Empty);
        // An empty user id or type means nothing was saved, and the coroutine ends without a
        // request.
        if (uid != string.Empty && usertype != string.Empty)
        {
            if (usertype == "1" && userpw != string.Empty)
            {
                // Sends the saved id and password; the lambda runs when the HTTP reply arrives,
                // and null is passed as the failure callback.
                NetworkManagerInstance.SendPhoneLoginRequest(uid, userpw, (msg) =>
                {
                    HTTPResponse response = (HTTPResponse)msg.Body;
                    JsonData jsonData = JsonMapper.ToObject(response.DataAsText);
                    // Read before the code is checked; it is only used in the success case.
                    object data = jsonData["data"];
                    switch (jsonData["code"].ToString())
                    {
                        case "000000":
                            // Round-trips the "data" value through JSON text so it can be indexed
                            // by key as JsonData.
                            JsonData objData=JsonMapper.ToObject(JsonMapper.ToJson(data));
                            // The shown nickname is always uppercased, e.g. "alice" is displayed
                            // as "ALICE".
                            UserName.text = objData["UserNike"].ToString().ToUpper();
                            // Fetches the avatar from the URL in the reply; the first lambda
                            // handles the reply and the second a failed send, which does nothing
                            // here.
                            NetworkManagerInstance.SendGetType(objData["UserImgUri"].ToString(), null, (iconmsg) =>
                                {
                                    HTTPResponse icondResponse = (HTTPResponse)iconmsg.Body;
                                    // Only a reply that decodes to a texture replaces the icon;
                                    // otherwise the current sprite stays.
                                    if (icondResponse.DataAsTexture2D != null)
                                    {
                                        // The sprite covers the whole texture, e.g. 128x128 gives
                                        // Rect(0,0,128,128), with its pivot at the centre.
                                        Sprite iconsprite = Sprite.Create(icondResponse.DataAsTexture2D, new Rect(0, 0, icondResponse.DataAsTexture2D.width, icondResponse.DataAsTexture2D.height), new Vector2(0.5f, 0.5f));
                                        UserIcon.sprite = iconsprite;
                                    }
                                    else
                                    {
                                    }
                                },
                                 (iconmsg) =>
                                 {

                                 });
                            // Saves the server's own user id under the User key; the saved id,
                            // type and password are left as they were.
                            PlayerPrefs.SetString(PlayerPrefsEnum.User.ToString(), objData["Userid"].ToString());
                            break;
                        // Every other code, listed or not, leaves the view and the saved values
                        // unchanged.
                        case "100909":
                            break;
                        case "100221":
                            break;
                        case "100217":
                            break;
                        case "100222":
                            break;
                        default:
                            break;
                    }
                },
                null);
            }
            else if (usertype != "1" && userpw == string.Empty)
            {
                // Sends the saved platform id and type as they were stored ("3" for QQ, "2" for
                // WeChat).
                NetworkManagerInstance.SendThirdPartLoginRequest(uid, usertype, (msg) =>
                {
                    HTTPResponse response = (HTTPResponse)msg.Body;
                    JsonData jsonData = JsonMapper.ToObject(response.DataAsText);
                    object data = jsonData["data"];
                    string code = jsonData["code"].ToString();
                    string message = jsonData["msg"].ToString();
                    switch (code)
                    {
                        case "000000":
                            // Same JSON round-trip as the phone path, to index the reply's "data"
                            // by key.
                            JsonData objData = JsonMapper.ToObject(JsonMapper.ToJson(data));
                            string iconurl = objData["UserImgUri"].ToString();
                            string nike = objData["UserNike"].ToString().ToUpper();
                            UserName.text = nike;
                            NetworkManagerInstance.SendGetType(iconurl, null, (iconmsg) =>
                            {
                                HTTPResponse icondResponse = (HTTPResponse)iconmsg.Body;
                                if (icondResponse.DataAsTexture2D != null)
                                {
                                    Sprite iconsprite = Sprite.Create(icondResponse.DataAsTexture2D, new Rect(0, 0, icondResponse.DataAsTexture2D.width, icondResponse.DataAsTexture2D.height), new Vector2(0.5f, 0.5f));
                                    UserIcon.sprite = iconsprite;
                                }
                                else
                                {
                                }
                            },
                              (iconmsg) =>
                              {

                              });
                            // Only the server user id is saved again here; the saved platform id
                            // and type stay as they were.
                            PlayerPrefs.SetString(PlayerPrefsEnum.User.ToString(), objData["Userid"].ToString());
                            break;
                        case "100909":
                            break;
                        case "100221":
                            break;
                        case "100217":
                            break;
                        case "100222":
                            break;
                        default:
                            break;
                    }
                },
                (msg) =>
                {
                });
            }
        }
    }

    #endregion

    #region Login with ShareSDK

    #region QQ
    /// <summary>
    /// Starts QQ authorization and shows a loading message; the result arrives in
    /// AuthResultHandler, which stops that loading message first.
    /// </summary>
    public void QQLogin()
    {
        ssdk.Authorize(PlatformType.QQ);
        ShowLoadingConstroller.Instance.Execute(new Message("Start", "正在启动QQ，请稍候"));
    }
    #endregion

    /// <summary>
    /// Removes the stored QQ authorization in ShareSDK; no saved PlayerPrefs values are touched.
    /// </summary>
    public void QQRemoveAuth()
    {
        ssdk.CancelAuthorize(PlatformType.QQ);
    }

    #region WeChat
    public void WeChatLogin()
    {
        ssdk.Authorize(PlatformType.WeChat);
        ShowLoadingConstroller.Instance.Execute(new Message("Start", "正在启动微信，请稍候"));
    }
    #endregion

    public void WeChatRemoveAuth()
    {
        ssdk.CancelAuthorize(PlatformType.WeChat);
    }

    #region SinaWeibo
    /// <summary>
    /// Unlike QQ and WeChat, no loading message is shown, although AuthResultHandler still sends
    /// the stop message.
    /// </summary>
    public void SinaWeiboLogin()
    {
        ssdk.Authorize(PlatformType.SinaWeibo);

    }
    #endregion

    public void SinaWeiboRemove()
    {
        ssdk.CancelAuthorize(PlatformType.SinaWeibo);
    }

    #region 获取用户信息
    /// <summary>
    /// The reply comes to GetUserInfoResultHandler, which only prints it.
    /// </summary>
    public void GetQQUserInfo()
    {
        ssdk.GetUserInfo(PlatformType.QQ);
    }

    public void GetWeChatUserInfo()
    {
        ssdk.GetUserInfo(PlatformType.WeChat);
    }
    #endregion

    #region Share Content with One Click & Share Icon
    /// <summary>
    /// Fills shareContent for one platform and shares it right away through ShareSDK.
    /// </summary>
    public void SetShareContent(PlatformType platform)
    {
        //设置分享内容
        shareContent["content"] = "精彩世界深度体验，去看吧！让增强现实照进生活。详情请看：http://www.lumora.example";
        // Only these three platforms get an image from the server's share folder; for any other
        // platform the "image" key keeps whatever an earlier call left there.
        switch (platform)
        {
            case PlatformType.WeChatMoments://朋友圈
            case PlatformType.QQ:
            case PlatformType.SinaWeibo:
                shareContent["image"] = ServerAPI.Url + "/Share/icon.jpg";
                break;

        }//分享图片类型

        shareContent["title"] = "去看吧";//分享标题
        shareContent["description"] = "去看吧！让增强现实照进生活。";//分享描述
        shareContent["url"] = "http://www.lumora.example";//分享链接
        shareContent["type"] = "4";//分享类型
        shareContent["siteUrl"] = "http://www.lumora.example";//分享地址
        shareContent["shareTheme"] = "classic";//分享模式
        shareContent["site"] = "去看吧";
        shareContent["musicUrl"] = "http://mp3.mwap8.com/destdir/Music/2009/20090601/ZuiXuanMinZuFeng20090601119.mp3";//分享音乐地址
        // The result is reported to ShareResultHandler.
        ssdk.ShareContent(platform, shareContent);
        
    }


    /// <summary>
    /// 设置微信朋友圈分享内容（音乐）
    /// </summary>
    public void SetMusicShareContent()
    {
        // Overwrites the same keys that SetShareContent uses, so a later ShowShareMenu call shares
        // this content instead.
        shareContent["content"] = "Lumora ARPlatform.";//分享信息
        shareContent["image"] = "http://avatar.example/mmopen/icon/0";//分享图片
        shareContent["title"] = "Lumora NEW PRODUCT";
        shareContent["description"] = "LUMORA ARPLATFORM WITH MOVIE APP AND CO.";
        shareContent["url"] = "http://www.lumora.example";//分享详情地址
        shareContent["type"] = "4";
        shareContent["siteUrl"] = "http://www.lumora.example";
        shareContent["shareTheme"] = "classic";
        shareContent["site"] = "Lumora";
        shareContent["musicUrl"] = "http://mp3.mwap8.com/destdir/Music/2009/20090601/ZuiXuanMinZuFeng20090601119.mp3";
        // Always shares to WeChat Moments, whatever screen called it.
        ssdk.ShareContent(PlatformType.WeChatMoments, shareContent);
    }



    /// <summary>
    /// 一键分享
    /// </summary>
    public void ShowShareMenu()
    {
        //一键分享
        ssdk.ShowShareMenu(new PlatformType[] {
            PlatformType.QQ,
            PlatformType.QZone,
            PlatformType.WeChat,
            PlatformType.WeChatMoments,
            PlatformType.SinaWeibo
        }, shareContent, 100, 100);


    }
    #endregion

    #region ShareSDK回掉函数
    //被添加好友的回掉
    public void FollowFriendResultHandler(int reqid, ResponseState state, PlatformType type, Hashtable data)
    {
        // Only prints the result; on failure ShareSDK's table supplies the "stack" and "msg"
        // entries that are printed.
        if (state == ResponseState.Success)
        {
            print("Follow friend successfully !");
        }
        else if (state == ResponseState.Fail)
        {
            print("fail! throwable stack = " + data["stack"] + "; error msg = " + data["msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");
        }
    }
    //获取我的账户好友
    public void GetFriendsResultHandler(int reqid, ResponseState state, PlatformType type, Hashtable data)
    {
        if (state == ResponseState.Success)
        {
            print("get friend list result :");
            // The result table is turned into JSON text only for logging.
            print(MiniJSON.jsonEncode(data));
        }
        else if (state == ResponseState.Fail)
        {
            print("fail! throwable stack = " + data["stack"] + "; error msg = " + data["msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");
        }
    }
    //获取用户信息的回掉
    public void GetUserInfoResultHandler(int reqid, ResponseState state, PlatformType type, Hashtable data)
    {
        // Prints the user info; nothing here stores it or updates the view.
        if (state == ResponseState.Success)
        {
            print("get user info result :");
            print(MiniJSON.jsonEncode(data));
        }
        else if (state == ResponseState.Fail)
        {
            print("fail! throwable stack = " + data["stack"] + "; error msg = " + data["msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");
        }
    }
    //分享的回掉函数
    public void ShareResultHandler(int reqid, ResponseState state, PlatformType type, Hashtable data)
    {
        // Prints the share result; shareContent is not reset after sharing.
        if (state == ResponseState.Success)
        {
            print("share successfully - share result :");
            print(MiniJSON.jsonEncode(data));

        }
        else if (state == ResponseState.Fail)
        {
            print("fail! throwable stack = " + data["stack"] + "; error msg = " + data["msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");
        }
    }
    //授权的回掉函数
    public void AuthResultHandler(int reqid, ResponseState state, PlatformType type, Hashtable data)
    {
        //关闭第三方登陆Loading状态
        ShowLoadingConstroller.Instance.Execute(new Message("Stop"));
        // Only a successful authorization starts the server chain; Fail and Cancel only print
        // after the loading message is stopped.
        if (state == ResponseState.Success)
        {
            //解析授权账户类
            UserInfo = JsonMapper.ToObject<UserInfoModel>(MiniJSON.jsonEncode(ssdk.GetAuthInfo(type)));
            print(UserInfo.userIcon);
            print(UserInfo.userID);
            print(UserInfo.userName);
            string userType=string.Empty;
            // Maps the platform to the server's user type: QQ to "3" and WeChat to "2"; for Sina
            // Weibo or any other platform userType stays empty and is sent that way.
            switch (type)
            {
                case PlatformType.QQ:
                    userType="3";
                    break;
                case PlatformType.WeChat:
                    userType = "2";
                     break;
                default:
    			        break;
            }
            Dictionary<string, string> Dic = new Dictionary<string, string>();
            Dic["TipsName"] = "OptionTips";
            // Registers the third-party account on the server with its id, type, icon URL and
            // name; whether this is a new or existing account is decided by the reply code.
            NetworkManagerInstance.SendThirdPartSignRequest(UserInfo.userID, userType, UserInfo.userIcon, UserInfo.userName, (objs) =>
            {
                HTTPResponse response = (HTTPResponse)objs.Body;
                JsonData jsonData = JsonMapper.ToObject(response.DataAsText);
                // Codes "000000" and "100218" both go on to the same login request; any other code
                // ends the chain without logging in.
                switch (jsonData["code"].ToString())
                {
                    case "000000":
                        // Logs in with the platform id and type, using the reply to update the
                        // view and the saved identity.
                        NetworkManagerInstance.SendThirdPartLoginRequest(UserInfo.userID, userType, (msg) =>
                        {
                            HTTPResponse response1 = (HTTPResponse)msg.Body;
                            JsonData jsonData1 = JsonMapper.ToObject(response1.DataAsText);
                            object data1 = jsonData1["data"];
                            string code1 = jsonData1["code"].ToString();
                            string message1 = jsonData1["msg"].ToString();
                            switch (code1)
                            {
                                case "000000":
                                    JsonData objData = JsonMapper.ToObject(JsonMapper.ToJson(data1));
                                    string iconurl = objData["UserImgUri"].ToString();
                                    string nike = objData["UserNike"].ToString().ToUpper();
                                    UserName.text = nike;
                                    NetworkManagerInstance.SendGetType(iconurl, null, (iconmsg) =>
                                    {
                                        HTTPResponse icondResponse = (HTTPResponse)iconmsg.Body;
                                        if (icondResponse.DataAsTexture2D != null)
                                        {
                                            Sprite iconsprite = Sprite.Create(icondResponse.DataAsTexture2D, new Rect(0, 0, icondResponse.DataAsTexture2D.width, icondResponse.DataAsTexture2D.height), new Vector2(0.5f, 0.5f));
                                            UserIcon.sprite = iconsprite;
                                        }
                                        else
                                        {
                                        }
                                    },
                                      (iconmsg) =>
                                      {
                                          Util.Log("获取用户头像请求发送失败");
                                      });

                                    // The saved UserID is the platform id returned by the server,
                                    // not UserInfo.userID; for any other platform the earlier
                                    // saved UserID is left unchanged.
                                    if (type == PlatformType.WeChat)
                                    {
                                        PlayerPrefs.SetString(PlayerPrefsEnum.UserID.ToString(), objData["WeChatId"].ToString());
                                    }
                                    else if (type == PlatformType.QQ)
                                    {
                                        PlayerPrefs.SetString(PlayerPrefsEnum.UserID.ToString(), objData["QQId"].ToString());
                                    }
                                    // An empty password together with the type makes LocalLogin
                                    // take its third-party branch on the next launch.
                                    PlayerPrefs.SetString(PlayerPrefsEnum.UserPassword.ToString(), string.Empty);
                                    PlayerPrefs.SetString(PlayerPrefsEnum.User.ToString(), objData["Userid"].ToString());
                                    PlayerPrefs.SetString(PlayerPrefsEnum.UserType.ToString(), userType);
                                    // Writes the saved values to disk now, so they survive a crash
                                    // before the app quits.
                                    PlayerPrefs.Save();
                                    // Pops the top context from ContextManager once login has
                                    // succeeded.
                                    ContextManager.Instance.Pop();
                                    break;
                                case "100909":
                                    break;
                                case "100221":
                                    break;
                                case "100217":
                                    break;
                                case "100222":
                                    break;
                                default:
                                    break;
                            }
                        },
                        (msg) =>
                        {
                        });
                        break;
                    // Same login flow as the "000000" branch; this branch also copies the login
                    // reply's msg into Dic.
                    case "100218":
                        NetworkManagerInstance.SendThirdPartLoginRequest(UserInfo.userID, userType, (msg) =>
                        {
                            HTTPResponse response1 = (HTTPResponse)msg.Body;
                            JsonData jsonData1 = JsonMapper.ToObject(response1.DataAsText);
                            object data1 = jsonData1["data"];
                            string code1 = jsonData1["code"].ToString();
                            string message1 = jsonData1["msg"].ToString();
                            switch (code1)
                            {
                                case "000000":
                                    JsonData objData = JsonMapper.ToObject(JsonMapper.ToJson(data1));
                                    string iconurl = objData["UserImgUri"].ToString();
                                    string nike = objData["UserNike"].ToString().ToUpper();
                                    UserName.text = nike;
                                    NetworkManagerInstance.SendGetType(iconurl, null, (iconmsg) =>
                                    {
                                        HTTPResponse icondResponse = (HTTPResponse)iconmsg.Body;
                                        if (icondResponse.DataAsTexture2D != null)
                                        {
                                            Sprite iconsprite = Sprite.Create(icondResponse.DataAsTexture2D, new Rect(0, 0, icondResponse.DataAsTexture2D.width, icondResponse.DataAsTexture2D.height), new Vector2(0.5f, 0.5f));
                                            UserIcon.sprite = iconsprite;
                                        }
                                        else
                                        {
                                        }
                                    },
                                     (iconmsg) =>
                                     {

                                     });
                                    if (type == PlatformType.WeChat)
                                    {
                                        PlayerPrefs.SetString(PlayerPrefsEnum.UserID.ToString(), objData["WeChatId"].ToString());
                                    }
                                    else if (type == PlatformType.QQ)
                                    {
                                        PlayerPrefs.SetString(PlayerPrefsEnum.UserID.ToString(), objData["QQId"].ToString());
                                    }
                                    PlayerPrefs.SetString(PlayerPrefsEnum.UserPassword.ToString(), string.Empty);
                                    PlayerPrefs.SetString(PlayerPrefsEnum.UserType.ToString(), userType);
                                    PlayerPrefs.SetString(PlayerPrefsEnum.User.ToString(), objData["Userid"].ToString());
                                    PlayerPrefs.Save();
                                    // The server's message and a confirm button label are placed
                                    // in Dic before the context is popped.
                                    Dic["ContentText"] = message1;
                                    Dic["BtnName1"] = "确定";
                                    ContextManager.Instance.Pop();
                                    break;
                                case "100909":
                                    break;
                                case "100221":
                                    break;
                                case "100217":
                                    break;
                                case "100222":
                                    break;
                                default:
                                    break;
                            }
                        },
                       (msg) =>
                       {
                           // Only this login request logs a failed send; the other requests in
                           // this chain pass empty failure callbacks.
                           Util.Log("登陆请求发送失败");
                       });
                        break;
                    case "100219":
                        break;
                    case "100217":
                        break;
                    default:
                        break;
                }
            },
                (objs) =>
                {

                });
            // Runs at once, before any server reply, so the platform name shows first; a later
            // login success replaces it with the uppercased server nickname.
            UserName.text = UserInfo.userName;//显示用户名字
            print("authorize success !");
        }
        else if (state == ResponseState.Fail)
        {
            // On failure ShareSDK supplies "stack" and "msg" entries in data, which are printed.
            print("fail! throwable stack = " + data["stack"] + "; error msg = " + data["msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");
        }
    }

    #region Replace
    /// <summary>
    /// 更新第三方登陆/注销/信息获取提示
    /// </summary>
    /// <param name="message"></param>
    private void UpdateMessage(string message)
    {
        // Stores the text in the message field; nothing shown here reads that field.
        this.message = message;
    }
    #endregion

    void Update()
    {
    }

    #endregion

    #endregion

}
