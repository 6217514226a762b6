/*
 * Holds one instance per type in a static field. Create replaces it using even a non-public
 * constructor, and Instance is null before Create and after Destroy.
 */
namespace QuavaVan
{
    public static class Singleton<T> where T : class
    {
        private static T _instance;

        public static void Create()
        {
            _instance = (T)System.Activator.CreateInstance(typeof(T), true);
        }

        public static T Instance
        {
            get
            {
                return _instance;
            }
        }

        public static void Destroy()
        {
            _instance = default(T);
        }
    }
}
