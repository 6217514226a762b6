/*
 * Popup layer that shows one named child tip at a time: callers pass a dictionary whose "TipsName"
 * picks the child and whose other keys fill its texts, plus optional button and input callbacks.
 * ShowTips configures that child, rewires its buttons and may start timers through Invoke or
 * InvokeRepeating. HideAllTips deactivates every child and stops the load-panel countdown, and it
 * is the common exit for buttons, timers and cancel actions. Static state such as Instance,
 * CancelUnityAction, LoadFailAction and isCancel lets other code reach the layer and supply
 * actions before a tip is shown, and Update maps the Android back key onto closing tips, panels or
 * views.
 */
using Assets.SelfCreated.Scripts.Framework.Core;
using Assets.SelfCreated.Scripts.Utility;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using QuavaVan;
using Vuforia;

public class TipsPlanelView : ViewBase
{

    #region PrivateField 私有字段
    private Tween Loading;
    private static TipsPlanelView _instance = null;
    private GameObject tipView;
    //加载界面遮罩提示层
    private GameObject loadView;
    private string TipgameObjectName;
    private string ContentText;
    private string Title;
    private string BtnName1;
    private string BtnName2;
    //加载失败重新加载次数
    private int loadingFrameSeconds = 0;
    #endregion

    #region PublicField 公有字段
    public static GameObject tipGameObject;
    public static TipsPlanelView Instance = null;
    #endregion

    #region property 属性


    /// <summary>
    /// True while the Loading tip's cancel buttons still need wiring. It is set false once they are
    /// wired and back to true by HideAllTips, so HideAllTips is added to CancelUnityAction at most
    /// once per showing.
    /// </summary>
    private static bool isCancel = true;
    /// <summary>
    /// Set by callers before the Loading tip is shown; a cancel button runs it once and then sets
    /// it to null, so each showing needs a new action.
    /// </summary>
    public static System.Action CancelUnityAction = null;
    /// <summary>
    /// Takes the value CancelUnityAction has at static initialization, which is null; delegates are
    /// immutable, so later += on CancelUnityAction does not change this field.
    /// </summary>
    public static System.Action CancelDow = CancelUnityAction;
    #endregion

    #region API 
    public override void Begin()
    {

    }
    void Awake()
    {
        // The first instance to wake becomes Instance, and later ones leave it unchanged.
        if (Instance == null)
        {
            Instance = this;
        }
        // Found by absolute hierarchy path, so the layer must sit at
        // GameManager/TipsCanvas/TipsPlanelView with a child named loadPanel.
        loadView = GameObject.Find("GameManager/TipsCanvas/TipsPlanelView/loadPanel").gameObject;
        Loading.SetAutoKill(false);
        this.Loading.Pause();
    }

    void Start()
    {
        // The parent holds the viewpanle01 to viewpanle03 panels that the back key closes in
        // Update.
        tipView = transform.parent.gameObject;
        if (Instance == null)
        {
            Instance = this;
        }
    }

