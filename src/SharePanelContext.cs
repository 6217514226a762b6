/*
 * Keeps one shared context for the share panel, keyed by UIType.SharePanelView.
 */
using QuavaVan;

public class SharePanelContext : BaseContext
{
	private static SharePanelContext _instance = null;
	public static SharePanelContext Instance
	{
		get
		{
			// Only a null field triggers creation.
			if (_instance == null)
			{
				_instance = new SharePanelContext();
			}
			return _instance;
		}
	}

	public SharePanelContext() : base(UIType.SharePanelView)
	{
	}
}
