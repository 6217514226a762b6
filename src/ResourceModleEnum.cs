/// <summary>
/// ResourceTable.ResourceModleId：首页的各个模块（热门推荐的 32..35 由 HotItmeController 读取）
/// </summary>
public enum ResourceModleEnum
{
    首页Banner = 31,
    影视推荐 = 32,
    展示推荐 = 33,
    图书推荐 = 34,
    活动推荐 = 35
}
