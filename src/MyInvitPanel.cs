/*
 * Fetches the list of received content for the user id saved in PlayerPrefs and shows each entry
 * as a button with its name and a downloaded picture. OnRightEnterComplete starts the request only
 * when a user id is stored; otherwise it shows MeiDengluPanel instead. Each list fetch adds new
 * buttons under ButtonParent, and OnRightExitComplete deletes them all, so entering the panel
 * again rebuilds the list instead of adding to it. Clicking any button calls
 * MyShowPanelView.InvitGoSence.
 */
using System.Collections.Generic;
using Assets.SelfCreated.Scripts.Framework.Core;
using Assets.SelfCreated.Scripts.Framework.Interfaces;
using Assets.SelfCreated.Scripts.Utility;
using BestHTTP;
using LitJson;
using QuavaVan;
using UnityEngine;
using UnityEngine.UI;

public class MyInvitPanel : View
{
    public GameObject ButtonPrefab;
    public Transform ButtonParent;
    public GameObject MeiDengluPanel;
    public GameObject MeiShuJuPanel;
    string userId = string.Empty;
    static Dictionary<string, int> events = new Dictionary<string, int>();
    static Dictionary<string, int> eventsStep = new Dictionary<string, int>();
    static UnityEngine.Events.UnityAction action;

    void Start()
    {
        
    }

    public void ReturnPanelView()
    {
        ContextManager.Instance.Pop();
    }

    public override void OnRightEnterComplete()
    {
        // An empty string here means no user is stored, and then no request is sent.
        userId = PlayerPrefs.GetString(PlayerPrefsEnum.User.ToString());
        if (!string.IsNullOrEmpty(userId))
        {
            GetMyInvitList();
            MeiDengluPanel.SetActive(false);
        }
        else
        {
            MeiDengluPanel.SetActive(true);
        }
    }

    public override void OnRightExitComplete()
    {
        // Removes the buttons built by GetMyInvitList so the next enter starts from an empty list.
        Util.ClearChild(ButtonParent.transform);
    }

    private void GetMyInvitList()
    {
        // The reply is parsed only when its "code" field is "000000"; any other code leaves the
        // panels as they are.
        NetworkManagerInstance.GetReceuveContentList(userId, (obj) =>
        {
            HTTPResponse response = (HTTPResponse)obj.Body;
            JsonData jsonData = JsonMapper.ToObject(response.DataAsText);
            string descritpe = jsonData["code"].ToString();
            string code = jsonData["code"].ToString();
            object data = jsonData["data"];
            switch (descritpe)
            {
                case "000000":
                    // Round-trips "data" through JSON text so it can be indexed as an array; an
                    // empty array shows MeiShuJuPanel instead of buttons.
                    JsonData jsonDataArry = JsonMapper.ToObject(JsonMapper.ToJson(data));
                    if (jsonDataArry.Count > 0)
                    {
                        MeiShuJuPanel.SetActive(false);
                        for (int i = 0; i < jsonDataArry.Count; i++)
                        {
                            JsonData jsonInfo = JsonMapper.ToObject(JsonMapper.ToJson(jsonDataArry[i]));
                            string url = jsonInfo["contentimg"].ToString();
                            string contentName = jsonInfo["contentname"].ToString();
                            // The prefab must have the Image as child 0 and the Text as child 1,
                            // because the name and the picture are written by child index.
                            GameObject button = Instantiate(ButtonPrefab);
                            button.AddComponent<Button>();
                            button.transform.GetComponent<Button>().onClick.AddListener(() =>
                            {
                                MyShowPanelView.InvitGoSence();
                            });
                            button.transform.SetParent(ButtonParent, false);
                            button.transform.GetChild(1).gameObject.GetComponent<Text>().text = contentName;
                            // Each loop pass declares its own button variable, so every image
                            // callback writes its picture into the button made in that pass, even
                            // if the downloads finish out of order.
                            NetworkManagerInstance.SendGetType(url, null, (imageMessage) =>
                            {
                                HTTPResponse imageResponse = (HTTPResponse)imageMessage.Body;
                                button.transform.GetChild(0).gameObject.GetComponent<Image>().sprite = UISprite.TextureToSprite(imageResponse.DataAsTexture2D);
                            }, null);
                            UIGridPanel.UpdateHeight(ButtonParent.gameObject);
                        }
                    }
                    else
                    {
                        MeiShuJuPanel.SetActive(true);
                    }
                    break;
                default:
                    break;
            }
        }, null);
    }

}
