/*
 * Supplies a lazily created shared context whose BaseContext is built with
 * UIType.IntroducePanelView.
 */
using QuavaVan;
using UnityEngine;

public class IntroducePanelViewContext : BaseContext
{
    private static IntroducePanelViewContext _instance;

    /// <summary>
    /// Public, so code may also build separate instances beside the one that Instance returns.
    /// </summary>
    public IntroducePanelViewContext() : base(UIType.IntroducePanelView)
    {
    }

    #region Singleton

    public static IntroducePanelViewContext Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new IntroducePanelViewContext();
            }
            return _instance;
        }
    }

    #endregion
}
