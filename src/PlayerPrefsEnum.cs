/// <summary>
/// PlayerPrefs keys; the key is the member's name (ToString()).
/// </summary>
public enum PlayerPrefsEnum
{
    // 账号
    User,
    UserID,
    UserType,
    UserPassword,
    ImageName,
    // 首次启动
    IsInit,
    chushihua,
    // 收藏、消息
    ShouCang,
    scid,
    type,
    img,
    messageID,
    BookID,
    BookName,
    // MyShow
    ContentId,
    XmlName,
    WenZi,
    EffectVideoUrl,
    MyShowEffect,
    MyShowPhotoUrl,
    MyShowRecordUrl,
    MyShowWenZi,
    MyShowContentTitle
}
