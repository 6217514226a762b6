/*
 * Provides a shared context tied to UIType.CooperationPanelView, built lazily on the first
 * Instance read and returned on each later read.
 */
using UnityEngine;
using QuavaVan;

public class CooperationPanelViewContext : BaseContext
{
    private static CooperationPanelViewContext _instance;

    public CooperationPanelViewContext()
        : base(UIType.CooperationPanelView)
    {

    }

    public static CooperationPanelViewContext Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new CooperationPanelViewContext();
            }
            return _instance;
        }
    }
}
