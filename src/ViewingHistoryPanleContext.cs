/*
 * Supplies a shared context that passes the ViewingHistoryPanleView UI type to its base, created
 * on first use.
 */
using UnityEngine;
using QuavaVan;
public class ViewingHistoryPanleContext : BaseContext {

    static ViewingHistoryPanleContext _instance;

    public ViewingHistoryPanleContext() : base(UIType.ViewingHistoryPanleView) { }

    public static ViewingHistoryPanleContext Instance { 

        get
        {
            // The first read creates the instance, and every later read returns that same object.
            if (_instance == null)
                _instance = new ViewingHistoryPanleContext();

            return _instance;
        } 
    }
}
