/// <summary>
/// 详情页的收藏：进入页面时记下当前条目，离开页面时按最终状态通知服务器添加或取消收藏
/// </summary>
public class GetMovieSC
{
    /// <summary>
    /// One shared instance, but the entry fields are static, so the last SetShouCangInfo call
    /// decides which entry AddSC and RemoveSC act on.
    /// </summary>
    public static readonly GetMovieSC Instance = new GetMovieSC();

    static string userId;
    /// <summary>
    /// 收藏类型：1影视，2企业，3图书，4活动
    /// </summary>
    static string scType;
    static string scImg;
    static string scId;
    static string scName;

    public static void SetShouCangInfo(string userid, string type, string img, string id, string name)
    {
        userId = userid;
        scType = type;
        scImg = img;
        scId = id;
        scName = name;
    }

    public void AddSC()
    {
        NetworkManager network = Main.GetManager<NetworkManager>();
        // 未登录（游客）或还没有条目时不发送
        if (network == null || string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(scId))
        {
            return;
        }
        network.SendAddSCRequest(userId, scType, scId, scImg, scName);
    }

    public void RemoveSC()
    {
        NetworkManager network = Main.GetManager<NetworkManager>();
        if (network == null || string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(scId))
        {
            return;
        }
        // Cancelling sends only the user, type and id, while adding also sends the image and name.
        network.SendCancelSCRequest(userId, scType, scId);
    }
}
