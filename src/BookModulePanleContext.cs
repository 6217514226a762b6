/*
 * Provides a shared context tied to UIType.BookModulePanleView, created on the first read of
 * Instance and reused on every later read.
 */
using UnityEngine;
using QuavaVan;

public class BookModulePanleContext : BaseContext
{
    private static BookModulePanleContext _instance;

    /// <summary>
    /// The constructor is public, so further separate instances can still be built.
    /// </summary>
    public BookModulePanleContext()
        : base(UIType.BookModulePanleView)
    {

    }

    public static BookModulePanleContext Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new BookModulePanleContext();
            }
            return _instance;
        }
    }
}
