/*
 * Supplies one shared context for the MyShowStep3PanelView UI type, created on the first read of
 * Instance and reused afterward.
 */
using Debug = UnityEngine.Debug;//将警告注释
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using QuavaVan;

public class MyShowStep3PanelContext : BaseContext
{
    private static MyShowStep3PanelContext _instance;

    /// <summary>
    /// Passes the view type to BaseContext, which ties this context to that panel.
    /// </summary>
    public MyShowStep3PanelContext() : base(UIType.MyShowStep3PanelView) { }

    public static MyShowStep3PanelContext Instance
    {
        get
        {
            if (MyShowStep3PanelContext._instance == null)
            {
                MyShowStep3PanelContext._instance = new MyShowStep3PanelContext();
            }
            return MyShowStep3PanelContext._instance;
        }
    }
}
