/*
 * Feedback form. SendSuggest checks for content, sends the user id, phone and content to the
 * server, and shows the server's msg in the shared tips panel. ReturnSetView pops the context
 * stack.
 */
using Assets.SelfCreated.Scripts.Framework.Core;
using Assets.SelfCreated.Scripts.Utility;
using BestHTTP;
using LitJson;
using QuavaVan;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 意见反馈界面
/// </summary>
public class FeedBackPanel : View
{
    public InputField ContentInput;
    public InputField PhoneInput;

    /// <summary>
    /// 返回设置界面
    /// </summary>
    public void ReturnSetView()
    {
        ContextManager.Instance.Pop();
    }

    /// <summary>
    /// 提交反馈
    /// </summary>
    public void SendSuggest()
    {
        ViewBase.TipsDictionary["TipsName"] = "OptionTips";
        // Empty content stops here with a prompt. An empty phone field is still sent.
        if (ContentInput.text == string.Empty)
        {
            ViewBase.TipsDictionary["ContentText"] = "请输入反馈内容";
            TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary, null, null, null, null);
            return;
        }
        // Without a saved user key, an empty user id is sent.
        string userid = PlayerPrefs.GetString(PlayerPrefsEnum.User.ToString(), string.Empty);
        NetworkManagerInstance.SendSetUserSuggest(userid, PhoneInput.text, ContentInput.text, P =>
        {
            HTTPResponse response = (HTTPResponse)P.Body;
            Util.Log(response.DataAsText);
            JsonData json = JsonMapper.ToObject(response.DataAsText);
            ViewBase.TipsDictionary["TipsName"] = "OptionTips";
            // The msg field is shown as it comes back, whatever the outcome.
            ViewBase.TipsDictionary["ContentText"] = json["msg"].ToString();
            TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary, null, null, null, null);
        }, null);
    }
}
