// Stand-in for Vuforia's trackables: image targets whose status the player changes (VuforiaStandIn.SetStatus).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { NOT_FOUND, DETECTED, TRACKED, EXTENDED_TRACKED }

        [SerializeField] protected string mTrackableName;
        [NonSerialized] internal DataSet dataSet;
        [NonSerialized] Status status = Status.NOT_FOUND;
        [NonSerialized] readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();

        public string TrackableName { get { return mTrackableName; } }

        public Status CurrentStatus { get { return status; } }

        /// The handler hears the current status at once, then every change.
        public void RegisterTrackableEventHandler(ITrackableEventHandler handler)
        {
            handlers.Add(handler);
            handler.OnTrackableStateChanged(status, status);
        }

        internal void SetName(string name)
        {
            mTrackableName = name;
        }

        internal bool ChangeStatus(Status newStatus)
        {
            if (status == newStatus) return false;
            var previous = status;
            status = newStatus;
            foreach (var h in handlers.ToArray())
            {
                var o = h as UnityEngine.Object;
                if (h is UnityEngine.Object && o == null) continue;
                try { h.OnTrackableStateChanged(previous, newStatus); }
                catch (Exception e) { Debug.LogException(e); }
            }
            return true;
        }
    }

    public class ImageTargetBehaviour : TrackableBehaviour { }

    /// Removes the target's preview mesh in Vuforia; nothing is drawn here.
    public class TurnOffBehaviour : MonoBehaviour { }

    /// Vuforia's sample handler: shows the renderers and colliders under the target while it is tracked.
    public class DefaultTrackableEventHandler : MonoBehaviour, ITrackableEventHandler
    {
        protected TrackableBehaviour mTrackableBehaviour;

        protected virtual void Start()
        {
            mTrackableBehaviour = GetComponent<TrackableBehaviour>();
            if (mTrackableBehaviour) mTrackableBehaviour.RegisterTrackableEventHandler(this);
        }

        public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
        {
            bool found = newStatus != TrackableBehaviour.Status.NOT_FOUND;
            foreach (var r in GetComponentsInChildren<Renderer>(true)) r.enabled = found;
            foreach (var c in GetComponentsInChildren<Collider>(true)) c.enabled = found;
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + (found ? " found" : " lost"));
        }
    }

    public static class VuforiaStandIn
    {
        /// The camera sees (found) or loses the image target: its status becomes TRACKED / NOT_FOUND and its
        /// handlers hear it. Only targets of active data sets (or placed in the scene) are seen, and only while
        /// the camera and the object tracker run. Returns whether any target changed.
        public static bool SetStatus(string targetName, bool found)
        {
            var tracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
            if (found && !(tracker.IsActive && CameraDevice.Instance.started))
            {
                Debug.Log("Vuforia: camera or tracker stopped, " + targetName + " not seen");
                return false;
            }
            bool changed = false;
            foreach (var tb in UnityEngine.Object.FindObjectsOfType<TrackableBehaviour>())
            {
                if (tb.TrackableName != targetName) continue;
                if (found && tb.dataSet != null && !tracker.IsDataSetActive(tb.dataSet)) continue;
                changed |= tb.ChangeStatus(found ? TrackableBehaviour.Status.TRACKED : TrackableBehaviour.Status.NOT_FOUND);
            }
            return changed;
        }
    }
}
