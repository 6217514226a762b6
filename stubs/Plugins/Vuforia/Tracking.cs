// Stand-in for Vuforia's data sets, object tracker, tracker manager and camera: they keep their state only.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;

namespace Vuforia
{
    public static class VuforiaUnity
    {
        public enum StorageType { STORAGE_APP, STORAGE_APPRESOURCE, STORAGE_ABSOLUTE }
    }

    /// A dataset's xml: one ImageTarget object (named after the target) per ImageTarget element.
    public class DataSet
    {
        readonly List<TrackableBehaviour> behaviours = new List<TrackableBehaviour>();

        public string Path { get; private set; }

        static string Resolve(string path, VuforiaUnity.StorageType storageType)
        {
            // STORAGE_APPRESOURCE is resolved under Application.persistentDataPath, like
            // STORAGE_APP, whereas Vuforia reads app-resource data sets from StreamingAssets.
            return storageType == VuforiaUnity.StorageType.STORAGE_ABSOLUTE ? path
                : System.IO.Path.Combine(Application.persistentDataPath, path);
        }

        public static bool Exists(string path, VuforiaUnity.StorageType storageType)
        {
            return File.Exists(Resolve(path, storageType));
        }

        public bool Load(string path, VuforiaUnity.StorageType storageType)
        {
            string file = Resolve(path, storageType);
            var doc = new XmlDocument();
            try { doc.Load(file); }
            catch (System.Exception e)
            {
                Debug.LogError("Vuforia: cannot load data set " + file + ": " + e.Message);
                return false;
            }
            Path = file;
            // Only the xml is read and no .dat file is needed, unlike Vuforia, which loads a data
            // set from its .xml and .dat together.
            foreach (XmlElement e in doc.GetElementsByTagName("ImageTarget"))
            {
                string name = e.GetAttribute("name");
                var tb = new GameObject(name).AddComponent<ImageTargetBehaviour>();
                tb.SetName(name);
                tb.dataSet = this;
                behaviours.Add(tb);
            }
            return true;
        }

        public IEnumerable<TrackableBehaviour> GetTrackableBehaviours()
        {
            return behaviours.Where(b => b != null).ToArray();
        }

        internal void DestroyTrackables()
        {
            foreach (var b in GetTrackableBehaviours()) Object.Destroy(b.gameObject);
            behaviours.Clear();
        }
    }

    public abstract class Tracker
    {
        public bool IsActive { get; protected set; }
        public abstract bool Start();
        public abstract void Stop();
    }

    public class ObjectTracker : Tracker
    {
        readonly List<DataSet> dataSets = new List<DataSet>();
        readonly List<DataSet> active = new List<DataSet>();

        internal ObjectTracker()
        {
            IsActive = true; // the AR camera starts it with the scene
        }

        public override bool Start()
        {
            IsActive = true;
            return true;
        }

        public override void Stop()
        {
            IsActive = false;
        }

        public DataSet CreateDataSet()
        {
            var d = new DataSet();
            dataSets.Add(d);
            return d;
        }

        public bool ActivateDataSet(DataSet dataSet)
        {
            if (!active.Contains(dataSet)) active.Add(dataSet);
            return true;
        }

        public bool DeactivateDataSet(DataSet dataSet)
        {
            return active.Remove(dataSet);
        }

        public IEnumerable<DataSet> GetActiveDataSets()
        {
            return active.ToArray();
        }

        public void DestroyAllDataSets(bool destroyGameObjects)
        {
            if (destroyGameObjects) foreach (var d in dataSets) d.DestroyTrackables();
            dataSets.Clear();
            active.Clear();
        }

        internal bool IsDataSetActive(DataSet dataSet)
        {
            return active.Contains(dataSet);
        }
    }

    public class TrackerManager
    {
        public static readonly TrackerManager Instance = new TrackerManager();
        readonly ObjectTracker objectTracker = new ObjectTracker();

        public T GetTracker<T>() where T : Tracker
        {
            return objectTracker as T;
        }

        public T InitTracker<T>() where T : Tracker
        {
            return objectTracker as T;
        }
    }

    public class CameraDevice
    {
        public static readonly CameraDevice Instance = new CameraDevice();
        internal bool started = true; // the AR camera starts it with the scene

        static CameraDevice()
        {
            // A camera stopped in one scene (full screen, a form) runs again in the next: its AR camera starts it.
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => Instance.started = true;
        }

        public bool Start()
        {
            started = true;
            return true;
        }

        public bool Stop()
        {
            started = false;
            return true;
        }
    }
}
