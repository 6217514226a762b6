/*
 * Supplies a shared, lazily created context tied to the MyShowPanelView UI type through the base
 * constructor.
 */
using UnityEngine;
using QuavaVan;

public class MyShowPanelContext: BaseContext
{
    private static MyShowPanelContext _instance;
    public MyShowPanelContext() : base(UIType.MyShowPanelView)
    {
    }
    /// <summary>
    /// The first read creates the instance, and later reads return that same object.
    /// </summary>
    public static MyShowPanelContext Instance { get { if (_instance == null) _instance = new MyShowPanelContext(); return _instance; } }
}