    /// <summary>
    /// TipsData must hold "TipsName"; which other keys are required depends on the tip, and a
    /// missing required key such as "ContentText" throws KeyNotFoundException from the dictionary
    /// indexer.
    /// </summary>
    public void ShowTips(Dictionary<string, string> TipsData, System.Action CallBackButton1 = null, System.Action CallBackButton2 = null, Action<GameObject> CodeCallBack = null, Action<GameObject> CodeErrorCallBack = null)
    {
        TipgameObjectName = TipsData["TipsName"];
        tipGameObject = transform.FindChild(TipgameObjectName).gameObject;
        // Other tips are hidden only when the chosen one is not already showing, which also resets
        // isCancel and the countdown; showing an active tip again only refreshes its contents.
        if (!tipGameObject.activeSelf)
        {
            HideAllTips();
            tipGameObject.SetActive(true);
        }



        if (TipgameObjectName == "OptionTips")
        {
            // Without a "Title" key the title falls back to a fixed default text.
            if (TipsData.ContainsKey("Title"))
            {
                Title = TipsData["Title"];
                tipGameObject.transform.FindChild("Title").GetComponent<Text>().text = Title;
            }
            else
            {
                tipGameObject.transform.FindChild("Title").GetComponent<Text>().text = "提示";
            }
            ContentText = TipsData["ContentText"];
            tipGameObject.transform.FindChild("ContentText").GetComponent<Text>().text = ContentText;

            // Button layout depends on the keys: both names show Button_1 and Button_2; only
            // BtnName1 shows the single Button_3, which also runs CallBackButton1; with no names
            // no button is shown and the tip hides itself after one second.
            if (TipsData.ContainsKey("BtnName2") && TipsData.ContainsKey("BtnName1"))
            {
                tipGameObject.transform.FindChild("Button_1").gameObject.SetActive(true);
                tipGameObject.transform.FindChild("Button_2").gameObject.SetActive(true);
                tipGameObject.transform.FindChild("Button_3").gameObject.SetActive(false);
                BtnName2 = TipsData["BtnName2"];
                tipGameObject.transform.FindChild("Button_2/Text").GetComponent<Text>().text = BtnName2;
                // The same buttons serve every showing, so their old listeners are removed before
                // new ones are added; otherwise earlier callbacks would also run.
                tipGameObject.transform.FindChild("Button_2").GetComponent<Button>().onClick.RemoveAllListeners();
                tipGameObject.transform.FindChild("Button_2").GetComponent<Button>().onClick.AddListener(() =>
                {
                    HideAllTips();
                    if (CallBackButton2 != null)
                    {
                        CallBackButton2();
                    }
                    // The captured callback is cleared after its first call, so this listener runs
                    // it at most once.
                    CallBackButton2 = null;
                });

                BtnName1 = TipsData["BtnName1"];
                tipGameObject.transform.FindChild("Button_1/Text").GetComponent<Text>().text = BtnName1;
                tipGameObject.transform.FindChild("Button_1").GetComponent<Button>().onClick.RemoveAllListeners();
                tipGameObject.transform.FindChild("Button_1").GetComponent<Button>().onClick.AddListener
                    (() =>
                    {
                        HideAllTips();
                        if (CallBackButton1 != null)
                        {
                            CallBackButton1();
                        }
                        CallBackButton1 = null;
                    });
            }
            else if (TipsData.ContainsKey("BtnName1"))
            {
                BtnName1 = TipsData["BtnName1"];
                tipGameObject.transform.FindChild("Button_1").gameObject.SetActive(false);
                tipGameObject.transform.FindChild("Button_2").gameObject.SetActive(false);
                tipGameObject.transform.FindChild("Button_3").gameObject.SetActive(true);
                tipGameObject.transform.FindChild("Button_3/Text").GetComponent<Text>().text = BtnName1;
                tipGameObject.transform.FindChild("Button_3").GetComponent<Button>().onClick.RemoveAllListeners();
                tipGameObject.transform.FindChild("Button_3").GetComponent<Button>().onClick.AddListener(() =>
                {
                    HideAllTips();
                    if (CallBackButton1 != null)
                    {
                        CallBackButton1();
                    }
                    CallBackButton1 = null;
                });
            }
            else
            {
                tipGameObject.transform.FindChild("Button_1").gameObject.SetActive(false);
                tipGameObject.transform.FindChild("Button_2").gameObject.SetActive(false);
                tipGameObject.transform.FindChild("Button_3").gameObject.SetActive(false);
                // Invoke calls HideAllTips by name, so one second later every tip is hidden,
                // including any tip shown in the meantime.
                Invoke("HideAllTips", 1f);
            }
        }
        else if (TipgameObjectName == "TipShouCang")
        {
            string content = TipsData["ContentText"];
            //收藏提示框
            GameObject verticalTip = tipGameObject.transform.FindChild("Vertical").gameObject;
            GameObject heroizontalTip = tipGameObject.transform.FindChild("Heroizontal").gameObject;
            // The "Title" key only chooses the layout, Vertical when it is absent and Heroizontal
            // when it is present; its value is never displayed.
            if (!TipsData.ContainsKey("Title"))
            {
                heroizontalTip.SetActive(false);
                verticalTip.SetActive(true);
                verticalTip.transform.FindChild("Text").GetComponent<Text>().text = content;
            }
            else
            {
                verticalTip.SetActive(false);
                heroizontalTip.SetActive(true);
                heroizontalTip.transform.FindChild("Text").GetComponent<Text>().text = content;
            }

            Invoke("HideAllTips", 1f);
        }
        else if (TipgameObjectName == "longTip")
        {

        }
        else if (TipgameObjectName == "InputInviteCodeTip")
        {
            GameObject CodeInputer = tipGameObject.transform.FindChild("InputField").gameObject;
            // Selecting the field gives it input focus as soon as the tip opens.
            CodeInputer.GetComponent<InputField>().Select();
            // The buttons are reused for every showing, so the earlier callbacks are cleared first.
            tipGameObject.transform.FindChild("CancelButton").gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
            tipGameObject.transform.FindChild("ConfirmButton").gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
            // Each button hands the input field object to its callback, so the caller reads and
            // checks the typed code itself.
            tipGameObject.transform.FindChild("CancelButton").gameObject.GetComponent<Button>().onClick.AddListener(() =>
            {
                CodeCallBack(
                    CodeInputer
                    );
            });
            tipGameObject.transform.FindChild("ConfirmButton").gameObject.GetComponent<Button>().onClick.AddListener(() =>
            {
                CodeErrorCallBack(CodeInputer);
            });

            Debug.Log("tanchuyaoqingmashurukuang");
        }
        else if (TipgameObjectName == "RankingTip")
        {

        }
        else if (TipgameObjectName == "loadPanel")
        {
            // The load panel opens in its waiting state with the retry button hidden.
            loadView.transform.FindChild("Button").gameObject.SetActive(false);
            tipGameObject.transform.FindChild("Waiting").gameObject.SetActive(true);
            // A dictionary holding only "TipsName" (Count 1) starts the countdown; any extra key
            // closes the panel instead.
            if (TipsData.Count < 2)
            {
                // Stored in a static field so that CountDownTime can later choose between a retry
                // action and popping the view.
                LoadFailAction = CallBackButton1;
                timeDown = 0f;
                loadView.transform.FindChild("Image").gameObject.SetActive(false);
                // CountDownTime first runs after 0.5 s and then every 0.1 s until HideAllTips
                // cancels it.
                InvokeRepeating("CountDownTime", 0.5f, 0.1f);
            }
            else
            {
                HideAllTips();
                loadView.gameObject.SetActive(false);
            }
        }
        else if (TipgameObjectName == "Loading")
        {
            // The Loading tip requires a "Title" key; an empty title hides the tip instead of
            // showing it.
            string Title = TipsData["Title"];
            if (!string.IsNullOrEmpty(Title))
            {
                // Count 3 or more means "ContentText" came with "TipsName" and "Title" and is
                // shown; Count 2 means only those two keys, so the text line is cleared and
                // hidden.
                if (TipsData.Count > 2)
                {
                    string ContentText = TipsData["ContentText"];
                    if (!string.IsNullOrEmpty(ContentText))
                    {
                        tipGameObject.transform.FindChild("Text").gameObject.SetActive(true);
                        tipGameObject.transform.FindChild("Text").GetComponent<Text>().text = ContentText;
                    }
                    // Here the cancel buttons are wired only if a cancel action was supplied; in
                    // the two-key case below they are wired regardless.
                    if (isCancel && CancelUnityAction != null)
                    {
                        isCancel = false;
                        CancelUnityAction += HideAllTips;
                        // Children at index 2 and 3 are taken as the two cancel buttons, so the
                        // child order of the Loading tip matters.
                        GameObject b1 = tipGameObject.transform.GetChild(2).gameObject;
                        SetLoadingCancelButtonOnClick(b1);
                        GameObject b2 = tipGameObject.transform.GetChild(3).gameObject;
                        SetLoadingCancelButtonOnClick(b2);
                    }
                }
                else if (TipsData.Count == 2)
                {
                    tipGameObject.transform.FindChild("Text").GetComponent<Text>().text = string.Empty;
                    tipGameObject.transform.FindChild("Text").gameObject.SetActive(false);
                    if (isCancel)
                    {
                        isCancel = false;
                        // If CancelUnityAction is null, += leaves only HideAllTips in it, so the
                        // cancel buttons then just close the tip.
                        CancelUnityAction += HideAllTips;
                        GameObject b1 = tipGameObject.transform.GetChild(2).gameObject;
                        SetLoadingCancelButtonOnClick(b1);
                        GameObject b2 = tipGameObject.transform.GetChild(3).gameObject;
                        SetLoadingCancelButtonOnClick(b2);
                    }
                }
            }
            else
            {
                tipGameObject.transform.FindChild("Text").GetComponent<Text>().text = string.Empty;
                tipGameObject.SetActive(false);
            }
        }

        else if (TipgameObjectName == "LoadingFrame")
        {
            // As with loadPanel, only "TipsName" starts the ten-second watch, while any extra key
            // ends it, hides the tips and resets the counter.
            if (TipsData.Count < 2)
            {
                InvokeRepeating("TimeCount", 0f, 1f);
            }
            else
            {
                CancelInvoke("TimeCount");
                HideAllTips();
                loadingFrameSeconds = 0;
            }
        }
        else
        {
            Util.Log("没有这个提示框：" + TipgameObjectName);
        }
        TipsDictionary.Clear();
    }

