namespace QuavaVan
{
    /// <summary>
    /// Holds one instance per T; Instance is null until Create is called.
    /// </summary>
    public static class Singleton<T> where T : class
    {
        private static T _instance;

        public static void Create()
        {
            // The true argument allows private constructors such as ContextManager's.
            Singleton<T>._instance = (T)System.Activator.CreateInstance(typeof(T), true);
        }

        public static T Instance
        {
            get
            {
                return Singleton<T>._instance;
            }
        }

        public static void Destroy()
        {
            Singleton<T>._instance = default(T);
        }
    }
}
