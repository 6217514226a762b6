/*
 * Supplies a shared context, created on first use and bound to UIType.LoginPanelView through the
 * BaseContext constructor.
 */
using QuavaVan;
using UnityEngine;

public class LoginPanelContext : BaseContext
{
    public LoginPanelContext() : base(UIType.LoginPanelView)
    {
    }

    private static LoginPanelContext _instance = null;
    public static LoginPanelContext Instance
    {
        get
        {
            // The first read builds the context, and later reads return that same object.
            if(_instance == null)
            {
                _instance = new LoginPanelContext();
            }
            return _instance;
        }
    }
}
