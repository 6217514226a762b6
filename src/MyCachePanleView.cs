/*
 * Lists locally cached resource folders as buttons and lets the user select and delete them. Start
 * looks up the panel's child objects once, and each enter callback clears ButtonGroup, rebinds the
 * edit buttons and calls GetCacheList. GetCacheList passes the folders to AnalyseCollectData,
 * which builds one button per folder from database metadata and a local cover image. Edit mode
 * plays two DOTween animations forward and backward, row toggles decide whether the bottom delete
 * button shows, and ClearData deletes the ticked folders. Most methods share buttonArray, and
 * Update shows the empty panel once no active entry is left in it.
 */
using System.Collections;
using System.Data;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using BestHTTP;
using Assets.SelfCreated.Scripts.Framework.Core;
using Assets.SelfCreated.Scripts.Utility;

/// <summary>
/// 收藏的视图层
/// </summary>
public class MyCachePanleView : View
{

    public GameObject buttonMovie;
    private GameObject ButtonGroup;
    private GameObject CollentionScrollRect;
    /// <summary>
    /// 顶部删除按钮
    /// </summary>
    private GameObject TopButtonDelete;
    /// <summary>
    /// 取消按钮
    /// </summary>
    private GameObject ButtonCanel;
    /// <summary>
    /// 关闭全选按钮
    /// </summary>
    private GameObject ButtonOff;
    /// <summary>
    /// 底部删除按钮
    /// </summary>
    private GameObject BottomDelete;
    /// <summary>
    /// 动画控制
    /// </summary>
    private DG.Tweening.DOTweenAnimation doTween;
    /// <summary>
    /// 动画控制
    /// </summary>
    private DG.Tweening.DOTweenAnimation bottomDot;

    /// <summary>
    /// 按钮的点击状态
    /// </summary>
    private bool isClick = true;


    /// <summary>
    /// One instantiated button per listed folder. Each button's name is the folder name, which
    /// ClearData uses to build the path to delete.
    /// </summary>
    private List<GameObject> buttonArray = new List<GameObject>();
    private List<GameObject> toggleArray = new List<GameObject>();
    /// <summary>
    /// Holds the entries ticked in ClearData, so they can be removed from buttonArray after its
    /// index loop ends. The enter callbacks clear it.
    /// </summary>
    private List<GameObject> goTemp = new List<GameObject>();

    private string buttonName;
    private GameObject emptyPanel;
    private GameObject loadPanel;

    public GameObject ButtonPrefab;

    //返回瞄准面板事件
    public delegate void ReturnPanel();
    /// <summary>
    /// Static, so subscribers attach to the class rather than an instance, and it is raised only
    /// through OnClickEventReturnPanel.
    /// </summary>
    public static event ReturnPanel ReturnpanelEvent;
    string userID;

    public GameObject UIListPosition(GameObject buttonPraba, GameObject parent, string name)
    {
        // SetParent below keeps the world position, so the local position and scale are reset
        // afterwards to place the copy at the parent's origin at unit scale.
        GameObject tempBtnGo = Instantiate(buttonPraba);
        tempBtnGo.name = name;
        tempBtnGo.transform.SetParent(parent.transform);

        RectTransform rect = tempBtnGo.GetComponent<RectTransform>();
        rect.sizeDelta = new Vector2(1, 1);
        rect.localPosition = Vector3.zero;
        rect.localScale = Vector3.one;
        return tempBtnGo;
    }


    /// <summary>
    /// 是否激活选择状态
    /// </summary>
    public void IsActiveSelect()
    {
        // Hides the bottom delete and deselect buttons only when edit mode is off, which is shown
        // by the cancel button being inactive.
        if (!ButtonCanel.activeSelf)
        {
            BottomDelete.SetActive(false);
            ButtonOff.SetActive(false);
        }
    }

    /// <summary>
    ///  返回操作
    /// </summary>
    public void ReturnPanle()
    {
        //初始化按钮状态
        doTween.DOPlayBackwards();
        // Reverses both edit-mode animations, unticks every row and restores the top delete
        // button. ButtonCanel is deactivated before IsActiveSelect runs, so that call always hides
        // the bottom buttons.
        bottomDot.DOPlayBackwards();

        for (int i = 0; i < buttonArray.Count; i++)
        {
            if (buttonArray[i] != null)
            {
                buttonArray[i].transform.GetComponentInChildren<Toggle>().isOn = false;
            }
        }

        //切换toggle的 group 属性可以激活     
        ControllToggle(false);

        TopButtonDelete.SetActive(true);
        ButtonCanel.SetActive(false);

        IsActiveSelect();
    }


