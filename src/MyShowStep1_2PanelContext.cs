/*
 * Context for the photo-preview step, built by Instance on first use and shared from then on.
 * UnityPlugin.LoadPhoto pushes it once a photo has loaded.
 */
using QuavaVan;

public class MyShowStep1_2PanelContext : BaseContext
{
    private static MyShowStep1_2PanelContext _instance;

    public MyShowStep1_2PanelContext() : base(UIType.MyShowStep1_2PanelView)
    {
    }

    public static MyShowStep1_2PanelContext Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MyShowStep1_2PanelContext();
            }
            return _instance;
        }
    }
}
