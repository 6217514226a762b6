/*
 * Supplies a shared context whose BaseContext is given UIType.IShowPanleView at construction.
 */
using QuavaVan;
using UnityEngine;

public class IShowPanleContext : BaseContext
{
    private static IShowPanleContext _instance;

    public IShowPanleContext() : base(UIType.IShowPanleView)
    {
    }

    #region Singleton

    public static IShowPanleContext Instance
    {
        get
        {
            // The first read creates it; later reads reuse the stored context.
            if (_instance == null)
            {
                _instance = new IShowPanleContext();
            }
            return _instance;
        }
    }

    #endregion
}
