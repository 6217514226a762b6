/*
 * Ties a context to the activity module panel view type through the base constructor and hands out
 * one shared instance, created on first use.
 */
using QuavaVan;

public class ActivityModulePanleContext : BaseContext {
	
    #region private field

    private static ActivityModulePanleContext _instance;

    #endregion

    #region contructor

    public ActivityModulePanleContext() : base(UIType.ActivityModulePanleView) {
    }

    #endregion

    #region instance

    public static ActivityModulePanleContext Instance {
        get {
            // Built on first read, then reused by later reads.
            if (_instance == null) {
                _instance = new ActivityModulePanleContext();
            }
            return _instance;
        }
    }

    #endregion
}
