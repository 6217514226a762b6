/*
 * Lazily created single context for UIType.MinePanleView. Instance builds it on first read.
 */
using QuavaVan;

public class MinePanleContext : BaseContext
{
    private static MinePanleContext _instance;

    public MinePanleContext() : base(UIType.MinePanleView)
    {
    }

    public static MinePanleContext Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MinePanleContext();
            }
            return _instance;
        }
    }
}
