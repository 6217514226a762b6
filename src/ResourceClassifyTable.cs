/// <summary>
/// ResourceClassifyTable 的一行：资源分类
/// </summary>
public class ResourceClassifyTable
{
    public string Id { get; set; }

    public string ResourceClassifyId { get; set; }

    public string ResourceClassName { get; set; }

    /// <summary>
    /// IsDelete is stored as text like the other columns, and this class does not interpret it.
    /// </summary>
    public string IsDelete { get; set; }
}
