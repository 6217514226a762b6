/*
 * Lazily created single context for UIType.FindPasswordView. The first read of Instance builds it,
 * and later reads reuse it.
 */
using QuavaVan;

public class FindPasswordPanelContext : BaseContext
{
    private static FindPasswordPanelContext _instance;

    public FindPasswordPanelContext() : base(UIType.FindPasswordView)
    {
    }

    public static FindPasswordPanelContext Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new FindPasswordPanelContext();
            }
            return _instance;
        }
    }
}
