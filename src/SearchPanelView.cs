/*
 * A search page whose input triggers a search request for the trimmed keyword. Each reply builds
 * one result row per item under the "searchInfo" child, from a prefab loaded in Start, or shows
 * the "noSearch" hint when there are no items. Each row shows a title and a cover image, and
 * clicking it pushes a movie, book or company detail page with the row's id. Start must run before
 * any search, because it sets the prefab and container fields. When the page finishes sliding out,
 * the rows and the search text are cleared.
 */
using UnityEngine;
using System.Collections;
using Assets.SelfCreated.Scripts.Framework.Interfaces;
using Assets.SelfCreated.Scripts.Framework.Core;
using Assets.SelfCreated.Scripts.Utility;
using System.Collections.Generic;
using LitJson;
using System;
using UnityEngine.UI;
using BestHTTP;
using QuavaVan;

public class SearchPanelView : View
{
    /// <summary>
    /// Row prefab loaded from Resources in Start; one copy is instantiated per result item.
    /// </summary>
    private GameObject buttonText;

    /// <summary>
    /// Parent of all result rows; it is emptied on blank input, before every new request, and when
    /// the page exits.
    /// </summary>
    private GameObject buttonGroup;

    /// <summary>
    /// Hint object that is shown for an empty successful reply and hidden when rows are built.
    /// </summary>
    private GameObject noSearch;

    /// <summary>
    /// 搜索输入框
    /// </summary>
    public InputField wordInput;

    public delegate void ReturnPanel();

    /// <summary>
    /// The event is static, so its subscribers are shared by every instance of this view and stay
    /// attached until removed.
    /// </summary>
    public static event ReturnPanel ReturnMinepanelEvent;

