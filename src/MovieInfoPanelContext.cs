/*
 * Supplies a shared context, created on first use and bound to UIType.MovieInfoPanel through the
 * BaseContext constructor.
 */
using QuavaVan;
using UnityEngine;

public class MovieInfoPanelContext : BaseContext
{
    public MovieInfoPanelContext() : base(UIType.MovieInfoPanel)
    {
    }

	private static MovieInfoPanelContext _instance;
	public static MovieInfoPanelContext Instance
	{
		get
		{
			// It is built on the first read and then reused.
			if (_instance == null)
			{
				_instance = new MovieInfoPanelContext();
			}
			return _instance;
		}
    }
}
