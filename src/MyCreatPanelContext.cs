/*
 * Context bound to UIType.MyCreatPanelView, shared through a lazily created static instance.
 */
using UnityEngine;

/// <summary>
/// 我的创建窗口上下文.
/// </summary>
public class MyCreatPanelContext : QuavaVan.BaseContext
{
	private static MyCreatPanelContext _instance;

	public MyCreatPanelContext() : base(QuavaVan.UIType.MyCreatPanelView)
	{

	}
	public static MyCreatPanelContext Instance
	{
		get
		{
			// The first read builds the instance, and later reads reuse that same object.
			if (_instance == null)
			{
				_instance = new MyCreatPanelContext();
			}
				
			return _instance;
		}
	}

}
