/// <summary>
/// 服务器资源类型，数值即请求 GetResourceById 的 resourcetype
/// </summary>
public enum ResourceType
{
    IMAGE = 1,
    SHORT_IMAGE = 2,
    VERTICAL_IMAGE = 3,
    PART_IMAGE = 4,
    VIDEO = 5,
    ALPHA_VIDEO = 6,
    ALPHA_IMAGE = 7,
    ASSETBUNDLE = 8,
    MP3 = 9,
    DAT_XML = 10,
    ConfigXML = 11
}
