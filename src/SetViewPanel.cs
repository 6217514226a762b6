/*
 * A settings page that moves between screens by pushing contexts for cache, help, feedback and
 * about, and popping to go back. It also flips an update-switch sprite, checks for a newer app
 * version, logs the user out and can clear a resource folder. The update check shows a loading
 * frame, sends AppConst.Version, and acts on the reply code: "100200" says the app is current,
 * "000000" offers to open the download URL (asking again when not on Wi-Fi), and any other code
 * just closes the frame. Logout runs only when a user id is stored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Assets.SelfCreated.Scripts.ConstDefine;
using Assets.SelfCreated.Scripts.Framework.Core;
using Assets.SelfCreated.Scripts.Framework.Interfaces;
using Assets.SelfCreated.Scripts.Utility;
using BestHTTP;
using LitJson;
using QuavaVan;
using UnityEngine;
using UnityEngine.UI;

public class SetViewPanel : View
{ //我的界面
    public Sprite pitchon;
    public Sprite pitchoff;
    public Image updatebutton;
    private int num = 0;//计数器
    /// <summary>
    /// Tip parameters for logout; the dictionary lives as long as the panel, so keys set by one
    /// call remain for the next.
    /// </summary>
    private Dictionary<string, string> Dic = new Dictionary<string, string>();

    public void SetCache()
    {
        ContextManager.Instance.Push(MyCachePanelContext.Instance);
    }

    public void HelpViewPanel()
    {
        ContextManager.Instance.Push(HelpViewContext.Instance);
    }
    public void FeedbackView()
    {
        ContextManager.Instance.Push(FeedBackContext.Instance);
    }

    public void AboutMeView()
    {
        ContextManager.Instance.Push(AboutMePanelContext.Instance);

    }
    public void BackMineView()
    {

        ContextManager.Instance.Pop();

    }
    /// <summary>
    /// Any sprite other than pitchon, including null, becomes pitchon, so the first press from an
    /// unset image shows pitchon.
    /// </summary>
    public void ChangeButton()
    {
        if (updatebutton.sprite == pitchon)
        {
            updatebutton.sprite = pitchoff;
        }
        else
        {
            updatebutton.sprite = pitchon;
        }


    }
    /// <summary>
    /// 检查更新处理
    /// </summary>
    public void CheckUpUpdate()
    {
        //关闭loadingToast
        ViewBase.TipsDictionary["TipsName"] = "LoadingFrame";
        // The loading frame is shown before the request and closed by every reply.
        TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary, null, null, null, null);
        NetworkManagerInstance.GetCheckUpdate(AppConst.Version, P =>
        {
                        HTTPResponse response = (HTTPResponse)P.Body;//获取到的回调内容
        Util.Log(response.DataAsText);

        JsonData json = JsonMapper.ToObject(response.DataAsText);
        String code = json["code"].ToString();
        String msg = json["msg"].ToString();
        var data = json["data"];
        // Every branch resets the shared ViewBase.TipsDictionary to "LoadingFrame" with empty
        // content before showing it again.
        switch (code)
        {
            case "100200":
                {
                    Util.Log("获取成功" + response.DataAsText);
                    //关闭loadingToast
                    ViewBase.TipsDictionary["TipsName"] = "LoadingFrame";
                    ViewBase.TipsDictionary["ContentText"] = string.Empty;

                    TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary, null, null, null, null);
                    //当前版本是最新的

                    Util.ShowMessage("提示", "当前版本已是最新。", MessageBoxButtons.OK, () =>
                    {
                        return;

                    });
                    break;

                }
            case "000000":
                {
                    //更新

                    JsonData update = JsonMapper.ToObject(JsonMapper.ToJson(data));
                    // The download address comes from the "versiondownuri" field of the reply's
                    // data.
                    string updateUrl = update["versiondownuri"].ToString();//下载地址
                    //关闭loadingToast
                    ViewBase.TipsDictionary["TipsName"] = "LoadingFrame";
                    ViewBase.TipsDictionary["ContentText"] = string.Empty;

                    TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary, null, null, null, null);
                    Util.ShowMessage("提示", "发现新版本是否更新。", MessageBoxButtons.YesNo, () =>
                    {

                        // On Wi-Fi the URL opens directly; otherwise a second Yes/No prompt must
                        // be confirmed first.
                        if (Util.IsWifi)
                        {
                            Application.OpenURL(updateUrl);

                        }
                        else
                        {

                            Util.ShowMessage("提示", "监测到您在非wifi环境下使用，是否继续？", MessageBoxButtons.YesNo, () =>
                            {
                                Application.OpenURL(updateUrl);

                            }, () =>
                            {
                                return;
                            });
                        }

                    },() =>
                    {

                        return;
                    });

                    break;
                }
            // Unknown codes close the loading frame without showing any message.
            default:
                ViewBase.TipsDictionary["TipsName"] = "LoadingFrame";
                ViewBase.TipsDictionary["ContentText"] = string.Empty;
                TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary, null, null, null, null);
                break;



        }
        });
    

    }

    /// <summary>
    /// 退出当前账号
    /// </summary>
    public void UserLogout()
    {
        // The empty-string default means that with no stored user id the method does nothing and
        // sends no request.
        String userId = PlayerPrefs.GetString(PlayerPrefsEnum.UserID.ToString(), string.Empty);
        if (userId != string.Empty)
        {
            Dic["TipsName"] = "OptionTips";
            NetworkManagerInstance.SendUserLogoutRequest(userId, message =>
            {
                HTTPResponse response = (HTTPResponse)message.Body;
                Util.Log(response.DataAsText);
                JsonData json = JsonMapper.ToObject(response.DataAsText);
                String code = json["code"].ToString();
                String msg = json["msg"].ToString();
                // The data field is read only as text and is not used further.
                String data = json["data"].ToString();
                switch (code)
                {
                    case "000000":
                        // On success the shared LoginView instance falls back to its default icon
                        // and name.
                        LoginView.Instance.UserIcon.sprite = LoginView.Instance.DefaultIcon;
                        LoginView.Instance.UserName.text = LoginView.Instance.DefaultName;
                        Util.Log(msg);
                        Dic["ContentText"] = msg;
                        Dic["BtnName1"] = "确定";
                        // After the tip's button, the mine page is pushed.
                        TipsPlanelView.Instance.ShowTips(Dic, () => { ContextManager.Instance.Push(MinePageContext.Instance); }, null, null, null);
                        break;
                    default:
                        Dic["ContentText"] = msg;//错误提示
                        TipsPlanelView.Instance.ShowTips(Dic, null, null, null, null);
                        Util.Log(msg);
                        break;
                }

            }, null);
        }

    }

    /// <summary>
    /// On Yes, the "resource" folder under Util.DataPath is deleted with all its contents, and
    /// Directory.Delete throws if that folder does not exist.
    /// </summary>
    private void ClearCachePanel()
    {
        Util.ShowMessage("提示", "是否清除缓存", MessageBoxButtons.YesNo, () =>
        {

            System.IO.Directory.Delete(Util.DataPath + "resource", true);
        }, () =>
        {
            return;
        });

    }
}
