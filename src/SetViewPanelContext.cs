/*
 * Keeps one shared context object for the SetViewPanel UI type.
 */
using QuavaVan;

public class SetViewPanelContext : BaseContext
{
	private static SetViewPanelContext _instance;

	public static SetViewPanelContext Instance
	{
		get
		{
			// Built lazily on the first read of Instance, then reused.
			if (_instance == null)
			{
				_instance = new SetViewPanelContext();
			}
			return _instance;
		}
	}

	public SetViewPanelContext() : base(UIType.SetViewPanel)
	{
	}
}