    public void ReturnMainPanel()
    {

        ContextManager.Instance.Pop();
    }
    void Start()
    {

        // The prefab and both children are looked up once here, and every later search reuses
        // them.
        buttonText = Resources.Load<GameObject>("View/SearchPanle/ButtonText");
        buttonGroup = transform.FindChild("searchInfo").gameObject;
        noSearch = transform.FindChild("noSearch").gameObject;
    }
    /// <summary>
    /// Input focus is set only after the entering transition completes.
    /// </summary>
    public override void OnRightEnterComplete()
    {
        wordInput.Select();
    }
    /// <summary>
    /// The event is raised only when a handler is attached; with none attached the call does
    /// nothing.
    /// </summary>
    public static void OnClickEventReturnPanel()
    {
        if (ReturnMinepanelEvent != null)
        {
            ReturnMinepanelEvent();
        }
    }
    public override void OnRightExitComplete()
    {

        Util.ClearChild(buttonGroup.transform);

        // The InputField on the "SearchText" child is emptied, so the next visit starts with no
        // keyword.
        transform.FindChild("SearchText").GetComponent<InputField>().text = string.Empty;
    }
    /// <summary>
    /// 当搜索文本改变的时候
    /// </summary>
    public void ChangeValumText(string text)
    {
        // Trimming makes whitespace-only input count as empty, which only clears the rows and
        // sends no request.
        text = text.Trim();
        if (string.IsNullOrEmpty(text))
        {
            Util.ClearChild(buttonGroup.transform);
        }
        else
        {
            // Old rows are cleared before the request; a slow reply for an earlier keyword is
            // dropped, so it cannot add rows next to newer ones.
            Util.ClearChild(buttonGroup.transform);
            NetworkManagerInstance.GetSearch(text, res =>
            {
                if (text != wordInput.text.Trim()) return;
                // The reply body is parsed as JSON with "code", "msg" and "data" fields, and only
                // "code" chooses the branch.
                HTTPResponse response = (HTTPResponse)res.Body;
                JsonData json = JsonMapper.ToObject(response.DataAsText);
                String code = json["code"].ToString();
                String msg = json["msg"].ToString();
                var data = json["data"];
                switch (code)
                {
                    case "000000":
                        {
                            Util.Log("获取成功" + response.DataAsText);
                            // A data field that is empty, null or an empty list shows the "no result"
                            // hint instead of rows.
                            if (data != null && data.IsArray && data.Count > 0)
                            {
                                noSearch.gameObject.SetActive(false);
                                AnalyseCollectData(data);
                            }
                            else
                            {
                                noSearch.gameObject.SetActive(true);
                            }
                            break;
                        }
                    // For any code other than "000000", the raw reply is only logged, so the rows
                    // stay cleared and the hint keeps its last state.
                    default:
                        Util.LogError(response.DataAsText);
                        break;
                }
            });
        }
    }
    /// <summary>
    /// Creates one row from the prefab and names it with the given text, which the click handlers
    /// later read back as the item id.
    /// </summary>
    public GameObject UIListPosition(GameObject buttonPraba, GameObject parent, String name)
    {
        var buttonImage = Instantiate(buttonPraba);
        buttonImage.name = name;
        buttonImage.transform.SetParent(parent.transform);
        RectTransform buttonrect = buttonImage.GetComponent<RectTransform>();
        // After SetParent the row's size, local position and scale are set explicitly, to 1x1,
        // zero and one.
        buttonrect.sizeDelta = new Vector2(1, 1);
        buttonrect.localPosition = Vector3.zero;
        buttonrect.localScale = Vector3.one;

        return buttonImage;
    }
    private void AnalyseCollectData(object resData)
    {
        // The data is round-tripped through JSON text to get an indexable JsonData list, and each
        // item is reparsed the same way.
        JsonData list = JsonMapper.ToObject(JsonMapper.ToJson(resData));
        for (int i = 0; i < list.Count; i++)
        {
            JsonData item = JsonMapper.ToObject(JsonMapper.ToJson(list[i]));
            string title = item["referencename"].ToString();
            string referenceID = item["referenceid"].ToString();
            string type = item["referencetype"].ToString();
            string url = item["referenceimg"].ToString();
            // The row's GameObject name holds referenceid, and every click branch takes the id
            // from newCollectButton.name.
            GameObject newCollectButton = UIListPosition(buttonText, buttonGroup, referenceID);
            // The cache file path is derived from the image URL, so one cover URL maps to one
            // local file.
            string localPath = Util.GetFileNameByUrl(url);

            newCollectButton.transform.FindChild("Image/Text").GetComponent<Text>().text = title;

            // The cover loads from the local file when it exists, otherwise from the URL with up
            // to two retries, and is saved for the next time.
            if (!System.IO.File.Exists(localPath))
            {
                // SetImage fills the sprite from the network, while LoadDate downloads the same
                // URL again to save it at localPath for later searches.
                SetImage(newCollectButton.transform.FindChild("Button").GetComponent<Image>(), url, 2);
                StartCoroutine(LoadDate(url, localPath));
            }
            else
            {
                StartCoroutine(GetLocaImage("file://" + localPath, newCollectButton.transform.FindChild("Button").GetComponent<Image>()));
            }

            // type and newCollectButton are declared inside the loop, so each row's handler keeps
            // its own values.
            newCollectButton.transform.FindChild("Button").GetComponent<Button>().onClick.AddListener(() =>
            {
                switch (type)
                {
                    case "1":
                        {
                            // Removed first, so repeated opens keep a single handler.
                            MovieItemInfoPanleView.ReturnpanelMoiveEvent -= RetureSearchView;
                            MovieItemInfoPanleView.ReturnpanelMoiveEvent += RetureSearchView;
                            ContextManager.Instance.Push(MovieItemInfoPanleContext.Instance);

                            // A live detail view is loaded straight away; otherwise the id goes
                            // into the view's static field instead.
                            if (MovieItemInfoPanleView._instance != null)
                            {
                                MovieItemInfoPanleView._instance.InitData(newCollectButton.name);
                            }
                            else
                            {
                                MovieItemInfoPanleView.movieId = newCollectButton.name;

                            }

                            //在videoInfo界面获取toast 内容
                            ViewBase.TipsDictionary["TipsName"] = "loadPanel";
                            // The "loadPanel" tip is shown after the detail context is pushed.
                            TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary, null, null, null, null);
                            break;
                        }
                    case "3":
                        {
                            // For books the context is pushed before the return handler is
                            // attached, which is the reverse of the movie branch.
                            ContextManager.Instance.Push(BookItemInfoPanleContext.Instance);
                            BookItemInfoPanleView.ReturnMinepanelEvent -= BookInfoReturn;
                            BookItemInfoPanleView.ReturnMinepanelEvent += BookInfoReturn;

                            if (BookItemInfoPanleView.instance != null)
                            {

                                BookItemInfoPanleView.instance.InitData(newCollectButton.name);
                            }
                            else
                            {
                                // The book id is parsed as an int, so a non-numeric referenceid
                                // throws a FormatException here.
                                BookItemInfoPanleView.bookId = int.Parse(newCollectButton.name);

                            }


                            ViewBase.TipsDictionary["TipsName"] = "loadPanel";
                            TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary, null, null, null, null);

                            break;
                        }
                    case "2":
                        {
                            ContextManager.Instance.Push(EnterPriseRevealsItemInfoPanleContext.Instance);
                            // This subscribes to the shared ViewBase event, and removing the
                            // handler first keeps a single copy across repeated clicks.
                            ViewBase.ReturnpanelEvent -= CompanyInfoReturn;
                            ViewBase.ReturnpanelEvent += CompanyInfoReturn;


                            if (EnterPriseRevealsItemInfoPanleView._instance != null)
                            {

                                EnterPriseRevealsItemInfoPanleView._instance.InitData(newCollectButton.name);
                            }
                            else
                            {
                                EnterPriseRevealsItemInfoPanleView.Id = newCollectButton.name;

                            }


                            ViewBase.TipsDictionary["TipsName"] = "loadPanel";
                            TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary, null, null, null, null);

                            break;
                        }
                    // Types other than "1", "2" and "3" make the row do nothing when clicked.
                    default:

                        break;

                }
            });


        }

    }
    void CompanyInfoReturn()
    {
        ContextManager.Instance.Pop();
    }
    /// <summary>
    /// Each failure calls SetImage again with count - 1, so a start count of 2 allows at most three
    /// requests (2, 1, 0) before giving up.
    /// </summary>
    private void SetImage(Image image, string url, int count)
    {
        NetworkManagerInstance.SendGetType(url, null, res =>
        {
            HTTPResponse response = (HTTPResponse)res.Body;
            Debug.Log(response.Data.Length);
            Texture2D tex = response.DataAsTexture2D;
            Debug.Log(tex.width);
            Sprite sp = UISprite.TextureToSprite(tex);
            image.sprite = sp;
        }, obj =>
        {
            if (count > 0)
            {
                SetImage(image, url, count - 1);
            }
        });

    }
    IEnumerator GetLocaImage(string path, Image image)
    {
        WWW www = new WWW(path);
        yield return www;
        Texture2D tx2d = www.texture;
        Sprite sp = UISprite.TextureToSprite(tx2d);
        image.sprite = sp;
    }
    /// <summary>
    /// Downloads the URL and writes its bytes to localPath, so the next search for this item takes
    /// the local-file branch.
    /// </summary>
    IEnumerator LoadDate(string url, string localPath)
    {
        WWW www = new WWW(url);

        yield return www;

        if (www.isDone)
        {

            System.IO.File.WriteAllBytes(localPath, www.bytes);
        }

        Debug.Log("完成");

    }
    void BookInfoReturn()
    {
        ContextManager.Instance.Pop();
    }
    void RetureSearchView()
    {

        ContextManager.Instance.Pop();
    }
}
