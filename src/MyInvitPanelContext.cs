/*
 * Context bound to UIType.MyInvitPanelView; Instance builds it on first read and returns that same
 * object afterwards.
 */
using UnityEngine;

public class MyInvitPanelContext : QuavaVan.BaseContext
{
	private static MyInvitPanelContext _instance;

	public MyInvitPanelContext() : base(QuavaVan.UIType.MyInvitPanelView)
	{

	}
	public static MyInvitPanelContext Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new MyInvitPanelContext();
			}
				
			return _instance;
		}
	}

}
