/// <summary>
/// ShareSDK 授权信息（GetAuthInfo）中第三方登录用到的字段
/// </summary>
public class UserInfoModel
{
    public string userID;

    public string userName;

    public string userIcon;
}
