/*
 * Shows the user's viewing history as a scrolling list of buttons, lets the user pick entries with
 * toggles and delete them, and opens the matching detail panel when an entry is clicked. Entering
 * the panel reads the stored user id, wires the edit-mode buttons and requests the list. The
 * response builds one button per entry and keeps it in buttonArray, which the toggle, select,
 * delete and reset methods all walk. Each item prefab is read by child index: 0 is the name text,
 * 1 the image, 2 the selection toggle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using Assets.SelfCreated.Scripts.Framework.Core;
using DG.Tweening;
using Assets.SelfCreated.Scripts.Framework;
using QuavaVan;
using Assets.SelfCreated.Scripts.Utility;
using BestHTTP;

public class ViewingHistoryPanleView : View
{
    private GameObject buttonHistory;

    private GameObject ButtonGroup;

    private GameObject CollentionScrollRect;

    private GameObject TopButtonDelete;

    private GameObject ButtonCanel;

    private GameObject ButtonOff;

    private GameObject BottomDelete;

    private DOTweenAnimation doTween;

    private DOTweenAnimation bottomDot;

    /// <summary>
    /// This is false once edit mode is entered through the top delete button. The cancel handler
    /// uses it to decide whether the bottom buttons stay visible, then sets it back to true.
    /// </summary>
    private bool isClick = true;
    /// <summary>
    /// 缓存逐渐加载出来的条目
    /// </summary>
    private List<GameObject> buttonArray = new List<GameObject>();

    private string buttonName;

    private GameObject emptyPanel;

    private GameObject loadPanel;

    /// <summary>
    /// Shown on entering edit mode and hidden by the cancel button. No code here assigns it, so it
    /// must be set before the top delete button is used.
    /// </summary>
    public GameObject blockObj;

    private List<GameObject> toggleArray = new List<GameObject>();

    /// <summary>
    /// Entries chosen in ClearData are gathered here first, so buttonArray is not changed while it
    /// is being walked.
    /// </summary>
    private List<GameObject> goTemp = new List<GameObject>();

    void Awake()
    {
        // Prefab for one history entry, loaded from a Resources path. UIListPosition clones it.
        buttonHistory = Resources.Load("View/MyCollectionPanle/Button") as GameObject;
        doTween = FindGameObject.FindChild(transform, "CollentionScrollRect").GetComponent<DOTweenAnimation>();
        bottomDot = FindGameObject.FindChild(transform, "Botton").GetComponent<DOTweenAnimation>();
        TopButtonDelete = FindGameObject.FindChild(transform, "ButtonDelet").gameObject;
        ButtonCanel = FindGameObject.FindChild(transform, "ButtonCanel").gameObject;
        ButtonOff = FindGameObject.FindChild(transform, "ButtonOff").gameObject;
        BottomDelete = FindGameObject.FindChild(transform, "ButtonDelete").gameObject;
        // The selection controls start hidden, and only the top delete button shows until edit
        // mode starts.
        BottomDelete.SetActive(false);
        ButtonOff.SetActive(false);
        ButtonCanel.SetActive(false);
    }

    /// <summary>
    /// 生成预制件到scrollRect 容器中
    /// </summary>
    /// <param name="buttonPraba"></param>
    /// <param name="prentGo"></param>
    public GameObject UIListPosition(GameObject buttonPraba, GameObject parent, string name)
    {
        GameObject go = UnityEngine.Object.Instantiate(buttonPraba);
        // The object name holds the history id, and ClearData sends it as the id of the delete
        // request.
        go.name = name;
        // SetParent keeps the world position by default, so position and scale are reset
        // afterwards to the parent's origin at unit scale.
        go.transform.SetParent(parent.transform);
        RectTransform rt = go.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(1, 1);
        rt.localPosition = Vector3.zero;
        rt.localScale = Vector3.one;
        return go;
    }
    /// <summary>
    /// 暂时用于返回主页的时候取消选中toggle
    /// </summary>
    public void IsActiveSelect()
    {
        // The bottom delete button and ButtonOff are hidden only outside edit mode, when the
        // cancel button is inactive. Callers must hide the cancel button first for this to take
        // effect.
        if (!ButtonCanel.activeSelf)
        {
            BottomDelete.SetActive(false);
            ButtonOff.SetActive(false);
        }
    }
    string userID;
    void Update()
    {
        // Checked every frame once a user id is known. While the history request is pending,
        // buttonArray is empty, so the empty panel shows until the response hides it. It shows
        // again after ClearData hides the last entry.
        if(!String.IsNullOrEmpty(userID))
        {
            if (IsDeletAll(buttonArray))
            {
                emptyPanel.SetActive(true);
            }
        }
        
    }
    /// <summary>
    /// 判断列表是否删除完了
    /// </summary>
    /// <param name="list"></param>
    /// <returns></returns>
    public bool IsDeletAll(List<GameObject> list)
    {
        // Null and inactive entries count as deleted, so [null, inactive] gives true, and an empty
        // list also gives true.
        if (list.Count > 0)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] != null && list[i].activeSelf == true)
                {
                    return false;
                }
            }
            return true;
        }
        return true;
    }
    public void ReturnPanle()
    {
        doTween.DOPlayBackwards();
        bottomDot.DOPlayBackwards();
        for (int i = 0; i < buttonArray.Count; i++)
        {
            if (buttonArray[i] != null)
            {
                // Unchecking a checked toggle fires its change handler, which recounts the
                // selection.
                buttonArray[i].transform.GetChild(2).GetComponent<Toggle>().isOn = false;
            }
        }
        ControllToggle(false);
        TopButtonDelete.SetActive(true);
        // The cancel button is hidden before IsActiveSelect runs, because that method hides the
        // bottom buttons only when it sees cancel inactive.
        ButtonCanel.SetActive(false);
        IsActiveSelect();
    }
    void Start()
    {
        // These are found by absolute scene path, so the panel must sit at
        // Canvas/ViewingHistoryPanleView in the hierarchy.
        CollentionScrollRect = GameObject.Find("Canvas/ViewingHistoryPanleView/HistoryPanel/CollentionScrollRect/Content").gameObject;
        ButtonGroup = GameObject.Find("Canvas/ViewingHistoryPanleView/HistoryPanel/CollentionScrollRect/Content/ButtonGroup").gameObject;
        emptyPanel = transform.FindChild("HistoryPanel/Empty").gameObject;
        loadPanel = transform.FindChild("HistoryPanel/NoLoad").gameObject;
        emptyPanel.gameObject.SetActive(false);
    }
    /// <summary>
    /// 进动画执行完
    /// 
    /// </summary>
    public override void OnRightEnterComplete()
    {
        // The stored user id decides what follows: when it is empty, no list is requested and
        // loadPanel is shown instead.
        userID = PlayerPrefs.GetString(PlayerPrefsEnum.User.ToString());
        Debug.Log(userID);
        // TipsDictionary comes from the base class. The tips panel gets the loading entry while
        // the list is fetched.
        TipsDictionary["TipsName"] = "loadPanel";
        TipsDictionary["ContentText"] = "加载完成";
        TipsPlanelView.Instance.ShowTips(TipsDictionary, null, null, null, null);
        // Old items are dropped before the new request, so a return visit does not list entries
        // twice.
        buttonArray.Clear();
        Util.ClearChild(ButtonGroup.transform);
        if (!String.IsNullOrEmpty(userID))
        {
            // The listeners of the last entry are removed first, so each visit keeps one copy of
            // these handlers.
            TopButtonDelete.transform.GetComponent<Button>().onClick.RemoveAllListeners();
            TopButtonDelete.transform.GetComponent<Button>().onClick.AddListener(() =>
            {
                // Enters edit mode: toggles appear, the block object shows, both tweens play
                // forward and the delete button swaps with cancel.
                ControllToggle(true);
                blockObj.SetActive(true);
                doTween.DOPlayForward();
                TopButtonDelete.SetActive(false);
                ButtonCanel.SetActive(true);
                bottomDot.DOPlayForward();
                isClick = false;

            });
            ButtonCanel.transform.GetComponent<Button>().onClick.RemoveAllListeners();
            ButtonCanel.transform.GetComponent<Button>().onClick.AddListener(() =>
            {
                doTween.DOPlayBackwards();
                bottomDot.DOPlayBackwards();
                TopButtonDelete.SetActive(true);
                blockObj.SetActive(false);
                // After the top delete button, isClick is false, so this hides both bottom
                // buttons. The trailing assignment restores true for the next round.
                BottomDelete.SetActive(isClick);
                ButtonOff.SetActive(isClick);
                ButtonCanel.SetActive(false);
                SetActiveToggle();
                ControllToggle(false);
                isClick = true;
            });

            ButtonOff.transform.GetComponent<Button>().onClick.RemoveAllListeners();
            ButtonOff.transform.GetComponent<Button>().onClick.AddListener(() =>
            {
                // Clears every selection and hides the bottom buttons, but leaves edit mode itself
                // on.
                SetActiveToggle();
                BottomDelete.SetActive(false);
                ButtonOff.SetActive(false);
            });
            GetHistoryList();
            loadPanel.gameObject.SetActive(false);
        }
        else
        {
            loadPanel.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// 出动画执行完
    /// </summary>
    public override void OnRightExitComplete()
    {
        buttonArray.Clear();
        Util.ClearChild(ButtonGroup.transform);
        // The content is moved back to its start position, so the next visit begins unscrolled.
        CollentionScrollRect.GetComponent<RectTransform>().localPosition = Vector3.zero;
    }

    public override void OnLeftExitComplete()
    {
        Util.ClearChild(ButtonGroup.transform);
        buttonArray.Clear();
        goTemp.Clear();
        // Reloads with the user id read on the last right-enter, since the id is not read again
        // here.
        if (!String.IsNullOrEmpty(userID))
        {
            loadPanel.gameObject.SetActive(false);
            GetHistoryList();
        }
        else
        {
            loadPanel.gameObject.SetActive(true);
        }

    }
    public void ReturnMainPanle()
    {
        // The context is popped first, then the panel's edit state and items are reset.
        ContextManager.Instance.Pop();
        ReturnPanle();
        Util.ClearChild(ButtonGroup.transform);
    }

    /// <summary>
    /// 获取历史记录列表
    /// </summary>
    public void GetHistoryList()
    {
        // The callback runs when the response arrives. Only code 000000 builds the list; any other
        // code is logged.
        NetworkManagerInstance.SendHistoryRequest(userID, P =>
        {
            HTTPResponse response = (HTTPResponse)P.Body;
            JsonData jd = JsonMapper.ToObject(response.DataAsText);
            string code = jd["code"].ToString();
            string msg = jd["msg"].ToString();
            object datas = jd["data"];
            switch (code)
            {
                case "000000":
                    Util.Log("获取成功" + response.DataAsText);
                    // The data node is serialized and parsed again to count its entries, and
                    // AnalyseCollectData does the same with the original node.
                    JsonData jarry = JsonMapper.ToObject(JsonMapper.ToJson(datas));
                    if (jarry.Count > 0)
                    {
                        emptyPanel.SetActive(false);
                        AnalyseCollectData(datas);
                        //显示数据
                    }
                    else
                    {
                        ///显示没有数据的界面
                        emptyPanel.SetActive(true);
                        // With no entries, the top delete button loses its handler, so edit mode
                        // cannot start until the next enter wires it again.
                        TopButtonDelete.GetComponent<Button>().onClick.RemoveAllListeners();
                    }
                    break;
                default:
                    Util.LogError(response.DataAsText);
                    break;

            }
        }, null);
    }

    /// <summary>
    /// 解析数据
    /// </summary>
    /// <param name="resData"></param>
    void AnalyseCollectData(object resData)
    {
        JsonData jarry = JsonMapper.ToObject(JsonMapper.ToJson(resData));
        for (int i = 0; i < jarry.Count; i++)
        {
            // historyId and type are declared inside the loop, so each click handler below keeps
            // its own entry's values.
            JsonData itemJson = JsonMapper.ToObject(JsonMapper.ToJson(jarry[i]));
            string name = itemJson["historyname"].ToString();
            string historyId = itemJson["historyid"].ToString();
            string type = itemJson["historytype"].ToString();
            string historyImg = itemJson["historyimg"].ToString();
            // Relative paths get the server address prepended after trimming, e.g. " /img/a.jpg"
            // becomes ServerAPI.Url + "/img/a.jpg".
            if (!historyImg.Contains("http://"))
            {
                historyImg = ServerAPI.Url + historyImg.Trim();
            }
             GameObject go = UIListPosition(buttonHistory, ButtonGroup, historyId);
             buttonArray.Add(go);
             ///选择点击快进的条目
             go.GetComponent<Button>().onClick.AddListener(() =>
             {
                 // A click leaves edit mode and clears all selections before opening the detail
                 // panel for the entry's type.
                 TipsDictionary["TipsName"] = "loadPanel";
                 TipsPlanelView.Instance.ShowTips(TipsDictionary, null, null, null, null);
                 doTween.DOPlayBackwards();
                 bottomDot.DOPlayBackwards();
                 TopButtonDelete.SetActive(true);
                 ButtonCanel.SetActive(false);
                 IsActiveSelect();
                 SetActiveToggle();
                 // Each case pushes a detail context and then hands over the id. It calls InitData
                 // directly when the view instance exists, and otherwise sets a static field on
                 // the view class. A type matching no case opens nothing.
                 switch (type)
                 {
                     case ModuleType.MovieModule:
                         // Removed first, so repeated opens keep a single handler.
                         MovieItemInfoPanleView.ReturnpanelMoiveEvent -= RetureHistoryView;
                         MovieItemInfoPanleView.ReturnpanelMoiveEvent += RetureHistoryView;
                         ContextManager.Instance.Push(MovieItemInfoPanleContext.Instance);
                         if (MovieItemInfoPanleView._instance != null)
                         {
                             MovieItemInfoPanleView._instance.InitData(historyId);
                         }
                         else
                         {
                             MovieItemInfoPanleView.movieId = historyId;
                         }
                         break;
                     case ModuleType.BookModule:
                         ContextManager.Instance.Push(BookItemInfoPanleContext.Instance);
                         // Here the context is pushed before the handler is swapped, the reverse
                         // of the movie case.
                         BookItemInfoPanleView.ReturnMinepanelEvent -= BookInfoReturn;
                         BookItemInfoPanleView.ReturnMinepanelEvent += BookInfoReturn;
                         if (BookItemInfoPanleView.instance != null)
                         {
                             BookItemInfoPanleView.instance.InitData(historyId);
                         }
                         else
                         {
                             // The lambda captures the shared loop variable i, so this logs the
                             // loop's final value, the entry count.
                             Debug.Log(buttonArray.Count + "//////////////////" + i);
                             // Convert.ToInt32 throws FormatException when the id is not a whole
                             // number.
                             BookItemInfoPanleView.bookId = Convert.ToInt32(historyId);
                         }
                         break;
                     case ModuleType.EnterPriseRevealsModule:
                         ContextManager.Instance.Push(EnterPriseRevealsItemInfoPanleContext.Instance);
                         ViewBase.ReturnpanelEvent -= ReturnEnterPriseRevealsItemInfoPanleView;
                         ViewBase.ReturnpanelEvent += ReturnEnterPriseRevealsItemInfoPanleView;
                         if (EnterPriseRevealsItemInfoPanleView._instance != null)
                         {
                             EnterPriseRevealsItemInfoPanleView._instance.InitData(historyId);
                         }
                         else
                         {
                             EnterPriseRevealsItemInfoPanleView.Id = historyId;
                         }
                         break;
                     // Unlike the other cases, no return event is subscribed here.
                     case ModuleType.ActivityModule:
                         ContextManager.Instance.Push(ActivityItemInfoPanleContext.Instance);
                         if (ActivityItemInfoPanleView._instance != null)
                         {
                             ActivityItemInfoPanleView._instance.InitData(historyId);
                         }
                         else
                         {
                             ActivityItemInfoPanleView.movieId = historyId;
                         }
                         break;
                 }
             });
             toggleArray.Add(go.transform.GetChild(2).gameObject);
             Text text = go.transform.GetChild(0).GetComponent<Text>();
             text.text = name;
             Image img = go.transform.GetChild(1).gameObject.GetComponent<Image>();
             // Allows up to three download attempts for the thumbnail.
             SetImage(img, historyImg, 3);

             /// 当选中条目的时候看是屌吧删除按钮打开
             go.transform.GetChild(2).gameObject.GetComponent<Toggle>().onValueChanged.AddListener(P =>
             {
                 // Checking shows the bottom delete button at once. Unchecking counts the checked
                 // toggles in buttonArray and keeps the button while any remain, e.g. unchecking
                 // one of three leaves n = 2 and it stays.
                 if (P)
                 {
                     BottomDelete.SetActive(true);
                 }
                 else
                 {
                     int n = 0;
                     for (int j = 0; j < buttonArray.Count; j++)
                     {
                         if (buttonArray[j].transform.GetChild(2).GetComponent<Toggle>().isOn)
                         {
                             n++;
                         }
                     }
                     if (n == 0)
                     {
                         BottomDelete.SetActive(false);
                     }
                     else
                     {
                         BottomDelete.SetActive(true);
                     }
                 }
             });
             // The content height is recomputed after each item from the grid's cell height and
             // spacing. For example, 10 children, cell 200 and spacing 20 give (10 - 3) * 220 - 20
             // = 1520.
             CollentionScrollRect.GetComponent<RectTransform>().sizeDelta = new Vector2(0, (ButtonGroup.transform.childCount - 3) * (ButtonGroup.GetComponent<GridLayoutGroup>().cellSize.y + ButtonGroup.GetComponent<GridLayoutGroup>().spacing.y) - ButtonGroup.GetComponent<GridLayoutGroup>().spacing.y);
             // A pivot at the top-left keeps the top edge fixed when the height changes.
             CollentionScrollRect.GetComponent<RectTransform>().pivot = new Vector2(0, 1);
        }
    }

    private void BookInfoReturn()
    {
        // Clearing the instance makes the next book open set bookId instead of calling InitData.
        BookItemInfoPanleView.instance = null;
        ContextManager.Instance.Pop();
    }

    private void RetureHistoryView()
    {
        ContextManager.Instance.Pop();
    }

    private void ReturnEnterPriseRevealsItemInfoPanleView()
    {
        ContextManager.Instance.Pop();
    }

    /// <summary>
    /// 获取图片
    /// </summary>
    /// <param name="image"></param>
    /// <param name="url"></param>
    private void SetImage(Image image, string url, int count)
    {
        // count is the number of attempts left, and at zero nothing is requested.
        if (count <= 0)
        {
            return;
        }
        // On a failed request, the error callback calls SetImage again with one fewer attempt, so
        // 3 gives at most three requests. The image keeps its old sprite if all attempts fail.
        NetworkManagerInstance.SendGetType(url, null, P =>
        {
            HTTPResponse response = (HTTPResponse)P.Body;
            Texture2D texture2D = response.DataAsTexture2D;
            Sprite sprite = UISprite.TextureToSprite(texture2D);
            image.sprite = sprite;
        }, obj => { SetImage(image, url, --count); });
    }

    /// <summary>
    /// 控制toggle
    /// </summary>
    /// <param name="isActive"></param>
    void ControllToggle(bool isActive)
    {
        if (buttonArray.Count != 0)
        {
            for (int i = 0; i < buttonArray.Count; i++)
            {
                if (buttonArray[i] != null)
                {
                    // Shows or hides the toggle object itself, not its checked state.
                    buttonArray[i].transform.GetChild(2).gameObject.SetActive(isActive);
                }
            }
        }
    }

    /// <summary>
    /// 选中所有的list 的toggle
    /// </summary>
    public void SelectAll()
    {
        for (int i = 0; i < buttonArray.Count; i++)
        {
            if (buttonArray[i] != null)
            {
                // Checking a toggle fires its handler, which shows the bottom delete button; the
                // calls below also show ButtonOff.
                buttonArray[i].transform.GetChild(2).GetComponent<Toggle>().isOn = true;
            }
        }
        BottomDelete.SetActive(true);
        ButtonOff.SetActive(true);
    }

    /// <summary>
    /// 取消toggle选中
    /// </summary>
    public void SetActiveToggle()
    {
        if (buttonArray.Count != 0)
        {
            for (int i = 0; i < buttonArray.Count; i++)
            {
                if (buttonArray[i] != null)
                {
                    // Only toggles that change fire their handlers, and the last one unchecked
                    // finds none checked and hides the bottom delete button.
                    buttonArray[i].transform.GetChild(2).gameObject.GetComponent<Toggle>().isOn = false;
                }
            }
        }
    }

    /// <summary>
    /// 删除数据
    /// </summary>
    public void ClearData()
    {
        for (int i = 0; i < buttonArray.Count; i++)
        {
            Debug.Log(buttonArray.Count);
            // Each checked entry gets a delete request by its name, the history id, and is
            // collected into goTemp. The responses are only logged and do not change the list.
            if (buttonArray[i].transform.GetChild(2).GetComponent<Toggle>().isOn)
            {
                goTemp.Add(buttonArray[i].gameObject);
                NetworkManagerInstance.SendHistoryDeletRequest(buttonArray[i].name, P =>
                {
                    HTTPResponse response = (HTTPResponse)P.Body;
                    JsonData jd = JsonMapper.ToObject(response.DataAsText);
                    string code = jd["code"].ToString();
                    switch (code)
                    {
                        case "000000":
                            Util.Log("获取成功" + response.DataAsText);
                            break;
                        default:
                            Debug.Log(response.DataAsText);
                            break;

                    }
                }, null);

            }
        }
        // Removal happens after the first loop so indices do not shift mid-walk. Entries are
        // hidden at once without waiting for replies, and Update then shows the empty panel if
        // none remain.
        for (int j = 0; j < goTemp.Count; j++)
        {
            goTemp[j].gameObject.SetActive(false);
            buttonArray.Remove(goTemp[j]);
        }
        goTemp.Clear();
        // Tweens play back and the buttons return to the layout used outside edit mode.
        doTween.DOPlayBackwards();
        bottomDot.DOPlayBackwards();
        ButtonCanel.SetActive(false);
        TopButtonDelete.SetActive(true);
        BottomDelete.SetActive(false);
        ButtonOff.SetActive(false);
    }
}
