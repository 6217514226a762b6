/*
 * Lazily created single context for UIType.EnterPriseRevealsItemInfoPanleView. The first read of
 * Instance builds it, and every later read returns that object.
 */
using QuavaVan;

public class EnterPriseRevealsItemInfoPanleContext : BaseContext
{
    private static EnterPriseRevealsItemInfoPanleContext _instance;

    public EnterPriseRevealsItemInfoPanleContext() : base(UIType.EnterPriseRevealsItemInfoPanleView)
    {
    }

    public static EnterPriseRevealsItemInfoPanleContext Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new EnterPriseRevealsItemInfoPanleContext();
            }
            return _instance;
        }
    }
}
