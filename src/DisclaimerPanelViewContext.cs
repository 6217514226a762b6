/*
 * Keeps one shared context object for the DisclaimerPanelView UI type.
 */
using QuavaVan;

public class DisclaimerPanelViewContext : BaseContext
{
	private static DisclaimerPanelViewContext _instance;

	public static DisclaimerPanelViewContext Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new DisclaimerPanelViewContext();
			}
			return _instance;
		}
	}

	/// <summary>
	/// The UI type handed to BaseContext is the only setting this class adds.
	/// </summary>
	public DisclaimerPanelViewContext() : base(UIType.DisclaimerPanelView)
	{
	}
}
