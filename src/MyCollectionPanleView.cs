/*
 * Shows the stored user's saved favourites as a grid of buttons. The user can tick several of them
 * and cancel them on the server, or tap one to open the matching detail page. When the panel
 * finishes entering, an enter callback clears the grid, rebinds the top edit, cancel and invert
 * buttons, and calls GetCollectList, whose response feeds AnalyseCollectData to build one button
 * per entry. Each button is named "type_id", and that name is later split at the first underscore,
 * both to open the detail page and to send the cancel request. buttonArray is the shared list of
 * live entry buttons; the edit-mode helpers, ClearData and Update's empty check all walk it. Start
 * must run before the enter callbacks because it looks up every control they use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.SelfCreated.Scripts.Framework.Core;
using Assets.SelfCreated.Scripts.Framework.Interfaces;
using Assets.SelfCreated.Scripts.Utility;
using BestHTTP;
using DG.Tweening;
using LitJson;
using QuavaVan;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MyCollectionPanleView : View
{
    //触发事件 返回.
    public static event ReturnPanel ReturnpanelEvent;
    /// <summary>
    /// Parameterless signature for ReturnpanelEvent, which OnClickEventReturnPanel raises.
    /// </summary>
    public delegate void ReturnPanel();
    //实例化按钮的预制体
    private GameObject buttonMovie;
    //按钮的父类，GridLayoutGroup
    private GameObject ButtonGroup;
    //当前的ScrollView
    private GameObject CollentionScrollRect;
    //删除按钮
    private GameObject TopButtonDelete;
    //取消按钮
    private GameObject ButtonCanel;
    //反选按钮
    private GameObject ButtonOff;
    //底部的删除按钮
    private GameObject BottomDelete;
    /// <summary>
    /// Set to false when the top delete button opens edit mode and back to true by the cancel
    /// handler. Because the cancel handler reads it before resetting it, pressing cancel after
    /// opening edit mode hides the bottom delete and invert buttons.
    /// </summary>
    private bool isClick = true;
    //创建收藏的字段的按钮
    private  List<GameObject> buttonArray=new List<GameObject>{};
    //toggle数组
    private List<GameObject> toggleArray=new List<GameObject>{};
    //正在进行删除功能的对象
    private List<GameObject> goTemp=new List<GameObject>{};
    private string buttonName;
    //没有任何内容的界面
    private GameObject emptyPanel;
    /// <summary>
    /// Shown when no user id is available, in place of the list.
    /// </summary>
    private GameObject loadPanel;
    /// <summary>
    /// Read from PlayerPrefs on right entry; an empty value means no login, and it is sent with the
    /// list and cancel requests.
    /// </summary>
    private string userID;
    /// <summary>
    /// Animation on the scroll view, played forward when edit mode opens and backwards when it
    /// closes.
    /// </summary>
    private DOTweenAnimation doTween;
    /// <summary>
    /// Animation on the bottom bar, driven in step with doTween.
    /// </summary>
    private DOTweenAnimation bottomDot;
    
    /// <summary>
    /// 动态实例化按钮
    /// </summary>
    /// <param name="buttonPraba"></param>
    /// <param name="parent"></param>
    public GameObject UIListPosition(GameObject buttonPraba, GameObject parent,string name)
    {
        // SetParent keeps world position by default, so local position and scale are reset
        // afterwards to put the clone at the parent's origin at unit scale.
        GameObject button = Instantiate(buttonPraba);
        button.name = name;
        button.transform.SetParent(parent.transform);//设置父
        RectTransform rt = button.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(1, 1);
        rt.localPosition = Vector3.zero;
        rt.localScale = Vector3.one;
        return button;
    }
    /// <summary>
    /// Hides the bottom delete and invert buttons only while the cancel button is hidden, i.e.
    /// outside edit mode.
    /// </summary>
    public void IsActiveSelect()
    {
        if (!ButtonCanel.activeSelf)
        {
            BottomDelete.SetActive(false);
            ButtonOff.SetActive(false);
        }
    }
    /// <summary>
    /// 返回
    /// </summary>
    public void ReturnPanle()
    {
        // Plays both animations backwards, unticks every entry, hides the toggles and restores the
        // top delete button.
        doTween.DOPlayBackwards();
        bottomDot.DOPlayBackwards();
        for (int i = 0; i < buttonArray.Count; i++)
        {
            if (buttonArray[i] != null)
            {
                buttonArray[i].transform.GetChild(2).GetComponent<Toggle>().isOn =false;
            }
        }
        ControllToggle(false);
        TopButtonDelete.SetActive(true);
        ButtonCanel.SetActive(false);
        // ButtonCanel was hidden on the line above, so this call always hides BottomDelete and
        // ButtonOff here.
        IsActiveSelect();
    }

    /// <summary>
    /// 所有有关控件的获取，方法调用伊始
    /// </summary>
    private void Start()
    {
        //实例化按钮预制体
        buttonMovie = Resources.Load("View/MyCollectionPanle/Button") as GameObject;

        //给返回按钮赋值
        this.transform.FindChild("MyCollectView/TopHis/ButtonBack").gameObject.GetComponent<Button>().onClick.AddListener(() =>
        {
            // Pops the context first, then resets the edit state so the panel is clean the next
            // time it is shown.
            ContextManager.Instance.Pop();
            ReturnPanle();
        });
        
        //2015.11.24-----------------------------总控件的添加--------------------------------
        //当前的ScrollView
        doTween = FindGameObject.FindChild(transform, "CollentionScrollRect").GetComponent<DOTweenAnimation>();
        //底部
        bottomDot = FindGameObject.FindChild(transform, "Botton").GetComponent<DOTweenAnimation>();
        //删除按钮
        TopButtonDelete = FindGameObject.FindChild(transform, "ButtonDelet").gameObject;
        //取消按钮
        ButtonCanel = FindGameObject.FindChild(transform, "ButtonCanel").gameObject;
        //反选按钮
        ButtonOff = FindGameObject.FindChild(transform, "ButtonOff").gameObject;
        //底部的删除按钮
        BottomDelete = FindGameObject.FindChild(transform, "ButtonDelete").gameObject;
        // Of the four edit controls, only the top delete button starts visible.
        BottomDelete.SetActive(false);
        ButtonOff.SetActive(false);
        ButtonCanel.SetActive(false);
        //按钮父控件，里面含有GridLayoutGroup组件
        ButtonGroup = GameObject.Find("Canvas/MyCollectionPanleView/MyCollectView/CollentionScrollRect/ButtonGroup").gameObject;
        //-----------功能控件的添加-----------------

        //内容空的界面
        emptyPanel = this.transform.FindChild("MyCollectView/Empty").gameObject;
        //加载的界面
        loadPanel = this.transform.FindChild("MyCollectView/NoLoad").gameObject;
        //2015.11.24-----------------------------总控件的添加--------------------------------

        emptyPanel.gameObject.SetActive(false);
	}

    private void Update()
    {
        // Checked every frame. Once a user is known and no entry button is active, or the list is
        // empty, the empty view is shown; this method never hides it again.
        if(!string.IsNullOrEmpty(userID)&&IsDeletAll(buttonArray))
        {
            emptyPanel.SetActive(true);
        }
    }

    /// <summary>
    /// 判断所有按钮是否全被删除
    /// </summary>
    /// <param name="list"></param>
    public bool IsDeletAll(List<GameObject> list)
    {
        // An empty list counts as all deleted. Example: with three buttons, two hidden and one
        // still active, the loop returns false at the active one.
        if (list.Count > 0)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].activeSelf)
                {
                    return false;
                }
            }
            return true;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// 因为是右进，所以要在右进动画执行后加载数据
    /// </summary>
    public override void OnRightEnterComplete()
    {
        // Re-read on every right entry so that a login made elsewhere is picked up.
        userID = PlayerPrefs.GetString(PlayerPrefsEnum.User.ToString());
        ViewBase.TipsDictionary["TipsName"] = "loadPanel";
        ViewBase.TipsDictionary["ContentText"] = "加载完成";
        TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary, null, null, null, null);
        // The grid and lists are cleared before reloading so entries are not duplicated across
        // visits.
        Util.ClearChild(ButtonGroup.transform);
        buttonArray.Clear();
        goTemp.Clear();
        if (!string.IsNullOrEmpty(userID))
        {
            //打开按钮
            TopButtonDelete.transform.GetComponent<Button>().onClick.RemoveAllListeners();
            TopButtonDelete.transform.GetComponent<Button>().onClick.AddListener(() =>
            {
                ControllToggle(true);
                doTween.DOPlayForward();
                TopButtonDelete.SetActive(false);
                ButtonCanel.SetActive(true);
                bottomDot.DOPlayForward();
                // Marks edit mode as open for the cancel handler.
                isClick = false;
            });
            //关闭按钮
            ButtonCanel.transform.GetComponent<Button>().onClick.RemoveAllListeners();
            ButtonCanel.transform.GetComponent<Button>().onClick.AddListener(() =>
            {
                doTween.DOPlayBackwards();
                bottomDot.DOPlayBackwards();
                TopButtonDelete.SetActive(true);
                // isClick is false while edit mode is open, so these two stay hidden when cancel
                // follows the top delete button.
                BottomDelete.SetActive(isClick);
                ButtonOff.SetActive(isClick);
                ButtonCanel.SetActive(false);
                // Unticks every entry before the toggles are hidden, so nothing stays selected for
                // the next edit session.
                SetActiveToggle();
                ControllToggle(false);
                isClick = true;
            });
            //反选
            ButtonOff.transform.GetComponent<Button>().onClick.RemoveAllListeners();
            ButtonOff.transform.GetComponent<Button>().onClick.AddListener(() =>
            {
                // Unticks every entry, then hides both bottom controls.
                SetActiveToggle();
                BottomDelete.SetActive(false);
                ButtonOff.SetActive(false);
            });

            //获取数据--------
            GetCollectList();
            // The request is asynchronous, so the load view is hidden right away and the list
            // fills in when the response arrives.
            loadPanel.gameObject.SetActive(false);
        }
        else
        {
            //没有进行登录功能
            loadPanel.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// 右出时清除数据
    /// </summary>
    public override void OnRightExitComplete()
    {
        // Drops the references and children so the next entry rebuilds the list from the server.
        buttonArray.Clear();
        Util.ClearChild(ButtonGroup.transform);
    }
    public override void OnLeftEnterComplete()
    {
        Util.ClearChild(ButtonGroup.transform);
        buttonArray.Clear();
        goTemp.Clear();
        // userID is not re-read here; it keeps the value from the last right entry, and an empty
        // string passes this non-null test.
        if (userID!=null)
        {
            //打开按钮
            TopButtonDelete.transform.GetComponent<Button>().onClick.RemoveAllListeners();
            TopButtonDelete.transform.GetComponent<Button>().onClick.AddListener(() =>
            {
                ControllToggle(true);
                doTween.DOPlayForward();
                TopButtonDelete.SetActive(false);
                ButtonCanel.SetActive(true);
                bottomDot.DOPlayForward();
                isClick = false;
            });
            //关闭按钮
            ButtonCanel.transform.GetComponent<Button>().onClick.RemoveAllListeners();
            ButtonCanel.transform.GetComponent<Button>().onClick.AddListener(() =>
            {
                doTween.DOPlayBackwards();
                bottomDot.DOPlayBackwards();
                TopButtonDelete.SetActive(true);
                BottomDelete.SetActive(isClick);
                ButtonOff.SetActive(isClick);
                ButtonCanel.SetActive(false);
                SetActiveToggle();
                ControllToggle(false);
                isClick = true;
            });
            //反选
            ButtonOff.transform.GetComponent<Button>().onClick.RemoveAllListeners();
            ButtonOff.transform.GetComponent<Button>().onClick.AddListener(() =>
            {
                SetActiveToggle();
                BottomDelete.SetActive(false);
                ButtonOff.SetActive(false);
            });
            //获取数据--------
            GetCollectList();
            loadPanel.gameObject.SetActive(false);
        }
        else
        {
            //没有进行登录功能
            loadPanel.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// 触发事件
    /// </summary>
    public static void OnClickEventReturnPanel()
    {
        // Raised only when at least one handler is subscribed.
        if (ReturnpanelEvent != null)
        {
            ReturnpanelEvent();
        }
    }

    /// <summary>
    /// 获取收藏列表的数据
    /// </summary>
    public void GetCollectList()
    {
        NetworkManagerInstance.SendGetSCRequest(userID, (P) =>
        {
            HTTPResponse response = (HTTPResponse)P.Body;
            JsonData jd = JsonMapper.ToObject(response.DataAsText);
           
            // Only code "000000" is handled; any other code leaves the current view unchanged.
            var code = jd["code"].ToString();
            var msg = jd["msg"].ToString();
            var data = jd["data"];
            switch (code)
            {
                case "000000":
                    // The data is round-tripped through JSON to get a JsonData whose Count can be
                    // read.
                    JsonData jsonData = JsonMapper.ToObject(JsonMapper.ToJson(data));
                    // For an empty array, the empty view is shown and the top delete button's
                    // listeners are removed, so edit mode cannot be opened with nothing listed.
                    if(jsonData.Count>0)
                    {
                        emptyPanel.SetActive(false);
                        AnalyseCollectData(data);
                    }
                    else
                    {
                        emptyPanel.SetActive(true);
                        TopButtonDelete.GetComponent<Button>().onClick.RemoveAllListeners();
                    }
                    
                    break;
                default:
                    break;
            }
        }, null);
    }
    /// <summary>
    /// 解析收藏列表数据
    /// </summary>
    /// <param name="resData"></param>
    private void AnalyseCollectData(object resData)
    {
        // Builds one button per array element, reading scname, scid, type, scdate and scimg from
        // each.
        JsonData jsonData = JsonMapper.ToObject(JsonMapper.ToJson(resData));
        for (int i = 0; i < jsonData.Count; i++)
        {
            JsonData itemJson = LitJson.JsonMapper.ToObject(LitJson.JsonMapper.ToJson(jsonData[i]));
            //名字
            var scname = itemJson["scname"].ToString();
            //ID
            var scid = itemJson["scid"].ToString();
            //类型
            var type = itemJson["type"].ToString();
            //收藏日期
            var scdate = itemJson["scdate"].ToString();
            //原图
            var scimg = itemJson["scimg"].ToString();
            if (!scimg.Contains("http://"))
            {
                scimg = ServerAPI.Url + (scimg).Trim();
            }
            // The name encodes the type and id; for example, type "M" and scid "42" give "M_42".
            // The click and cancel handlers split this name at the first '_' to recover both
            // parts.
            GameObject newCollectButton = UIListPosition(buttonMovie, ButtonGroup, type + "_" + scid);
            //新增的按钮添加点击
            buttonArray.Add(newCollectButton);
            // A tap first closes edit mode and unticks everything, then pushes the detail context
            // chosen by type.
            newCollectButton.GetComponent<Button>().onClick.AddListener((() =>
            {
                ViewBase.TipsDictionary["TipsName"] = "loadPanel";
                TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary, null, null, null, null);
                doTween.DOPlayBackwards();
                bottomDot.DOPlayBackwards();
                TopButtonDelete.SetActive(true);
                ButtonCanel.SetActive(false);
                //隐藏
                IsActiveSelect();
                SetActiveToggle();
                
                var entryName = newCollectButton.name;
               
                //打开对应的panle
                switch (type)
                {
                    case ModuleType.MovieModule:
                        ContextManager.Instance.Push(MovieItemInfoPanleContext.Instance);   
                        // Removed first, so repeated opens keep a single handler.
                        MovieItemInfoPanleView.ReturnpanelMoiveEvent -= RetureCollectView;
                        MovieItemInfoPanleView.ReturnpanelMoiveEvent += RetureCollectView;
                        // If the detail view already exists, its data is loaded directly;
                        // otherwise the id is stored in its static field.
                        if (MovieItemInfoPanleView._instance != null)
                        {
                            MovieItemInfoPanleView._instance.InitData(newCollectButton.name.Substring(entryName.IndexOf('_') + 1));
                        }
                        else
                        {
                            MovieItemInfoPanleView.movieId = newCollectButton.name.Substring(entryName.IndexOf('_') + 1);
                        }
                        break;
                    case ModuleType.BookModule:
                        ContextManager.Instance.Push(BookItemInfoPanleContext.Instance);
                        BookItemInfoPanleView.ReturnMinepanelEvent -= BookInfoReturnMy;
                        BookItemInfoPanleView.ReturnMinepanelEvent += BookInfoReturnMy;
                        if (BookItemInfoPanleView.instance != null)
                        {
                            BookItemInfoPanleView.instance.InitData(newCollectButton.name.Substring(entryName.IndexOf('_') + 1));
                        }
                        else
                        {
                            // int.Parse throws if the part after the first '_' is not a whole
                            // number.
                            BookItemInfoPanleView.bookId = int.Parse(newCollectButton.name.Substring(entryName.IndexOf('_') + 1));
                        }
                        break;
                    case ModuleType.EnterPriseRevealsModule:
                        ContextManager.Instance.Push(EnterPriseRevealsItemInfoPanleContext.Instance);
                        // The handler is removed before it is added, so repeated opens keep one
                        // subscription on the shared ViewBase event.
                        ViewBase.ReturnpanelEvent -= ReturnEnterPriseRevealsItemInfoPanleView;
                        ViewBase.ReturnpanelEvent += ReturnEnterPriseRevealsItemInfoPanleView;
                        
                        if (EnterPriseRevealsItemInfoPanleView._instance != null)
                        {
                            EnterPriseRevealsItemInfoPanleView._instance.InitData(newCollectButton.name.Substring(entryName.IndexOf('_') + 1));
                        }
                        else
                        {
                            EnterPriseRevealsItemInfoPanleView.Id = newCollectButton.name.Substring(entryName.IndexOf('_') + 1);
                        }
                        break;
                    case ModuleType.ActivityModule:
                        ContextManager.Instance.Push(ActivityItemInfoPanleContext.Instance);
                        if (ActivityItemInfoPanleView._instance != null)
                        {
                            ActivityItemInfoPanleView._instance.InitData(newCollectButton.name.Substring(entryName.IndexOf('_') + 1));
                        }
                        else
                        {
                            ActivityItemInfoPanleView.movieId = newCollectButton.name.Substring(entryName.IndexOf('_') + 1);
                        }
                        break;
                }

            }));
            //每个按钮添加Toggle
            toggleArray.Add(newCollectButton.transform.GetChild(2).gameObject);
            //填充数据
            //名字
            Text nameText = newCollectButton.transform.GetChild(0).GetComponent<Text>();
            nameText.text = scname;
            //图片
            Image image = newCollectButton.transform.GetChild(1).gameObject.GetComponent<Image>();
            //1、开始加载图片
            SetImage(image, scimg,3);

            // Ticking always shows the bottom delete button. Unticking recounts ticks across all
            // buttons and hides it only at zero; for example, with two ticked and one unticked,
            // the count is 1, so it stays visible.
            newCollectButton.transform.GetChild(2).gameObject.GetComponent<Toggle>().onValueChanged.AddListener((P =>
            {
                if(P)
                {
                    BottomDelete.SetActive(true);
                }
                else
                {
                    int count = 0;
                    for (int j = 0; j < buttonArray.Count; j++)
                    {
                        if (buttonArray[j].transform.GetChild(2).GetComponent<Toggle>().isOn)
                        {
                            count++;
                        }
                    }
                    if (count == 0)
                    {
                        BottomDelete.SetActive(false);
                    }
                    else
                    {
                        BottomDelete.SetActive(true);
                    }
                }
               
            }));
            // Runs after each button is added, so the scroll content height grows with the list.
            UIGridPanel.UpdateHeight(ButtonGroup.gameObject);
        }
    }
    /// <summary>
    /// 从企业揭秘返回
    /// </summary>
    void ReturnEnterPriseRevealsItemInfoPanleView()
    {
        ContextManager.Instance.Pop();
    }

    /// <summary>
    /// Retries a failed download until count reaches zero. Starting at 3, the failures go 3, then
    /// 2, then 1, then 0, where it stops, so there are at most three attempts.
    /// </summary>
    private void SetImage(Image image,string url, int count)
    {
        if (count <= 0)
        {
            return;
        }
        NetworkManagerInstance.SendGetType(url, null, (P =>
        {
            HTTPResponse response = (HTTPResponse)P.Body;
            var texture = response.DataAsTexture2D;
            Sprite sprite = UISprite.TextureToSprite(texture);
            image.sprite = sprite;
        }), (obj =>
        {
            SetImage(image,url,count = count - 1);
        }));
    }

    /// <summary>
    /// Shows or hides each entry's toggle. Null entries are skipped, and destroyed Unity objects
    /// also compare equal to null.
    /// </summary>
    private void ControllToggle(bool isActive)
    {
        if (buttonArray.Count != 0)
        {
            for (int i = 0; i < buttonArray.Count; i++)
            {
                if (buttonArray[i] != null)
                {
                    buttonArray[i].transform.GetChild(2).gameObject.SetActive(isActive);
                }
            }
        }

    }
    /// <summary>
    /// 每次返回时都要自动的关闭toggle组件
    /// </summary>
    public void SetActiveToggle()
    {
        // Setting isOn to false fires each toggle's onValueChanged, which recounts ticks and hides
        // the bottom delete button once none remain.
        if (buttonArray.Count != 0)
        {
            for (int i = 0; i < buttonArray.Count; i++)
            {
                if (buttonArray[i] != null)
                {
                    buttonArray[i].transform.GetChild(2).gameObject.GetComponent<Toggle>().isOn = false;
                }
            }
        }
    }
    /// <summary>
    /// 返回收藏界面
    /// </summary>
    public void RetureCollectView()
    {
        // Pops the movie detail context when that view raises its return event.
        ContextManager.Instance.Pop();
    }

    /// <summary>
    /// 取消收藏--数据库的清除
    /// </summary>
    public void ClearData()
    {
        // For each ticked button, sends the type and id parsed from its name to the cancel
        // request. The local selectedButton is captured so that each asynchronous response acts on
        // its own button, whatever the loop index is by then.
        for (int i = 0; i < buttonArray.Count; i++)
        {
            if (buttonArray[i].transform.GetChild(2).GetComponent<Toggle>().isOn)
            {
                GameObject selectedButton = buttonArray[i].gameObject;
                goTemp.Add(buttonArray[i].gameObject);
                NetworkManagerInstance.SendCancelSCRequest(userID, buttonArray[i].gameObject.name.Substring(0,buttonArray[i].gameObject.name.IndexOf('_')),
                    buttonArray[i].gameObject.name.Substring(buttonArray[i].gameObject.name.IndexOf('_')+1), (P) =>
                    {
                        HTTPResponse response = (HTTPResponse) P.Body;
                        JsonData jd = JsonMapper.ToObject(response.DataAsText);
                        var code = jd["code"].ToString();
                        switch (code)
                        {
                            case "000000":
                                // The Contains check keeps a repeated or late response from acting
                                // on a button that has already been removed.
                                if (buttonArray.Contains(selectedButton))
                                {
                                    //删除主键数据结构
                                    // The button is hidden rather than destroyed, so Update's
                                    // IsDeletAll sees it as inactive and can show the empty view.
                                    selectedButton.gameObject.SetActive(false);
                                    buttonArray.Remove(selectedButton);
                                }
                                break;
                        }
                    }, null);
            }
        }
        // The UI leaves edit mode at once, without waiting for the cancel responses.
        doTween.DOPlayBackwards();
        bottomDot.DOPlayBackwards();
        ButtonCanel.SetActive(false);
        TopButtonDelete.SetActive(true);
        BottomDelete.SetActive(false);
        ButtonOff.SetActive(false);
    }
    /// <summary>
    /// 全选按钮
    /// </summary>
    public void SelectAll()
    {
        // Ticks every non-null entry, then shows both bottom controls.
        for (int i = 0; i < buttonArray.Count; i++)
        {
            if (buttonArray[i] != null)
            {
                buttonArray[i].transform.GetChild(2).GetComponent<Toggle>().isOn = true;
            }
        }
        BottomDelete.SetActive(true);
        ButtonOff.SetActive(true);
    }

    public void OnValueChangeToggle()
    {
    }

    /// <summary>
    /// 从图书详情返回时关闭界面
    /// </summary>
    private void BookInfoReturnMy()
    {
        // Pops the context when the book detail view raises its return event.
        ContextManager.Instance.Pop();
    }
}
