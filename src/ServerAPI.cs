/// <summary>
/// Builds the absolute URL for every server endpoint the app uses, all from one base address that
/// is chosen once, when the class is first used. The base is the GOTOSEE_SERVER environment
/// variable when it is set, and a built-in default otherwise. Each endpoint is just that base
/// joined to a fixed path, so nothing here sends a request. Static initializers run in textual
/// order, so Url must stay declared above every field that reads it; otherwise those fields would
/// see null and hold bare paths.
/// </summary>
public class ServerAPI
{
	// GOTOSEE_SERVER overrides the server address
	public static readonly string Url = System.Environment.GetEnvironmentVariable("GOTOSEE_SERVER") ?? "http://203.0.113.10:8087";
	// the web pages and upload callbacks (once on port 8082) are served by the same host
	public static readonly string WebUrl = Url;

	/// <summary>
	/// Every path starts with a slash and is appended to the base as it is, so an override ending
	/// in "/" would give "//api/..." in every endpoint.
	/// </summary>
	public static readonly string GET_CODE = Url + "/api/DazzleAPP/users/getcheckcode";
	public static readonly string CHECK_CODE = Url + "/api/DazzleAPP/users/checkcheckcode";
	public static readonly string USER_SIGN = Url + "/api/DazzleAPP/users/RegUser";
	public static readonly string USER_LOGIN = Url + "/api/DazzleAPP/users/UserLogin";
	public static readonly string CHANGE_PASSWORD = Url + "/api/DazzleAPP/users/ChangePassWord";
	public static readonly string GETRESOURCE = Url + "/api/DazzleAPP/Resource/GetResourceById";
	public static readonly string GET_MAIN_BANNER = Url + "/api/DazzleAPP/banner/getbannerlist";
	public static readonly string GET_HOTPIC = Url + "/api/DazzleAPP/Recommend/GetrecommendPicForType";
	public static readonly string GET_MOVIE_LIST = Url + "/api/DazzleAPP/movie/GetMovieList";
	public static readonly string GET_MOVIE_INFO = Url + "/api/DazzleAPP/movie/GetMovieInfo";
	public static readonly string GET_ENTERPRISE_LIST = Url + "/api/DazzleAPP/Company/GetCompanyList";
	public static readonly string GET_ENTERPRISE_INFO = Url + "/api/DazzleAPP/Company/GetCompanyInfo";
	public static readonly string GET_BOOK_INFO = Url + "/api/DazzleAPP/book/GetBookInfo";
	public static readonly string GET_BOOK_LIST = Url + "/api/DazzleAPP/book/GetBooklist";
	public static readonly string USER_LOGOUT = Url + "/api/DazzleAPP/users/UserLogout";
	public static readonly string ADD_SC = Url + "/api/DazzleAPP/Users/AddUserSC";
	public static readonly string GET_SC = Url + "/api/DazzleAPP/Users/GetUserSC";
	public static readonly string CANCEL_SC = Url + "/api/DazzleAPP/Users/DeleteUserSC";
	public static readonly string ADD_HISTORY = Url + "/api/dazzleapp/UserHistory/AddUserHistory";
	public static readonly string Get_HISTORY = Url + "/api/dazzleapp/UserHistory/GetUserHistory";
	public static readonly string GET_HISTORY_DELET = Url + "/api/DazzleAPP/UserHistory/DeleteUserHistory";
	public static readonly string Set_SUGGEST = Url + "/api/dazzleapp/UserSuggest/SetUserSuggest";
	public static readonly string GETSCEXIST = Url + "/api/DazzleAPP/Users/GetSCExist";
	public static readonly string GETRESOURCE_RESOURCEID = Url + "/api/DazzleAPP/Resource/GetResource";

	// MyShow
	// Content
	public static readonly string MYSHOW_CREAT_CONTENT = Url+"/api/DazzleAPP/UsersContent/AddMyContent";
	/// <summary>
	/// Like every field here, this value is fixed when the type initializes, so changing
	/// GOTOSEE_SERVER later in the same process leaves it unchanged.
	/// </summary>
	public static readonly string MYSHOW_GET_EFFECT_LIST = Url+"/api/DazzleAPP/UsersContent/GetSceneList";
	public static readonly string MYCREAT_GET_LIST = Url+ "/api/DazzleAPP/UsersContent/GetMyContentList";
	public static readonly string MYINVIT_GET_LIST = Url+ "/api/DazzleAPP/UsersContent/GetReceuveContentList";
	public static readonly string MYSHOW_GET_CONTENT_BY_CODE = Url+ "/api/DazzleAPP/UsersContent/GetMyContentByCode";

	/// <summary>
	/// These two end with a slash, so appending a relative name such as a.png gives Url +
	/// "/resource/a.png" with no separator to add.
	/// </summary>
	public static readonly string MYSHOW_CONTENT_ASSET_PATH = Url+"/Expression/";
	public static readonly string MYSHOW_CONTENT_FILE_PATH = Url+"/resource/";
	
	// Other
	public static readonly string CHECK_UPDATE = Url+"/api/dazzleapp/AppUpdate/CheckUpdate";
	public static readonly string GET_SEARCH = Url+"/api/dazzleapp/Search/ResourceindistinctSerch";
	public static readonly string MESSAGE_GET_REMIND = Url + "/api/dazzleapp/UserMessage/ReceiveMessage";
	public static readonly string MESSAGE_GET_ONE = Url + "/api/dazzleapp/UserMessage/GetOneMessage";

	// Activity
	public static readonly string ACTIVITY_GET_LIST = Url + "/api/DazzleAPP/UserActivity/GetActivityList";
	/// <summary>
	/// Each value holds only scheme, host and path; any query string or request body has to be
	/// added by whoever builds the request.
	/// </summary>
	public static readonly string ACTIVITY_GET_INFO = Url + "/api/DazzleAPP/UserActivity/GetActivityinfo";
	public static readonly string ACTIVITY_GET_QUESTION = Url + "/api/DazzleAPP/UserActivity/GetActivityQuestion";
	public static readonly string ACTIVITY_UPLOAD_PRIZE_INFO = Url + "/api/DazzleAPP/UserActivity/Addtakeprizeinfo";
}
