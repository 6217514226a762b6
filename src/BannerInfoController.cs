/*
 * Fills the home banner carousel's child Image slots, first from image files listed in the local
 * resource table and then from a server banner list whose pictures are downloaded, shown and saved
 * back to that table. GetBannerList asks the network manager for the list, and on code "000000"
 * AnalyzeBannerUri rebuilds the two slot-keyed maps and starts one download per entry.
 * DownloadBannerPics calls itself from its failure callback until its retry count runs out.
 * Whatever sprite lands in slot 0 is also copied to child 6. TypeButton takes a type string and an
 * id, pushes the matching detail panel and hooks that panel's return event to a handler that pops
 * the context stack.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets;
using Assets.SelfCreated.Scripts.Framework.Interfaces;
using Assets.SelfCreated.Scripts.Utility;
using LitJson;
using QuavaVan;
using UnityEngine;
using UnityEngine.UI;
using Assets.SelfCreated.Scripts.Framework.Core;
using BestHTTP;

public class BannerInfoController : ViewBase
{
    public Dictionary <int, string> dic = new Dictionary<int, string>();
    public Dictionary<int, string> dicbutton = new Dictionary<int, string>();
    public override void Begin()
    {
        // The cached images are shown first (each once its file is read); the network list then
        // overwrites slots as downloads arrive.
        StartCoroutine (LoadImage ());
        StartCoroutine (GetBannerList ());
    }

    /// <summary>
    /// 加载首页Banner轮播图
    /// </summary>
    IEnumerator LoadImage()
    {
        // Rows are matched to slots by list position, not by any id: the query keeps rows that are
        // not deleted and belong to the home classify, the home-banner module and the jpg type,
        // and row i goes to child i.
        List<ResourceTable> list =  SqlManagerInstance.GetTableInfos(new ResourceTable()
        {
            IsDelete = "0",
            ResourceClassifyId =Convert.ToInt32(ResourceClassifyEnum.首页).ToString(),
            ResourceModleId = Convert.ToInt32(ResourceModleEnum.首页Banner).ToString(),
            ResourceTypeId = Convert.ToInt32(ResourceTypeEnum.jpg).ToString()
        });
        for (int i = 0; i < list.Count; i++)
        {
            // A row whose file is missing is skipped, so that slot keeps its current sprite while
            // later rows still go to their own index.
            if (System.IO.File.Exists(list[i].ResourceLocationUrl))
            {
                // The file is read before its texture is taken; until then the texture is a placeholder.
                WWW www = new WWW("file://" + list[i].ResourceLocationUrl);
                yield return www;
                Sprite sp = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height),
                    new Vector2(0.5f, 0.5f));
                Image currentBannerImage =
                    this.gameObject.transform.GetChild(i).gameObject.GetComponent<Image>();
                currentBannerImage.sprite = sp;
                // Child 6 gets the same sprite as slot 0, in both this method and
                // DownloadBannerPics.
                if (i == 0)
                {
                    Image currentBannerImage1 =
                    this.gameObject.transform.GetChild(6).gameObject.GetComponent<Image>();
                    currentBannerImage1.sprite = sp;
                }
            }
        }
        // Waits one more frame and then ends the coroutine.
        yield return 0;
    }

    /// <summary>
    /// 获取Banner图列表
    /// </summary>
    IEnumerator GetBannerList()
    {

        // The request runs asynchronously, so this coroutine reaches yield break at once and the
        // callbacks run later.
        NetworkManagerInstance.SendGetBannerRequest(( obj)=>
        {

            HTTPResponse response = (HTTPResponse) obj.Body;
            JsonData json = JsonMapper.ToObject(response.DataAsText);
            string code = json["code"].ToString();
            string msg = json["msg"].ToString();
            object bannerData = json["data"];
            // Response codes other than these two are ignored, and "100223" only logs the server's
            // msg.
            switch (code)
            {
                case "000000":
                    Util.Log(response.DataAsText);
                    AnalyzeBannerUri(bannerData);

                    break;
                case "100223":
                    Util.LogError(msg);
                    break;
            }

        },(obj)=> 
        {

            Util.LogError("获取banner请求发送失败");
        });

        yield break;
    }

    public void GetList()
    {
        StartCoroutine(GetBannerList());
    }

    /// <summary>
    /// 解析Banner图列表的Uri
    /// </summary>
    private void AnalyzeBannerUri(object bannerData)
    {
        // Both maps are cleared first because Dictionary.Add throws on an existing key, so calling
        // GetList again does not fail on ids from the previous list; a repeated Id within one list
        // would still throw.
        dic.Clear();
        dicbutton.Clear();
        // Serializing and parsing again turns the plain object into JsonData that can be indexed
        // by position and key.
        JsonData data = JsonMapper.ToObject(JsonMapper.ToJson(bannerData));
        for (int i = 0; i < data.Count; i++)
        {
            List<string> uriList = new List<string>();
            Dictionary<int, List<string>> dic = new Dictionary<int, List<string>>();
            JsonData currentBanner = JsonMapper.ToObject(JsonMapper.ToJson(data[i]));

            string bannerImguri = currentBanner["BannerImgUri"].ToString();
            string bannerName = currentBanner["BannerName"].ToString();
            string id = currentBanner["Id"].ToString();
            string bannerid = currentBanner["BannerId"].ToString();
            string type = currentBanner["Type"].ToString();
            // Both maps are keyed by the slot the picture goes to (Id - 1, below); dic holds the
            // target type and dicbutton the target id used when the banner is tapped.
            this.dic.Add(Convert.ToInt32(id) - 1,type);
            this.dicbutton.Add(Convert.ToInt32(id) - 1,bannerid);

            // Id 1 maps to slot 0, so for example Id 3 goes to child 2.
            int bannerId = Convert.ToInt32(id) - 1;
            DownloadBannerPics(bannerId, bannerImguri,errorCount: 3);
        }
    }

    /// <summary>
    /// "1" opens the movie panel, "2" the enterprise panel and "3" the book panel, and any other
    /// type does nothing.
    /// </summary>
    public void TypeButton(string type, string infoId)
    {
        switch (type)
        {
            case "1":
                ContextManager.Instance.Push(MovieItemInfoPanleContext.Instance);
                // Removed first, so repeated taps keep a single handler on the static return event.
                MovieItemInfoPanleView.ReturnpanelMoiveEvent -= RetureCollectView;
                MovieItemInfoPanleView.ReturnpanelMoiveEvent += RetureCollectView;
                // An open panel is refreshed directly; otherwise the id is only stored in the
                // panel's static field.
                if (MovieItemInfoPanleView._instance != null)
                {
                    MovieItemInfoPanleView._instance.InitData(infoId);
                }
                else
                {
                    MovieItemInfoPanleView.movieId = infoId;
                }
                break;
            case "3":
                ContextManager.Instance.Push(BookItemInfoPanleContext.Instance);
                BookItemInfoPanleView.ReturnMinepanelEvent -= BookInfoReturnMy;
                BookItemInfoPanleView.ReturnMinepanelEvent += BookInfoReturnMy;
                if (BookItemInfoPanleView.instance != null)
                {
                    BookItemInfoPanleView.instance.InitData(infoId);
                }
                else
                {
                    // Unlike the other cases the id is parsed here, so a non-numeric id throws
                    // FormatException.
                    BookItemInfoPanleView.bookId = int.Parse(infoId);
                }
                break;
            case "2":
                ContextManager.Instance.Push(EnterPriseRevealsItemInfoPanleContext.Instance);
                ViewBase.ReturnpanelEvent -= ReturnEnterPriseRevealsItemInfoPanleView;
                ViewBase.ReturnpanelEvent += ReturnEnterPriseRevealsItemInfoPanleView;
                if (EnterPriseRevealsItemInfoPanleView._instance != null)
                {

                    EnterPriseRevealsItemInfoPanleView._instance.InitData(infoId);
                }
                else
                {
                    EnterPriseRevealsItemInfoPanleView.Id = infoId;
                }


                break;
        }
    }

    /// <summary>
    /// Each return handler pops once, undoing the Push made in TypeButton.
    /// </summary>
    private void RetureCollectView()
    {
        ContextManager.Instance.Pop();
    }

    private void BookInfoReturnMy()
    {
        ContextManager.Instance.Pop();
    }

    private void ReturnEnterPriseRevealsItemInfoPanleView()
    {
        ContextManager.Instance.Pop();
    }


    /// <summary>
    /// 下载Banner图片
    /// </summary>
    /// <param name="bannerId">图片对应Id</param>
    /// <param name="bannerUri">图片对应Uri</param>
    /// <param name="errorCount">失败时的重试次数</param>
    private  void DownloadBannerPics(int bannerId, string bannerUri, int errorCount)
    {
        // With the initial count of 3, the failure callbacks pass 2, 1 and then 0, so three
        // requests are made before this logs and stops.
        if (errorCount <= 0)
        {
            Util.LogError("图片下载失败：" + bannerUri);
            return;
        }
        NetworkManagerInstance.SendGetType(bannerUri, null, (obj) =>
        {
            HTTPResponse response = (HTTPResponse)obj.Body;
            // A response with no texture leaves the slot unchanged and is not retried.
            if (response.DataAsTexture2D != null)
            {
                
                Sprite sp = Sprite.Create(response.DataAsTexture2D, new Rect(0, 0, response.DataAsTexture2D.width, response.DataAsTexture2D.height),
                                new Vector2(0.5f, 0.5f));
                Image currentBannerImage =
                this.gameObject.transform.GetChild(bannerId).gameObject.GetComponent<Image>();
                currentBannerImage.sprite = sp;
                if (bannerId == 0)
                {
                    Image currentBannerImage1 =
                    this.gameObject.transform.GetChild(6).gameObject.GetComponent<Image>();
                    currentBannerImage1.sprite = sp;
                }

                // The JPG-encoded texture is saved under the file name taken from the URL, and
                // that same name is stored as ResourceLocationUrl, the path LoadImage later checks
                // with File.Exists; every save gets a new Guid.
                NetworkManagerInstance.SaveImage
                (Util.GetFileNameByUrl(bannerUri),
                    new ResourceTable()
                    {
                        IsDelete = "0",
                        ResourceClassifyId = Convert.ToInt32(ResourceClassifyEnum.首页).ToString(),
                        ResourceId = Guid.NewGuid().ToString(),
                        ResourceLocationUrl = Util.GetFileNameByUrl(bannerUri),
                        ResourceNetworkUrl = bannerUri,
                        ResourceModleId = Convert.ToInt32(ResourceModleEnum.首页Banner).ToString(),
                        ResourceTypeId = Convert.ToInt32(ResourceTypeEnum.jpg).ToString()
                    },
                response.DataAsTexture2D.EncodeToJPG());
            }
        }, (obj) =>
        {
            // The prefix decrement passes the already reduced count to the next attempt.
            DownloadBannerPics(bannerId, bannerUri, errorCount:--errorCount);
        });
    }

    
}
