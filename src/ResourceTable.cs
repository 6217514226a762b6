/// <summary>
/// ResourceTable 的一行：缓存到本地的网络资源（图片等）
/// </summary>
public class ResourceTable
{
    public string Id { get; set; }

    public string ResourceId { get; set; }

    public string ResourceTypeId { get; set; }

    public string ResourceNetworkUrl { get; set; }

    public string ResourceLocationUrl { get; set; }

    /// <summary>
    /// These two ids match the key names in ResourceClassifyTable and ResourceModleTable, but
    /// nothing here enforces any link between them.
    /// </summary>
    public string ResourceClassifyId { get; set; }

    public string ResourceModleId { get; set; }

    public string IsDelete { get; set; }
}
