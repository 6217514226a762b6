/*
 * Lazily creates one shared context tied to UIType.MyCachePanelView and returns that same object
 * on every later Instance read.
 */
using QuavaVan;
/// <summary>
/// 我的缓存界面上下文管理
/// </summary>
public   class MyCachePanelContext:BaseContext
{
    #region 单例
    static MyCachePanelContext _instance;

    public static MyCachePanelContext Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MyCachePanelContext();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Hands the cache panel's UI type to BaseContext; the constructor is public, so extra
    /// instances are possible.
    /// </summary>
    public MyCachePanelContext():base (UIType.MyCachePanelView)
    {
    }
    #endregion;
}
