/*
 * Lazily created single context for UIType.ActivityItemInfoPanleView. The first read of Instance
 * builds it, and later reads return that same object.
 */
using QuavaVan;

public class ActivityItemInfoPanleContext : BaseContext
{
    private static ActivityItemInfoPanleContext _instance;

    public ActivityItemInfoPanleContext() : base(UIType.ActivityItemInfoPanleView)
    {
    }

    public static ActivityItemInfoPanleContext Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ActivityItemInfoPanleContext();
            }
            return _instance;
        }
    }
}
