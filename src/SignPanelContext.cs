/*
 * Supplies one lazily created shared context, tied to UIType.SignPanelView through the base
 * constructor.
 */
using QuavaVan;

public class SignPanelContext : BaseContext
{
    private static SignPanelContext _instance = null;

    public static SignPanelContext Instance {
        get {
            // The first read creates the instance, and every later read returns that same object.
            if (_instance == null) {
                _instance = new SignPanelContext();
            }
            return _instance;
        }
    }

    // Constructor.
    public SignPanelContext() : base(UIType.SignPanelView) {}
}
