/*
 * Exposes a lazily created shared context for UIType.MainPanleView, passing that view type to
 * BaseContext's constructor.
 */
using QuavaVan;

public class MainPanleContext : BaseContext {
    private static MainPanleContext _instance;

    public MainPanleContext() : base(UIType.MainPanleView) {
    }

    // Properties
    public static MainPanleContext Instance {
        get {
            // The first access builds the instance, and later accesses reuse it.
            if (_instance == null) {
                _instance = new MainPanleContext();
            }
            return _instance;
        }
    }
}
