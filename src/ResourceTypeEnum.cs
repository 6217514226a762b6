/// <summary>
/// ResourceTable.ResourceTypeId：缓存文件的格式
/// </summary>
public enum ResourceTypeEnum
{
    png = 1,
    jpg = 2
}
