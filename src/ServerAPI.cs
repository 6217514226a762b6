public class ServerAPI
{
	public const string Url = "http://203.0.113.10:8087";

	public const string GET_CODE = Url + "/api/DazzleAPP/users/getcheckcode";
	public const string CHECK_CODE = Url + "/api/DazzleAPP/users/checkcheckcode";
	public const string USER_SIGN = Url + "/api/DazzleAPP/users/RegUser";
	public const string USER_LOGIN = Url + "/api/DazzleAPP/users/UserLogin";
	public const string CHANGE_PASSWORD = Url + "/api/DazzleAPP/users/ChangePassWord";
	public const string GETRESOURCE = Url + "/api/DazzleAPP/Resource/GetResourceById";
	public const string GET_MAIN_BANNER = Url + "/api/DazzleAPP/banner/getbannerlist";
	public const string GET_HOTPIC = Url + "/api/DazzleAPP/Recommend/GetrecommendPicForType";
	public const string GET_MOVIE_LIST = Url + "/api/DazzleAPP/movie/GetMovieList";
	public const string GET_MOVIE_INFO = Url + "/api/DazzleAPP/movie/GetMovieInfo";
	public const string GET_ENTERPRISE_LIST = Url + "/api/DazzleAPP/Company/GetCompanyList";
	public const string GET_ENTERPRISE_INFO = Url + "/api/DazzleAPP/Company/GetCompanyInfo";
	public const string GET_BOOK_INFO = Url + "/api/DazzleAPP/book/GetBookInfo";
	public const string GET_BOOK_LIST = Url + "/api/DazzleAPP/book/GetBooklist";
	public const string USER_LOGOUT = Url + "/api/DazzleAPP/users/UserLogout";
	public const string ADD_SC = Url + "/api/DazzleAPP/Users/AddUserSC";
	public const string GET_SC = Url + "/api/DazzleAPP/Users/GetUserSC";
	public const string CANCEL_SC = Url + "/api/DazzleAPP/Users/DeleteUserSC";
	public const string ADD_HISTORY = Url + "/api/dazzleapp/UserHistory/AddUserHistory";
	public const string Get_HISTORY = Url + "/api/dazzleapp/UserHistory/GetUserHistory";
	public const string GET_HISTORY_DELET = Url + "/api/DazzleAPP/UserHistory/DeleteUserHistory";
	public const string Set_SUGGEST = Url + "/api/dazzleapp/UserSuggest/SetUserSuggest";
	public const string GETSCEXIST = Url + "/api/DazzleAPP/Users/GetSCExist";
	public const string GETRESOURCE_RESOURCEID = Url + "/api/DazzleAPP/Resource/GetResource";

	// MyShow
	// Content
	public const string MYSHOW_CREAT_CONTENT = Url+"/api/DazzleAPP/UsersContent/AddMyContent";
	public const string MYSHOW_GET_EFFECT_LIST = Url+"/api/DazzleAPP/UsersContent/GetSceneList";
	public const string MYCREAT_GET_LIST = Url+ "/api/DazzleAPP/UsersContent/GetMyContentList";
	public const string MYINVIT_GET_LIST = Url+ "/api/DazzleAPP/UsersContent/GetReceuveContentList";
	public const string MYSHOW_GET_CONTENT_BY_CODE = Url+ "/api/DazzleAPP/UsersContent/GetMyContentByCode";

	public const string MYSHOW_CONTENT_ASSET_PATH = Url+"/Expression/";
	public const string MYSHOW_CONTENT_FILE_PATH = Url+"/resource/";
	
	// Other
	public const string CHECK_UPDATE = Url+"/api/dazzleapp/AppUpdate/CheckUpdate";
	public const string GET_SEARCH = Url+"/api/dazzleapp/Search/ResourceindistinctSerch";
	public const string MESSAGE_GET_REMIND = Url + "/api/dazzleapp/UserMessage/ReceiveMessage";
	public const string MESSAGE_GET_ONE = Url + "/api/dazzleapp/UserMessage/GetOneMessage";

	// Activity
	public const string ACTIVITY_GET_LIST = Url + "/api/DazzleAPP/UserActivity/GetActivityList";
	public const string ACTIVITY_GET_INFO = Url + "/api/DazzleAPP/UserActivity/GetActivityinfo";
	public const string ACTIVITY_GET_QUESTION = Url + "/api/DazzleAPP/UserActivity/GetActivityQuestion";
	public const string ACTIVITY_UPLOAD_PRIZE_INFO = Url + "/api/DazzleAPP/UserActivity/Addtakeprizeinfo";
}
