/*
 * Holds a search panel context tied to UIType.SearchPanleView through the base constructor.
 */
using QuavaVan;

public class SearchPanelContext : BaseContext
{
    private static SearchPanelContext _instance;
    public SearchPanelContext() : base(UIType.SearchPanleView)
    {

    }

    public static SearchPanelContext Instance
    {
        get
        {
            // The first read of Instance builds it, and later reads return that same object.
            if (_instance == null)
            {
                _instance = new SearchPanelContext();
            }
            return _instance;
        }
    }
}
