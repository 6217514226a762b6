/*
 * Lazily creates one shared context tied to UIType.MovieModulePanleView and returns that same
 * object on every later Instance read.
 */
using QuavaVan;
/// <summary>
/// 片库界面的上下文管理
/// </summary>
public class MoviePlanelContext :BaseContext
{
    #region 单例
    static MoviePlanelContext _instance;

    public static MoviePlanelContext Instance
    {
        get
        {
            if (_instance== null)
            {
                _instance = new MoviePlanelContext();
            }
            return _instance;
        }
    }


    /// <summary>
    /// Hands the panel's UI type to BaseContext; this constructor is public, so other instances can
    /// still be made.
    /// </summary>
    public MoviePlanelContext() : base(UIType.MovieModulePanleView)
    {
        
    }
    #endregion
}
