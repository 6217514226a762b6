/*
 * Binds a context to the feedback panel UI type and hands out one shared instance, created lazily
 * on first access.
 */
using QuavaVan;
using UnityEngine;

public class FeedBackContext : BaseContext
{
    public FeedBackContext() : base(UIType.FeedBackPanel)
    {
    }
    private static FeedBackContext _instance = null;
    public static FeedBackContext Instance
    {
        get
        {
            // Later reads return the cached object.
            if (_instance == null)
            {
                _instance = new FeedBackContext();
            }
            return _instance;
        }
    }

}
