/// <summary>
/// ResourceTypeTable 的一行：资源类型
/// </summary>
public class ResourceTypeTable
{
    public string Id { get; set; }

    /// <summary>
    /// Its name matches ResourceTable.ResourceTypeId, but no link between the two is enforced here.
    /// </summary>
    public string ResourceTypeId { get; set; }

    public string ResourceTypeName { get; set; }

    public string IsDelete { get; set; }
}
