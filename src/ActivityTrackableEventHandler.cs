/*
 * Shows or hides everything under an image target as Vuforia reports it found or lost, and on
 * detection passes the target's name to ActivityScanView. Start registers this handler with the
 * TrackableBehaviour on the same object. From then on the tracker calls OnTrackableStateChanged,
 * which routes each new status to one of two private methods that switch every child Renderer and
 * Collider on or off.
 */
using UnityEngine;
using Vuforia;
 
public class ActivityTrackableEventHandler : MonoBehaviour,ITrackableEventHandler
{

    /// <summary>
    /// Set once in Start; when the object has no TrackableBehaviour it stays null and the handler
    /// is never registered.
    /// </summary>
    private TrackableBehaviour mTrackableBehaviour;
    
    void Start()
    {
        mTrackableBehaviour = GetComponent<TrackableBehaviour>();
        if (mTrackableBehaviour)
        {
            mTrackableBehaviour.RegisterTrackableEventHandler(this);
        }
    }
    
    
    
    
    
    /// <summary>
    /// DETECTED, TRACKED and EXTENDED_TRACKED count as found; every other status counts as lost,
    /// and previousStatus is never consulted.
    /// </summary>
    public void OnTrackableStateChanged(
                                    TrackableBehaviour.Status previousStatus,
                                    TrackableBehaviour.Status newStatus)
    {
        if (newStatus == TrackableBehaviour.Status.DETECTED ||
            newStatus == TrackableBehaviour.Status.TRACKED ||
            newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
        {
            OnTrackingFound();
        }
        else
        {
            OnTrackingLost();
        }
    }
    
    
    
    private void OnTrackingFound()
    {
        // Passing true includes inactive children, so components on disabled child objects are
        // switched too.
        Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
        Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);
        

        foreach (Renderer component in rendererComponents)
        {
            component.enabled = true;
        }

        foreach (Collider component in colliderComponents)
        {
            component.enabled = true;
        }

        // Only the found path notifies the scan view; losing the target just hides the content.
        ActivityScanView.Instance.OnTargetBeFound(mTrackableBehaviour.TrackableName);
        Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");
    }
    
    
    private void OnTrackingLost()
    {
        Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
        Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);
        
        foreach (Renderer component in rendererComponents)
        {
            component.enabled = false;
        }

        foreach (Collider component in colliderComponents)
        {
            component.enabled = false;
        }

        Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
    }
}
