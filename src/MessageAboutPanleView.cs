/*
 * Fills the message-reminder panel when it slides in: a logged-in user's messages are fetched, and
 * each becomes a button holding its title and a red dot when unread. Pressing a message stores its
 * id in PlayerPrefs and pushes the single-message context, which reads that id back. The list is
 * destroyed when the panel slides out, so each entry rebuilds it; the "empty" and "noLoad" objects
 * show no-messages and not-logged-in states.
 */
using UnityEngine;
using Assets.SelfCreated.Scripts.Framework.Core;
using UnityEngine.UI;
using DG.Tweening;
using QuavaVan;
using Assets.SelfCreated.Scripts.Framework.Interfaces;
using Assets.SelfCreated.Scripts.Utility;

public class MessageAboutPanleView : View {

    public GameObject buttonPrafeb;
    public GameObject parentGroup;
    public GameObject empty;
    public GameObject noLoad;
    /// <summary>
    /// 返回首页
    /// </summary>
    public void ReturnMainPanle()
    {
        ContextManager.Instance.Pop();
    }
    public override void OnRightExitComplete()
    {
        // Removes every built row so the next entry does not add duplicates beside the old ones.
        Util.ClearChild(parentGroup.transform);

    }
    void Awake() {
        empty.SetActive(false);
    }

    /// <summary>
    /// The user id comes from PlayerPrefs; an empty value shows the not-logged-in placeholder and
    /// sends no request.
    /// </summary>
    public override void OnRightEnterComplete()
    {
        var userid = PlayerPrefs.GetString(PlayerPrefsEnum.User.ToString(), string.Empty);
        if (!string.IsNullOrEmpty(userid))
        {
            noLoad.SetActive(false);
            GetMessageRemind(userid);
        }
        else {
            noLoad.SetActive(true);        
        }
    

    }


    /// <summary>
    /// Makes one row from the prefab under parentTf. Local position and scale are reset because
    /// SetParent keeps the world transform, which would otherwise carry the parent's scale into the
    /// row.
    /// </summary>
    public GameObject UIListPosition(GameObject buttonPraba, GameObject parentTf)
    {
        var buttonTmp = Object.Instantiate<GameObject>(buttonPraba);
        buttonTmp.transform.SetParent(parentTf.transform);
        var rt = buttonTmp.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(1f, 1f);
        rt.localPosition = Vector3.zero;
        rt.localScale = Vector3.one;
        return buttonTmp;
    }
    /// <summary>
    /// 获取消息提醒处理
    /// </summary>
    /// <param name="userid"></param>
    void GetMessageRemind(string userid)
    {
        NetworkManagerInstance.SendGetMessageRemind(userid, (message) =>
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
                    // The data is round-tripped through LitJson text to get an array whose Count
                    // can be read.
                    var dataJson = LitJson.JsonMapper.ToObject(LitJson.JsonMapper.ToJson(jsData));
                    // An empty data array shows the placeholder; a later non-empty load hides it.
                    if (dataJson.Count > 0)
                    {
                        empty.SetActive(false);
                        AnalyseMessageData(jsData);
                    }
                    else 
                    { 
                    empty.SetActive(true);
                    }
                   
                    break;
                default:
                    Util.LogError(resMessage.DataAsText);
                    break;
            }
        });
    }
    /// <summary>
    /// 解析response数据
    /// </summary>
    /// <param name="jsData"></param>
    void AnalyseMessageData(object jsData)
    {
        var json = LitJson.JsonMapper.ToJson(jsData);
        var dataJson = LitJson.JsonMapper.ToObject(json);
        for (var i = 0; i < dataJson.Count; i++)
        {
            var itemJson = LitJson.JsonMapper.ToObject(LitJson.JsonMapper.ToJson(dataJson[i]));
            var messagetitle = itemJson["messagetitle"].ToString();
            var isread = itemJson["isread"].ToString();
            var messageID = itemJson["messageid"].ToString();
            var newMessage = UIListPosition(buttonPrafeb, parentGroup);
            newMessage.transform.FindChild("Text").GetComponent<Text>().text = messagetitle;
            // Only "0" and "1" are handled; any other value leaves the dot as the prefab has it.
            switch (isread)
            {
                case "0":
                    newMessage.transform.FindChild("red").gameObject.SetActive(true);
                    break;
                case "1":
                    newMessage.transform.FindChild("red").gameObject.SetActive(false);
                    break;

            }



            // The closure captures this row's messageID, so each button stores its own id before
            // pushing the single-message context.
            newMessage.GetComponent<Button>().onClick.AddListener(() =>
            {
                PlayerPrefs.SetString(PlayerPrefsEnum.messageID.ToString(), messageID);
                ContextManager.Instance.Push(MessageOneViewContent.Instance);
                // Hides the row's second child at once, without waiting for any server reply.
                newMessage.transform.GetChild(1).gameObject.SetActive(false);

            });


        }

    }

 



   
}
