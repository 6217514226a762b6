/// <summary>
/// ResourceModleTable 的一行：资源所属模块
/// </summary>
public class ResourceModleTable
{
    public string Id { get; set; }

    /// <summary>
    /// ResourceModleId is stored separately from Id, and neither is checked here.
    /// </summary>
    public string ResourceModleId { get; set; }

    public string ResourceModleName { get; set; }

    public string IsDelete { get; set; }
}
