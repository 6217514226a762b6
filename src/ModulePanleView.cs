/*
 * Fills a list for one module when the panel finishes entering from the right. Movies come from
 * the shared GetMovieListInfo object, polled by a coroutine; the other three modules ask the
 * server and parse the reply in AnalyseList. Each row is a copy of the Item template named by its
 * id, its cover is fetched separately, and a click opens that module's detail page through
 * OpenItem.
 */
using System.Collections;
using Assets.SelfCreated.Scripts.Framework.Core;
using Assets.SelfCreated.Scripts.Framework.Interfaces;
using Assets.SelfCreated.Scripts.Utility;
using BestHTTP;
using LitJson;
using QuavaVan;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 影视、企业风采、图书、活动四个模块的列表界面：moduleType 为 ModuleType 的编号。
/// </summary>
public class ModulePanleView : View
{
    public string moduleType;

    //列表项模板
    public GameObject Item;

    public Transform List;

    /// <summary>
    /// Every module asks for page 1 only, with up to 20 entries.
    /// </summary>
    private const int pageSize = 20;

    /// <summary>
    /// The array is indexed by the module number, and index 0 is never used. Index 3 gives "book",
    /// so book rows read bookname and bookimg.
    /// </summary>
    private static readonly string[] prefixes = { null, "movie", "company", "book", "activity" };

    public void ReturnMainPanel()
    {
        ContextManager.Instance.Pop();
    }

    public override void OnRightEnterComplete()
    {
        // Old rows are removed first, so entering the panel again does not duplicate the list.
        Util.ClearChild(List);
        switch (moduleType)
        {
            case ModuleType.MovieModule:
                StartCoroutine(GetMovieList());
                break;
            case ModuleType.EnterPriseRevealsModule:
                NetworkManagerInstance.SendGetEnterpriseListRequest(1, pageSize, AnalyseList);
                break;
            case ModuleType.BookModule:
                NetworkManagerInstance.SendGetBookListRequest(1, pageSize, AnalyseList);
                break;
            case ModuleType.ActivityModule:
                NetworkManagerInstance.SendGetActivityList(AnalyseList);
                break;
        }
    }

    //影视列表由 GetMovieListInfo 获取，等它的列表填好
    IEnumerator GetMovieList()
    {
        var movieList = GetMovieListInfo.GetInstance();
        // The names are cleared first because a non-empty list is the only sign that the reply has
        // arrived.
        movieList.MovieNameList.Clear();
        movieList.GetMovieList(1, pageSize);
        // This polls once a frame. The id and image lists are read at the same indexes, so they
        // must be filled together with the names.
        while (movieList.MovieNameList.Count == 0)
        {
            yield return null;
        }
        for (int i = 0; i < movieList.MovieNameList.Count; i++)
        {
            AddItem(movieList.MovieResourceIdList[i], movieList.MovieNameList[i], movieList.MovieImageUrlList[i]);
        }
        ShowLoaded();
    }

    void AnalyseList(IMessage message)
    {
        HTTPResponse response = (HTTPResponse)message.Body;
        JsonData json = JsonMapper.ToObject(response.DataAsText);
        // Only code 000000 fills the list. Any other reply is logged, and ShowLoaded is not
        // called.
        string code = json["code"].ToString();
        switch (code)
        {
            case "000000":
                // data is written back to text and parsed again, giving a standalone list to
                // index.
                JsonData list = JsonMapper.ToObject(JsonMapper.ToJson(json["data"]));
                string prefix = prefixes[Util.Int(moduleType)];
                for (int i = 0; i < list.Count; i++)
                {
                    AddItem(list[i]["id"].ToString(), list[i][prefix + "name"].ToString(), list[i][prefix + "img"].ToString());
                }
                ShowLoaded();
                break;
            default:
                Util.LogError(response.DataAsText);
                break;
        }
    }

    //关闭进入模块时的加载提示
    void ShowLoaded()
    {
        ViewBase.TipsDictionary["TipsName"] = "loadPanel";
        ViewBase.TipsDictionary["ContentText"] = "加载完成";
        TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary);
    }

    void AddItem(string id, string itemName, string img)
    {
        GameObject item = Instantiate(Item);
        item.name = id;
        item.transform.SetParent(List);
        item.SetActive(true);
        item.transform.FindChild("Name").GetComponent<Text>().text = itemName;
        Image cover = item.GetComponent<Image>();
        // The cover arrives later through its own request. The callback captures this row's Image,
        // so each reply lands on its own row.
        NetworkManagerInstance.SendGetType(ServerAPI.Url + img, null, res =>
        {
            cover.sprite = UISprite.TextureToSprite(((HTTPResponse)res.Body).DataAsTexture2D);
        });
        // id is a parameter, so each row's listener keeps its own value.
        item.GetComponent<Button>().onClick.AddListener(() => { OpenItem(id); });
    }

    //按模块打开详情页，同 HotItmeController
    void OpenItem(string id)
    {
        // Each case pushes the detail context, then hands over the id: straight to InitData when
        // the view already exists, otherwise into the view's static field. Books first turn the id
        // into a number with Util.Int.
        switch (moduleType)
        {
            case ModuleType.MovieModule:
                ContextManager.Instance.Push(MovieItemInfoPanleContext.Instance);
                if (MovieItemInfoPanleView._instance != null)
                {
                    MovieItemInfoPanleView._instance.InitData(id);
                }
                else
                {
                    MovieItemInfoPanleView.movieId = id;
                }
                break;
            case ModuleType.EnterPriseRevealsModule:
                ContextManager.Instance.Push(EnterPriseRevealsItemInfoPanleContext.Instance);
                if (EnterPriseRevealsItemInfoPanleView._instance != null)
                {
                    EnterPriseRevealsItemInfoPanleView._instance.InitData(id);
                }
                else
                {
                    EnterPriseRevealsItemInfoPanleView.Id = id;
                }
                break;
            case ModuleType.BookModule:
                ContextManager.Instance.Push(BookItemInfoPanleContext.Instance);
                if (BookItemInfoPanleView.instance != null)
                {
                    BookItemInfoPanleView.instance.InitData(Util.Int(id));
                }
                else
                {
                    BookItemInfoPanleView.bookId = Util.Int(id);
                }
                break;
            case ModuleType.ActivityModule:
                ContextManager.Instance.Push(ActivityItemInfoPanleContext.Instance);
                if (ActivityItemInfoPanleView._instance != null)
                {
                    ActivityItemInfoPanleView._instance.InitData(id);
                }
                else
                {
                    ActivityItemInfoPanleView.movieId = id;
                }
                break;
        }
    }
}
