/*
 * Shared context for the first step of choosing a photo, created on the first read of Instance and
 * reused after that. It hands UIType.MyShowStep1_1PanelView to BaseContext.
 */
using QuavaVan;

public class MyShowStep1_1PanelContext : BaseContext
{
    private static MyShowStep1_1PanelContext _instance;

    public MyShowStep1_1PanelContext() : base(UIType.MyShowStep1_1PanelView)
    {
    }

    public static MyShowStep1_1PanelContext Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MyShowStep1_1PanelContext();
            }
            return _instance;
        }
    }
}
