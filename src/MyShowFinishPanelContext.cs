/*
 * Lazily creates one shared context for the finish panel view, passing that view's UI type to the
 * base context.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyShowFinishPanelContext : QuavaVan.BaseContext
{
    private static MyShowFinishPanelContext _instance;

    public MyShowFinishPanelContext() : base(QuavaVan.UIType.MyShowFinishPanelView)
    {
    }
    /// <summary>
    /// The first read builds the instance, and every later read returns that same object.
    /// </summary>
    public static MyShowFinishPanelContext Instance { get { if (_instance == null) { _instance = new MyShowFinishPanelContext(); } return _instance; } }
}
