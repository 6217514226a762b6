/*
 * Single shared context for UIType.MyShowStep2PanelView. The Instance getter creates it on its
 * first read and returns the same object on every later read.
 */
using QuavaVan;

public class MyShowStep2PanelContext : BaseContext
{
    private static MyShowStep2PanelContext _instance;

    public MyShowStep2PanelContext() : base(UIType.MyShowStep2PanelView)
    {
    }

    public static MyShowStep2PanelContext Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MyShowStep2PanelContext();
            }
            return _instance;
        }
    }
}
