/*
 * Keeps one shared context object bound to the AboutMePanel UI type.
 */
using QuavaVan;

public class AboutMePanelContext : BaseContext
{
	private static AboutMePanelContext _instance = null;
	public static AboutMePanelContext Instance
	{
		get
		{
			// Built on first access, and later reads return that same object.
			if (_instance == null)
			{
				_instance = new AboutMePanelContext();
			}
			return _instance;
		}
	}

	public AboutMePanelContext() : base(UIType.AboutMePanel)
	{
	}
}
