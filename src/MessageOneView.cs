/*
 * Shows a single message: on slide-in it reads the id stored by the message list in PlayerPrefs,
 * fetches that message, and writes its title and body into two Text objects. On slide-out both
 * texts are emptied so the next message does not open with stale content.
 */
using UnityEngine;
using Assets.SelfCreated.Scripts.Framework.Core;
using UnityEngine.UI;
using QuavaVan;
using Assets.SelfCreated.Scripts.Framework.Interfaces;
using Assets.SelfCreated.Scripts.Utility;

public class MessageOneView : View
{
    public static MessageOneView instance;
    public GameObject titleObj;
    public GameObject messageObj;
    public string messageID;
    public void ReturnView()
    {
        ContextManager.Instance.Pop();
    }
    public override void OnRightEnterComplete()
    {
        // An enum's ToString gives its member name, so this literal key matches
        // PlayerPrefsEnum.messageID used by the message list.
        messageID = PlayerPrefs.GetString("messageID");
        Debug.Log(messageID);
        GetMeaageOne(messageID);
    }
    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 获取消息一的的内容
    /// </summary>
    /// <param name="messageID"></param>
    void GetMeaageOne(string messageID)
    {
        // The second callback takes failed requests and does nothing, so on failure the texts stay
        // empty.
        NetworkManagerInstance.SendGetMessageOne(messageID, (message) =>
        {
            var resMessage = (BestHTTP.HTTPResponse)message.Body;
            LitJson.JsonData data = LitJson.JsonMapper.ToObject(resMessage.DataAsText);
            string dataCode = data["code"].ToString();
            string dataMsg = data["msg"].ToString();
            var jsData = data["data"];
            switch (dataCode)
            {
                case "000000": //成功
                    Util.Log("获取成功" + resMessage.DataAsText);
                    AnalyseMessageData(jsData);
                    break;
                default:
                    Util.LogError(resMessage.DataAsText);
                    break;
            }
        }, (message) =>
        {
        });
    }


    /// <summary>
    /// 消息解析
    /// </summary>
    /// <param name="resData"></param>
    void AnalyseMessageData(object resData)
    {
        var json = LitJson.JsonMapper.ToJson(resData);
        var data = LitJson.JsonMapper.ToObject(json);
        // Here data is a single object, not an array; its messagetitle and message fields fill the
        // two texts.
        var dataJson = LitJson.JsonMapper.ToObject(LitJson.JsonMapper.ToJson(data));

        var messagetitle = dataJson["messagetitle"].ToString();
        var message = dataJson["message"].ToString();
        titleObj.GetComponent<Text>().text = messagetitle;
        messageObj.GetComponent<Text>().text = message;
    }
    public override void OnRightExitComplete()
    {
        titleObj.GetComponent<Text>().text = string.Empty;
        messageObj.GetComponent<Text>().text = string.Empty;
    }

}
