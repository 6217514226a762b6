/*
 * Lazily built shared context that passes UIType.MovieItemInfoPanleView to the BaseContext
 * constructor. The first read of Instance creates it, and later reads return that same object.
 */
using QuavaVan;

public class MovieItemInfoPanleContext : BaseContext
{
    private static MovieItemInfoPanleContext _instance;

    public MovieItemInfoPanleContext() : base(UIType.MovieItemInfoPanleView)
    {
    }

    public static MovieItemInfoPanleContext Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MovieItemInfoPanleContext();
            }
            return _instance;
        }
    }
}