    /// <summary>
    /// Runs once a second for the LoadingFrame tip. The first call comes at once, so the tenth
    /// call, about nine seconds in, stops the repeat, asks the user to reload and resets the
    /// counter.
    /// </summary>
    private void TimeCount()
    {
        loadingFrameSeconds++;
        if (loadingFrameSeconds >= 10)
        {
            CancelInvoke("TimeCount");
            Util.ShowMessage("提示", "请重新加载", MessageBoxButtons.OK, new Action[] { () =>{} });
            loadingFrameSeconds = 0;
        }
    }

    /// <summary>
    /// Resetting isCancel lets the next Loading tip rewire its cancel buttons, and stopping
    /// CountDownTime keeps a closed load panel from switching to its failure state later.
    /// </summary>
    public void HideAllTips()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
        
        isCancel = true;
        CancelInvoke("CountDownTime");
        timeDown = 0;
    }

    private float timeDown;
    private bool isDownFail = false;
    //定时时长
    private void CountDownTime()
    {
        // At 0.008 per 0.1 s call, timeDown passes 1 after about 126 calls, roughly 13 seconds
        // after the panel opens once the 0.5 s delay is included.
        timeDown += 0.008f;
        // After the threshold, each further call sets the same texts and listener again; only
        // HideAllTips stops the repeat.
        if (timeDown > 1f)
        {
            loadView.transform.FindChild("Waiting").gameObject.SetActive(false);
            loadView.transform.FindChild("Button").gameObject.SetActive(true);
            //该变量用来判断按钮点击之后显示的
            if (LoadFailAction != null)
            {
                // With a retry action, a click hides everything and runs the action once, then
                // clears it, so a later failure without a new action falls back to popping the
                // view.
                loadView.transform.FindChild("Button").GetChild(0).GetComponent<Text>().text = "加载失败，请点击屏幕重试！";

                loadView.transform.FindChild("Image").gameObject.SetActive(true);

                loadView.transform.FindChild("Button").GetComponent<Button>().onClick.RemoveAllListeners();
                loadView.transform.FindChild("Button").GetComponent<Button>().onClick.AddListener(() =>
                {
                    loadView.transform.FindChild("Image").gameObject.SetActive(false);
                    HideAllTips();
                    LoadFailAction();
                    LoadFailAction = null;
                });
            }
            else
            {
                // Without a retry action, a click hides the tips and pops the current view from
                // ContextManager.
                loadView.transform.FindChild("Button").GetChild(0).GetComponent<Text>().text = "加载失败，请点击屏幕返回并重试！";
                loadView.transform.FindChild("Image").gameObject.SetActive(true);
                loadView.transform.FindChild("Button").GetComponent<Button>().onClick.RemoveAllListeners();
                loadView.transform.FindChild("Button").GetComponent<Button>().onClick.AddListener(() =>
                {
                    loadView.transform.FindChild("Image").gameObject.SetActive(false);
                    HideAllTips();
                    ContextManager.Instance.Pop();
                });
            }
        }
        return;
    }

    /// <summary>
    /// Set only by the loadPanel branch of ShowTips and cleared after the retry button has run it.
    /// </summary>
    public static System.Action LoadFailAction = null;


    /// <summary>
    /// Deactivates obj if it is active and leaves an inactive one unchanged.
    /// </summary>
    public void SetObj(GameObject obj)
    {
        if (obj.activeSelf)
        {
            obj.SetActive(!obj.activeSelf);
        }
    }


    /// <summary>
    /// Shows the button and replaces its listeners with one that runs CancelUnityAction once and
    /// then clears it; because HideAllTips was added to that delegate, the click also closes the
    /// tips.
    /// </summary>
    void SetLoadingCancelButtonOnClick(GameObject Btn)
    {
        Btn.gameObject.SetActive(true);
        Btn.GetComponent<Button>().onClick.RemoveAllListeners();
        Btn.GetComponent<Button>().onClick.AddListener(() =>
            {
                if (CancelUnityAction != null)
                {
                    CancelUnityAction();
                    CancelUnityAction = null;
                }
            }
        );
    }

    void Update()
    {

        // On the Android back key in MainScene, an open Loading tip is cancelled; otherwise, when
        // the current view is not the main panel, an open viewpanle is closed or the view is
        // popped. Nothing happens while the main panel itself is current. Outside MainScene the
        // key loads MainScene.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyUp(KeyCode.Escape))//这个地方是只提供给安卓的的livel
            {
                if (Application.loadedLevelName == "MainScene")
                {
                    if ((transform.FindChild("Loading")).gameObject.activeSelf)//这个加载提示框
                    {
                        // Runs the same cancel action as the Loading tip's cancel buttons.
                        CancelUnityAction();
                    }
                    else if (ContextManager.currentView != MainPanleContext.Instance)//bug出现层当先不是这个场景
                    {
                        //查看取消按钮
                        if ((tipView.transform.FindChild("viewpanle01")).gameObject.activeSelf ||
                            (tipView.transform.FindChild("viewpanle02")).gameObject.activeSelf ||
                            (tipView.transform.FindChild("viewpanle03")).gameObject.activeSelf)
                        {
                            (tipView.transform.FindChild("viewpanle01")).gameObject.SetActive(false);
                            (tipView.transform.FindChild("viewpanle02")).gameObject.SetActive(false);
                            (tipView.transform.FindChild("viewpanle03")).gameObject.SetActive(false);
                        }
                        else
                        {
                            ContextManager.Instance.Pop();
                        }

                    }
                }
                else
                {
                    Application.LoadLevel("MainScene");
                }
            }
        }

    }
    #endregion


}
