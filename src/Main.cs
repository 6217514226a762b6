using System;
using System.Collections.Generic;
using Assets.SelfCreated.Scripts.ConstDefine;
using QuavaVan;
using UnityEngine;

/// <summary>
/// Bootstrap on the scene's "GameManager" object. The first one stays for the whole run and carries
/// the managers; the copy that comes with a reloaded MainScene is removed by UiRoot.OnLevelWasLoaded.
/// </summary>
public class Main : MonoBehaviour
{
    /// <summary>
    /// The managers by type. A plain dictionary, so worker threads (question downloads) can reach
    /// them too.
    /// </summary>
    private static readonly Dictionary<Type, Component> managers = new Dictionary<Type, Component>();
    private static Main instance;

    /// <summary>
    /// The manager of type T, or null before the first Main has woken.
    /// </summary>
    public static T GetManager<T>() where T : Component
    {
        Component manager;
        managers.TryGetValue(typeof(T), out manager);
        return manager as T;
    }

    void Awake()
    {
        // A later copy adds nothing; it only waits to be destroyed.
        if (instance != null && instance != this)
        {
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        Application.targetFrameRate = AppConst.GameFrameRate;

        AddManager<XmlManager>();
        AddManager<ThreadManager>();
        AddManager<ResourceManager>();
        AddManager<SoundManager>();
        AddManager<TimerManager>();
        AddManager<NetworkManager>();
        AddManager<SqlManager>();
        AddManager<PanelManagerInstance>();
        AddManager<UiRoot>();
        // Creates the local database on first start (Resources/Sql) and reports to SqlConstroller.
        SqlManager.Initial();
    }

    private void AddManager<T>() where T : Component
    {
        managers[typeof(T)] = gameObject.AddComponent<T>();
    }
}
