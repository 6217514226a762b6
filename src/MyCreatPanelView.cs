/*
 * Lists the content the stored user has created, each with its review status, and lets a tap show
 * a status message or open the sharing scene. On right entry it re-reads the user id from
 * PlayerPrefs. Without a user it shows the not-logged-in panel; otherwise it calls GetMyCreatList,
 * whose response builds one button per entry from ButtonPrefab under ButtonParent and loads each
 * cover image. Update runs every frame and keeps the login panel in step with userId, while
 * ReturnMine clears the buttons before popping the context.
 */
using System;
using Assets.SelfCreated.Scripts.Framework.Core;
using Assets.SelfCreated.Scripts.Utility;
using BestHTTP;
using LitJson;
using QuavaVan;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MyCreatPanelView : View
{
    public GameObject ButtonPrefab;
    public Transform ButtonParent;

    /// <summary>
    /// Badge for the two pending statuses; the next two sprites are the badges for success and for
    /// any other status.
    /// </summary>
    public Sprite DaiShenHeSprite;
    public Sprite ShenHeTongGuoSprite;
    public Sprite ShenHeShiBaiSprite;
    /// <summary>
    /// Shown when no user id is stored; MeiShuJuPanel is shown when the list comes back empty.
    /// </summary>
    public GameObject MeiDengluPanel;
    
    public GameObject MeiShuJuPanel;

    /// <summary>
    /// Starts empty, so Update shows the login panel until a user id is read.
    /// </summary>
    private string userId = string.Empty;

    private void Start()
    {
        userId = PlayerPrefs.GetString(PlayerPrefsEnum.User.ToString());
    }
    /// <summary>
    /// 进入时判断
    /// </summary>
    public override void OnRightEnterComplete()
    {
        // Re-read on every entry so that a login made after Start is picked up.
        userId = PlayerPrefs.GetString(PlayerPrefsEnum.User.ToString());
      
        if (string.IsNullOrEmpty(userId))
        {
            MeiDengluPanel.SetActive(true);
        }
        else
        {
            GetMyCreatList();
        }
    }

    //返回按钮
    public void ReturnMine()
    {
        // Destroy is deferred to the end of the frame, so childCount does not fall during this
        // loop. Example: with cellSize.y 100, spacing.y 10 and 5 children, the height is
        // (5-2)*110-10 = 320.
        for (int i = 0; i < ButtonParent.childCount; i++)
        {
            Destroy(ButtonParent.transform.GetChild(i).gameObject);
            ButtonParent.parent.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(0, (ButtonParent.transform.childCount - 2) * (ButtonParent.gameObject.GetComponent<GridLayoutGroup>().cellSize.y + ButtonParent.gameObject.GetComponent<GridLayoutGroup>().spacing.y) - ButtonParent.gameObject.GetComponent<GridLayoutGroup>().spacing.y);
            // A top-left pivot keeps the content anchored at its top edge when the height changes.
            ButtonParent.parent.gameObject.GetComponent<RectTransform>().pivot = new Vector2(0, 1);
        }

        ContextManager.Instance.Pop();
    }

    public void GetMyCreatList()
    {
        NetworkManagerInstance.GetMyCreatList(userId, obj =>
        {
            HTTPResponse response = (HTTPResponse)obj.Body;
            JsonData jsonData = JsonMapper.ToObject(response.DataAsText);
            var code = jsonData["code"].ToString();
            var msg = jsonData["code"].ToString();
            var data = jsonData["data"];
            // Only code "000000" builds the list; any other code leaves the panel as it is.
            switch (code)
            {
                case "000000":
                    JsonData jd = LitJson.JsonMapper.ToObject(LitJson.JsonMapper.ToJson(data));
                    if (jd.Count > 0)
                    {
                        MeiShuJuPanel.SetActive(false);
                        for (int i = 0; i < jd.Count; i++)
                        {
                            JsonData temp = LitJson.JsonMapper.ToObject(LitJson.JsonMapper.ToJson(jd[i]));
                            var contentimg = temp["contentimg"].ToString();
                            if (!contentimg.Contains("http://"))
                            {
                                contentimg = ServerAPI.Url + (contentimg);
                            }
                            var contentname = temp["contentname"].ToString();
                            var status = temp["contentstatus"].ToString();
                            var sharecode = temp["sharecode"].ToString();
                            GameObject go = Instantiate(ButtonPrefab);
                            // Passing false keeps the prefab's local layout instead of its world
                            // position.
                            go.transform.SetParent(ButtonParent, false);
                            // Child layout expected: 0 is the cover with the status badge as its
                            // child, 1 the name, 2 the status text and 3 the share code.
                            go.transform.GetChild(1).gameObject.GetComponent<Text>().text = contentname;
                            go.transform.GetChild(2).gameObject.GetComponent<Text>().text = "审核状态： " + status;
                            // Both pending statuses get the same message and badge. "审核成功" opens
                            // the sharing scene and shows the share code, and any other status
                            // gets the failed badge and message.
                            switch (status)
                            {
                                case "待审核":
                                    go.GetComponent<Button>().onClick.AddListener(() =>
                                    {
                                        Util.ShowMessage("提示", "该内容正在审核中，请稍后查看", MessageBoxButtons.OK, new Action[]
                                        {
                                            () =>
                                            {

                                            }
                                        });
                                    });
                                    go.transform.GetChild(0).GetChild(0).gameObject.GetComponent<Image>().sprite = DaiShenHeSprite;
                                    break;
                                case "审核中":
                                    go.GetComponent<Button>().onClick.AddListener(() =>
                                    {
                                        Util.ShowMessage("提示", "该内容正在审核中，请稍后查看", MessageBoxButtons.OK, new Action[]
                                        {
                                            () =>
                                            {

                                            }
                                        });
                                    });
                                    go.transform.GetChild(0).GetChild(0).gameObject.GetComponent<Image>().sprite = DaiShenHeSprite;
                                    break;
                                case "审核成功":
                                    go.GetComponent<Button>().onClick.AddListener(() =>
                                    {
                                        MyShowPanelView.InvitGoSence();
                                    });
                                    go.transform.GetChild(0).GetChild(0).gameObject.GetComponent<Image>().sprite = ShenHeTongGuoSprite;
                                    go.transform.GetChild(3).gameObject.GetComponent<Text>().text = "邀请码： " + sharecode;
                                    break;
                                default :
                                    go.GetComponent<Button>().onClick.AddListener(() =>
                                    {
                                        Util.ShowMessage("提示", "该内容未通过审核，请修改后重新提交审核", MessageBoxButtons.OK, new Action[]
                                        {
                                            () =>
                                            {

                                            }
                                        });
                                    });
                                    go.transform.GetChild(0).GetChild(0).gameObject.GetComponent<Image>().sprite = ShenHeShiBaiSprite;
                                    break;
                            }
                            // The cover loads asynchronously with no failure callback, so a failed
                            // download leaves the prefab image in place.
                            NetworkManagerInstance.SendGetType(contentimg, null, tex =>
                            {
                                HTTPResponse res= (HTTPResponse)tex.Body;
                                go.transform.GetChild(0).gameObject.GetComponent<Image>().sprite =
                                    UISprite.TextureToSprite(res.DataAsTexture2D);
                            },null);
                            // The height is recalculated after each button so the list can scroll
                            // as it grows.
                            UIGridPanel.UpdateHeight(ButtonParent.gameObject);//动态改变body的高度使其可以滑动   
                            ButtonParent.parent.gameObject.GetComponent<RectTransform>().pivot = new Vector2(0, 1);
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
    /// <summary>
    /// Runs every frame, so the login panel follows userId.
    /// </summary>
    private void Update()
    {
        if (string.IsNullOrEmpty(userId))
        {
            MeiShuJuPanel.SetActive(false);
            MeiDengluPanel.SetActive(true);
        }
        else
        {
            MeiDengluPanel.SetActive(false);
        }
    }
}