    #region 编辑功能
    /// <summary>
    /// 初始化
    /// </summary>
    void Start()
    {
        //为返回返回按钮绑定事件
        transform.FindChild("MyCollectView/TopHis/ButtonBack").gameObject.GetComponent<Button>().onClick.AddListener(
          delegate ()
          {
              // Pops the current context before resetting this panel's edit state.
              QuavaVan.Singleton<QuavaVan.ContextManager>.Instance.Pop();
              ReturnPanle();
          }
          );

        doTween = FindGameObject.FindChild(transform, "CollentionScrollRect").GetComponent<DG.Tweening.DOTweenAnimation>();
        bottomDot = FindGameObject.FindChild(transform, "Botton").GetComponent<DG.Tweening.DOTweenAnimation>();

        TopButtonDelete = FindGameObject.FindChild(transform, "ButtonDelet").gameObject;
        ButtonCanel = FindGameObject.FindChild(transform, "ButtonCanel").gameObject;
        ButtonOff = FindGameObject.FindChild(transform, "ButtonOff").gameObject;
        BottomDelete = FindGameObject.FindChild(transform, "ButtonDelete").gameObject;

        BottomDelete.SetActive(false);
        ButtonOff.SetActive(false);
        ButtonCanel.SetActive(false);

        // These lookups use absolute scene paths, so they only succeed while the panel sits at
        // Canvas/MyCachePanleView.
        CollentionScrollRect = GameObject.Find("Canvas/MyCachePanleView/MyCollectView/CollentionScrollRect").gameObject;
        ButtonGroup = GameObject.Find("Canvas/MyCachePanleView/MyCollectView/CollentionScrollRect/ButtonGroup").gameObject;
        emptyPanel = transform.FindChild("MyCollectView/Empty").gameObject;
        loadPanel = transform.FindChild("MyCollectView/NoLoad").gameObject;

        emptyPanel.gameObject.SetActive(false);

        // Writes a folder record through SqlManagerInstance with the current time in the sortable
        // "s" format, the same field AnalyseCollectData later shows as each row's date.
        ForlderDataModel info = new ForlderDataModel();
        info.ForlderName = "Movie_XLTFN";
        info.ResourceName = "《夏洛特烦恼》";
        info.UpdateTime = System.DateTime.Now.ToString("s");
        SqlManagerInstance.InsertForlderData(info);
    }

