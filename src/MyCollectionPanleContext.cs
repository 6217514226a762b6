/*
 * Lazily creates one shared context for UIType.MyCollectionPanleView the first time Instance is
 * read.
 */
using UnityEngine;
using QuavaVan;

public class MyCollectionPanleContext : BaseContext {
	private static MyCollectionPanleContext _instance;
	/// <summary>
	/// The constructor is public, so separate instances can still be created.
	/// </summary>
	public MyCollectionPanleContext():base(UIType.MyCollectionPanleView)
	{
    }	
	
	public static MyCollectionPanleContext Instance
	{ 
	   get
		 {
			 if(_instance == null)
			   {
			    _instance = new  MyCollectionPanleContext();
			    }
			    return _instance;
			  }
	
	}
}
