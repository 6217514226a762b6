using Assets.SelfCreated.Scripts.Framework.Core;
using UnityEngine;

namespace MiniWeChat
{
    /// <summary>
    /// One T for the whole run: the one in the scene if there is one, else a kept object named
    /// after T that carries it.
    /// </summary>
    public class UnitySingleton<T> : Base where T : Component
    {
        private static T _instance;

        public static T GetInstance()
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
            }
            if (_instance == null)
            {
                GameObject go = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<T>();
                UnitySingleton<T> singleton = _instance as UnitySingleton<T>;
                if (singleton != null)
                {
                    singleton.Init();
                }
            }
            return _instance;
        }

        /// <summary>
        /// Called once when GetInstance creates the object.
        /// </summary>
        public virtual void Init()
        {
        }
    }
}
