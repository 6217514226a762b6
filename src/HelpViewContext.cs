/*
 * Supplies a shared context bound to UIType.HelpViewPanel through the BaseContext constructor.
 */
using QuavaVan;
using UnityEngine;

public class HelpViewContext : BaseContext {
    private static HelpViewContext _instance;

    public HelpViewContext() : base(UIType.HelpViewPanel) {
    }

    #region Singleton

    public static HelpViewContext Instance {
        get {
            // Created on first access; later reads return the same object.
            if (_instance == null) {
                _instance = new HelpViewContext();
            }
            return _instance;
        }
    }

    #endregion Singleton
}
