/*
 * Supplies one lazily created shared context for the BookItemInfoPanleView UI type, which the
 * constructor passes to BaseContext.
 */
using UnityEngine;
using DG.Tweening;
using QuavaVan;

public class BookItemInfoPanleContext : BaseContext
{
    private static BookItemInfoPanleContext _instance;

    public BookItemInfoPanleContext() : base(UIType.BookItemInfoPanleView)
    {

    }
    public static BookItemInfoPanleContext Instance
    {
        get
        {
            // The instance is built on first access to Instance and reused on later calls.
            if (_instance == null)
            {
                _instance = new BookItemInfoPanleContext();
            }
            return _instance;
        }
    }
}
