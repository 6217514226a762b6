/*
 * Fills a movie detail panel from the server and lets the user favorite it. GetMovieInfo requests
 * the movie by id and passes the JSON data to APITEST on success code "000000". APITEST fills the
 * text fields, downloads the poster and two intro images, and stores the user and item ids in
 * PlayerPrefs. It then wires the favorite button to toggle between add and cancel requests.
 * Tbonclick opens a half-height web view and Sbonclick switches to the scanner scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.SelfCreated.Scripts.Framework.Interfaces;
using LitJson;
using Assets.SelfCreated.Scripts.Utility;
using BestHTTP;

public class MovieInfoBehaviours : UToWeb {


    private Button TicketButton;
    private Button SaomiaoButton;
    public Button ShoucangButton;

    public Text JieshaoText;
    public Text MignziText;
    public Text XingText;
    public Text YanyuanText;
    public Text RiqiText;
    public Text LeixingText;
    public Text ChangduText;

    public Image Jieshao1Image;
    public Image Jieshao2Image;
    public Image TupianImage;
    private Image ShibietuImage;

    /// <summary>
    /// Local favorite state: false means the next click adds a favorite, true means it cancels one.
    /// </summary>
    public bool issc;

    public static string movieId = null;

    void Awake()
    {
    }

	void Start () 
    {
        
        
    }
    /// <summary>
    /// 获取视频介绍
    /// </summary>
    public void GetMovieInfo(string movieId)
    {
        // The body is an HTTPResponse whose text is a JSON object with code, msg and data. Only
        // code "000000" reaches APITEST; other codes and the failure callback do nothing.
        NetworkManagerInstance.SendGetMovieInfoRequest(movieId, obj =>
        {
            HTTPResponse response = (HTTPResponse)obj.Body;
            
            JsonData data = JsonMapper.ToObject(response.DataAsText);
            string code = data["code"].ToString();
            string msg = data["msg"].ToString();
            object movieDetailinfo = data["data"];
            switch (code)
            {
                case "000000":
                    APITEST(movieDetailinfo);
                    break;
                default:
                    break;
            }

        }, obj =>
        {
        });
    }
    /// <summary>
    /// 获取视频信息接口
    /// </summary>
    public void APITEST(object movieInfo)
    {
        // Round-trips the data object through JSON text so it can be indexed by key. Every key
        // read below is expected in the movie object.
        JsonData movieobj = JsonMapper.ToObject(JsonMapper.ToJson(movieInfo));
        // Under key User, SignBehaviours.PhoneLogin stores the server's Userid, so this is the
        // logged-in user's id, or an empty value if nobody has logged in.
        string userid = PlayerPrefs.GetString(PlayerPrefsEnum.User.ToString());
        // Item type "1" equals ModuleType.MovieModule and is sent as the type in the add and
        // cancel favorite requests.
        string type = "1";
        Util.Log(movieobj["id"].ToString()+movieobj["movieimg"].ToString()+movieobj["moviename"].ToString());
        string scid = movieobj["id"].ToString();
        string img = movieobj["movieimg"].ToString();
        string name = movieobj["moviename"].ToString();
        string movieabstract = movieobj["movieabstract"].ToString();
        string imgpath1 = movieobj["playabstract1"].ToString();
        string imgpath2 = movieobj["playabstract2"].ToString();
        string date = movieobj["moviedate"].ToString();
        string actor = movieobj["movieactor"].ToString();
        string stars = movieobj["moviestars"].ToString();
        string movieType = movieobj["movietype"].ToString();
        string Length = movieobj["movielong"].ToString();
        // Records the current user, type, item id and image under fixed PlayerPrefs keys. Save
        // writes them to disk before the UI is filled.
        PlayerPrefs.SetString(PlayerPrefsEnum.User.ToString(), userid);
        PlayerPrefs.SetString(PlayerPrefsEnum.type.ToString(), type);
        PlayerPrefs.SetString(PlayerPrefsEnum.scid.ToString(), scid);
        PlayerPrefs.SetString(PlayerPrefsEnum.img.ToString(), img);
        PlayerPrefs.Save();
        RiqiText.text = date;
        YanyuanText.text = actor;
        XingText.text = stars;
        LeixingText.text = movieType;
        ChangduText.text = Length;
        MignziText.text = name;
        JieshaoText.text = movieabstract;
        // Each image download is independent and has no failure callback. Its success handler
        // turns the response texture into a sprite for one Image, so the images can appear in any
        // order.
        NetworkManagerInstance.SendGetType(imgpath2, null, message =>
        {
            HTTPResponse res = (HTTPResponse)message.Body;

            Jieshao2Image.sprite = UISprite.TextureToSprite(res.DataAsTexture2D);

        }, null);
        NetworkManagerInstance.SendGetType(imgpath1, null, message =>
        {
            HTTPResponse res = (HTTPResponse)message.Body;

            Jieshao1Image.sprite = UISprite.TextureToSprite(res.DataAsTexture2D);


        }, null);
        NetworkManagerInstance.SendGetType(img, null, message =>
        {
            HTTPResponse res = (HTTPResponse)message.Body;
            Texture2D texture2d = res.DataAsTexture2D;
            TupianImage.sprite = UISprite.TextureToSprite(texture2d);
        }, null);

        NetworkManagerInstance.SendGetType(img, null, message =>
        {
            HTTPResponse response = (HTTPResponse)message.Body;
            Texture2D texture2d = response.DataAsTexture2D;


        }, null);

        // Clearing first keeps repeated APITEST calls from stacking several handlers, which would
        // send several requests per click.
        ShoucangButton.onClick.RemoveAllListeners();
        ShoucangButton.onClick.AddListener(() =>
        {
            // The request chosen depends only on issc. The flag flips as soon as the request is
            // sent, not when the server replies, so the next click sends the opposite request
            // whatever the server answered.
            if (!issc)
            {
                NetworkManagerInstance.SendAddSCRequest(userid, type, scid, img, name,
                obj =>
                {
                    HTTPResponse response = (HTTPResponse)obj.Body;
                    Util.Log(response.DataAsText);
                    JsonData data = JsonMapper.ToObject(response.DataAsText);
                    string code = data["code"].ToString();
                    string msg = data["msg"].ToString();
                    // The server's msg is shown in a dialog for every code; the code only decides
                    // whether it is logged as info or as an error.
                    PanelManagerInstance.ShowSingleDialoge(msg, null);
                    switch (code)
                    {
                        case "000000":
                            Util.Log(msg);
                            break;
                        default:
                            Util.LogError(msg);
                            break;
                    }
                }, null);
                issc = true;
            }
            else
            {
                NetworkManagerInstance.SendCancelSCRequest(userid, type, scid,
                    message =>
                {
                    HTTPResponse response = (HTTPResponse)message.Body;
                    Util.Log(response.DataAsText);
                    JsonData data = JsonMapper.ToObject(response.DataAsText);
                    string code = data["code"].ToString();
                    string msg = data["msg"].ToString();
                    PanelManagerInstance.ShowSingleDialoge(msg, null);

                }, null);
                issc = false;
            }


        });
    }

    public void Tbonclick()
    {
        ReceivedWebMessage += new UnityReceivedWebMessageDelegate(MyWebTest_ReceivedWebMessage);

        // make the webview's height to half of screen height
        int height = (int)(UniWebViewHelper.screenHeight * 0.5f);
        // For example, a screen height of 1334 gives a third component of 667, and the other three
        // components are a fixed 5.
        screenMargin = new Quaternion(5, 5, height, 5);
        InitWebview();

        // Loads the fixed index page under the server's web root, with the query sb=0.
        ShowWebview(ServerAPI.WebUrl + "/index.html?sb=0");
    }
    void MyWebTest_ReceivedWebMessage(UniWebView webview, UniWebViewMessage message)
    {
    }

    public void Sbonclick()
    {
        // Same scene name as SceneName.VideoScannerImageForiPhone.
        Application.LoadLevel("VideoScanner");
        
    }

    void Update()
    {
        // Runs every frame, so while RiqiText is unassigned this logs once per frame.
        if (RiqiText==null)
        {
            Debug.Log("是谁？");
        }
    }
}
