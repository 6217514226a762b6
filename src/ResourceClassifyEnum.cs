/// <summary>
/// ResourceTable.ResourceClassifyId：资源分类
/// </summary>
public enum ResourceClassifyEnum
{
    首页 = 1
}