    /// <summary>
    /// 是否已经删除所有子节点
    /// </summary>
    /// <param name="list"></param>
    /// <returns></returns>
    public bool IsDeletAll(List<GameObject> list)
    {
        // Returns true for an empty list, and false as soon as any entry is active. For example,
        // three buttons with two hidden and one active give false.
        if (list.Count > 0)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].activeSelf == true)
                {
                    return false;
                }
            }
            return true;
        }
        return true;
    }

    void Update()
    {
        // This runs every frame and only ever switches the empty panel on. GetCacheList is what
        // switches it off again.
        if (IsDeletAll(buttonArray))
        {
            emptyPanel.SetActive(true);
        }
    }
    #endregion

    public override void OnRightEnterComplete()
    {
        userID = PlayerPrefs.GetString(PlayerPrefsEnum.User.ToString());
        // Fills the tip dictionary inherited from the base view, then shows the tip with no
        // callbacks.
        TipsDictionary["TipsName"] = "loadPanel";
        TipsDictionary["ContentText"] = "加载完成";
        TipsPlanelView.Instance.ShowTips(TipsDictionary, null, null, null, null);

        Util.ClearChild(ButtonGroup.transform);
        buttonArray.Clear();
        goTemp.Clear();

        #region 编辑按钮组
        //为删除按钮绑定删除事件
        TopButtonDelete.transform.GetComponent<Button>().onClick.RemoveAllListeners();
        // RemoveAllListeners runs before each AddListener, so entering the panel repeatedly does
        // not stack duplicate handlers on the same button.
        TopButtonDelete.transform.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            //打开toggle 按钮权限
            ControllToggle(true);
            doTween.DOPlayForward();
            TopButtonDelete.SetActive(false);
            ButtonCanel.SetActive(true);
            bottomDot.DOPlayForward();
            // isClick is false while edit mode is active and is read by the cancel handler below.
            isClick = false;
        });

        ButtonCanel.transform.GetComponent<Button>().onClick.RemoveAllListeners();
        ButtonCanel.transform.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            doTween.DOPlayBackwards();
            bottomDot.DOPlayBackwards();

            TopButtonDelete.SetActive(true);
            // Here isClick is still false from the top delete click, so these two calls hide both
            // buttons. isClick is reset to true only afterwards.
            BottomDelete.SetActive(isClick);
            ButtonOff.SetActive(isClick);

            ButtonCanel.SetActive(false);
            SetActiveToggle();
            //切换toggle的 group 属性可以激活        
            ControllToggle(false);
            isClick = true;
        });

        //点击不管全选还是部分选中，点击一次取消全部选择
        ButtonOff.transform.GetComponent<Button>().onClick.RemoveAllListeners();
        ButtonOff.transform.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            SetActiveToggle();
            BottomDelete.SetActive(false);
            ButtonOff.SetActive(false);
        });

        #endregion
        GetCacheList();

        loadPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Empties the list and the button container when the panel exits to the right, but leaves
    /// toggleArray and goTemp as they are.
    /// </summary>
    public override void OnRightExitComplete()
    {
        buttonArray.Clear();

        Util.ClearChild(ButtonGroup.transform);
    }


    #region 加载资源列表
    public override void OnLeftEnterComplete()
    {
        Util.ClearChild(ButtonGroup.transform);
        buttonArray.Clear();
        goTemp.Clear();
        #region 编辑按钮组
        //为删除按钮绑定删除事件
        TopButtonDelete.transform.GetComponent<Button>().onClick.RemoveAllListeners();
        TopButtonDelete.transform.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            //打开toggle 按钮权限
            ControllToggle(true);
            doTween.DOPlayForward();
            TopButtonDelete.SetActive(false);
            ButtonCanel.SetActive(true);
            bottomDot.DOPlayForward();
            isClick = false;
        });

        ButtonCanel.transform.GetComponent<Button>().onClick.RemoveAllListeners();
        ButtonCanel.transform.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            // isClick is set to true before the SetActive calls, so on this path cancelling shows
            // the bottom delete and deselect buttons.
            isClick = true;
            doTween.DOPlayBackwards();
            bottomDot.DOPlayBackwards();

            TopButtonDelete.SetActive(true);
            BottomDelete.SetActive(isClick);
            ButtonOff.SetActive(isClick);

            ButtonCanel.SetActive(false);
            SetActiveToggle();
            //切换toggle的 group 属性可以激活        
            ControllToggle(false);

        });

        //点击不管全选还是部分选中，点击一次取消全部选择
        ButtonOff.transform.GetComponent<Button>().onClick.RemoveAllListeners();
        ButtonOff.transform.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            SetActiveToggle();
            BottomDelete.SetActive(false);
            ButtonOff.SetActive(false);
        });

        #endregion


        GetCacheList();

        loadPanel.gameObject.SetActive(false);
    }


    /// <summary>
    /// 激活按钮
    /// </summary>
    public static void OnClickEventReturnPanel()
    {
        // Returns without doing anything when the event has no subscribers.
        if (ReturnpanelEvent != null)
        {
            ReturnpanelEvent();
        }
    }

   
    #endregion

    /// <summary>
    /// 获取缓存列表
    /// </summary>
    public void GetCacheList()
    { 
        DirectoryInfo hisFolder = new DirectoryInfo(Util.DataPath + "resource");
        // A missing resource directory is treated the same as an empty one, which avoids an
        // exception from GetDirectories.
        DirectoryInfo[] folders = hisFolder.Exists ? hisFolder.GetDirectories() : new DirectoryInfo[0];
        if (folders.Length > 0)
        {
            emptyPanel.SetActive(false);
            AnalyseCollectData(folders);
        }
        else
        {
            // With no cached folders, the top delete button's listeners are removed, so pressing
            // it no longer enters edit mode.
            emptyPanel.SetActive(true);
            TopButtonDelete.GetComponent<Button>().onClick.RemoveAllListeners();
        }
    }

    //加载本地图片
    IEnumerator loadPic(string url, Image img)
    {
        WWW picWww = new WWW("file://" + url);
        yield return picWww;
        if (picWww.isDone)
        {
            img.sprite = UISprite.TextureToSprite(picWww.texture);
        }
    }

    //解析缓存数据 加载图片  
    private void AnalyseCollectData(DirectoryInfo[] dis)
    {
        #region 循环所有文件
        for (int i = 0; i < dis.Length; i++)
        {
            // The "expression" folder is skipped, and any other folder is listed only if it has an
            // image subfolder.
            if (dis[i].Name == "expression")
            {
                continue;
            }
            //读取下载好的资源
            if (Directory.Exists(Util.DataPath + "resource/" + dis[i].Name + "/image"))
            {
                ForlderDataModel forlderTemp = new ForlderDataModel();
                forlderTemp.ForlderName = dis[i].Name;
                // The display title and date come from the database record found by folder name,
                // not from the files in the folder.
                ForlderDataModel forlder = SqlManagerInstance.GetForlderInfos(forlderTemp);
                string ResourceName = forlder.ResourceName;
                GameObject newCollectButton = Instantiate(ButtonPrefab);
                newCollectButton.transform.name = dis[i].Name;
                // Passing false keeps the prefab's local layout values under the group instead of
                // preserving its world position.
                newCollectButton.transform.SetParent(ButtonGroup.transform, false);
                buttonArray.Add(newCollectButton);

                //按钮点击事件
                newCollectButton.GetComponent<Button>().onClick.AddListener(
                    delegate ()
                    {
                        // Clicking a row leaves edit mode: it reverses the animations, restores
                        // the top buttons and unticks every row.
                        doTween.DOPlayBackwards();
                        bottomDot.DOPlayBackwards();
                        TopButtonDelete.SetActive(true);
                        ButtonCanel.SetActive(false);

                        IsActiveSelect();
                        SetActiveToggle();

                        string tempItemID = newCollectButton.name;
                    }
                    );

                {
                    toggleArray.Add(newCollectButton.GetComponentInChildren<Toggle>().gameObject);
                    // Relies on the prefab's child order: child 0 holds the title text, child 1
                    // the date text and child 2 the cover image.
                    newCollectButton.transform.GetChild(0).GetComponent<Text>().text = ResourceName;
                    Text dateText = newCollectButton.transform.GetChild(1).gameObject.GetComponent<Text>();
                    dateText.text = forlder.UpdateTime;
                    Image img = newCollectButton.transform.GetChild(2).gameObject.GetComponent<Image>();

                    //增加toggle事件
                    newCollectButton.GetComponentInChildren<Toggle>().onValueChanged.AddListener(
                        delegate (bool P)
                        {
                            if (P)
                            {
                                BottomDelete.SetActive(true);

                            }
                            else
                            {
                                // When a toggle turns off, the code counts the toggles still on
                                // across all rows. For example, with three ticked and one unticked
                                // the count is 2 and the delete button stays visible, and
                                // unticking the last one gives 0 and hides it.
                                int toggleTemp = 0;
                                for (int j = 0; j < buttonArray.Count; j++)
                                {
                                    if (buttonArray[j].GetComponentInChildren<Toggle>().isOn == true)
                                    {
                                        toggleTemp++;
                                    }
                                }

                                if (toggleTemp == 0)
                                {
                                    BottomDelete.SetActive(false);
                                }
                                else
                                {
                                    BottomDelete.SetActive(true);
                                }

                            }
                        }
                        );
                    // Cover loading is asynchronous, so the row appears first and its image is
                    // filled in once the coroutine finishes.
                    StartCoroutine(loadPic(Util.DataPath + "resource/" + dis[i].Name + "/image/filmimg.jpg", img));

                    // Recomputes the group's height after each row is added, so the scroll area
                    // grows with the list.
                    UIGridPanel.UpdateHeight(ButtonGroup);
                }



            }


        }
        #endregion
    }

    /// <summary>
    /// 返回影视主面板
    /// </summary>
    private void ReturnEnterPriseRevealsItemInfoPanleView()
    {
        QuavaVan.Singleton<QuavaVan.ContextManager>.Instance.Pop();
    }



    /// <summary>
    /// 设置网络图片
    /// </summary>
    /// <param name="image"></param>
    /// <param name="url"></param>
    private void SetImage(Image image, string url, int count)
    {
        // count is the number of attempts left. For example, a start value of 3 with every request
        // failing sends three requests and then stops at 0.
        if (count <= 0)
        {
            return;
        }

        NetworkManagerInstance.SendGetType(url, null,
            (p) =>
            {
                HTTPResponse response = (HTTPResponse)p.Body;
                Texture2D texture = response.DataAsTexture2D;
                Sprite spriteFromTexture = UISprite.TextureToSprite(texture);
                image.sprite = spriteFromTexture;
            },
            (obj) =>
            {

                // The failure callback retries with the count reduced by one.
                SetImage(image, url, count -= 1);
            }
            );
    }


    /// <summary>
    /// 切换toggle组的激活状态
    /// </summary>
    /// <param name="isActive"></param>
    private void ControllToggle(bool isActive)
    {
        if (buttonArray.Count != 0)
        {
            for (int i = 0; i < buttonArray.Count; i++)
            {
                if (buttonArray[i] != null)
                {
                }
            }
        }
    }

    /// <summary>
    /// 取消选择状态
    /// </summary>
    public void SetActiveToggle()
    {
        if (buttonArray.Count != 0)
        {
            for (int i = 0; i < buttonArray.Count; i++)
            {
                if (buttonArray[i] != null)
                {
                    // Setting isOn raises each toggle's onValueChanged, so the listeners added in
                    // AnalyseCollectData update the bottom delete button as rows are unticked.
                    buttonArray[i].transform.GetComponentInChildren<Toggle>().isOn = false;
                }
            }
        }
    }


    /// <summary>
    /// 返回收藏界面
    /// </summary>
    public void RetureCollectView()
    {
        QuavaVan.Singleton<QuavaVan.ContextManager>.Instance.Pop();
    }




    /// <summary>
    /// 清除选中数据
    /// </summary>
    public void ClearData()
    {

        for (int i = 0; i < buttonArray.Count; i++)
        {
            // For each ticked row, the folder named after the button is deleted recursively and
            // the button is hidden. Every ticked row is then removed from buttonArray, whether or
            // not its folder existed.
            if (buttonArray[i].GetComponentInChildren<Toggle>().isOn)
            {
                //加入临时
                goTemp.Add(buttonArray[i].gameObject);

                if (Directory.Exists(Util.DataPath + "resource/" + buttonArray[i].name))
                {
                    Directory.Delete(Util.DataPath + "resource/" + buttonArray[i].name, true);
                    if (buttonArray.Count > 0)
                    {

                        buttonArray[i].gameObject.SetActive(false);
                    }
                }
            }

        }

        // Removal waits until after the first loop so the index i stays aligned with buttonArray
        // while that loop runs.
        for (int i = 0; i < goTemp.Count; i++)
        {
            buttonArray.Remove(goTemp[i]);
        }

        // After deletion the panel returns to its non-edit layout with all bottom buttons hidden.
        doTween.DOPlayBackwards();
        bottomDot.DOPlayBackwards();
        ButtonCanel.SetActive(false);
        TopButtonDelete.SetActive(true);
        BottomDelete.SetActive(false);
        ButtonOff.SetActive(false);
    }
    /// <summary>
    /// 选择全部
    /// </summary>
    public void SelectAll()
    {
        for (int i = 0; i < buttonArray.Count; i++)
        {
            if (buttonArray[i] != null)
            {
                // Each tick fires the toggle listener, which already shows the bottom delete
                // button. The buttons are also set visible explicitly so the deselect button
                // appears too.
                buttonArray[i].transform.GetComponentInChildren<Toggle>().isOn = true;
            }
        }
        BottomDelete.SetActive(true);
        ButtonOff.SetActive(true);
    }
    /// <summary>
    /// 取消全选
    /// </summary>  
    public void OnValueChangeToggle()
    {
    }


    /// <summary>
    /// 返回我的书籍
    /// </summary>
    private void BookInfoReturnMy()
    {
        QuavaVan.Singleton<QuavaVan.ContextManager>.Instance.Pop();
    }
}
