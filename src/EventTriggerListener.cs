/*
 * Adds a click callback to any object from code. AddEvent returns the object's single listener,
 * and OnPointerClick passes the clicked object to OnCustomClick.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 代码里给任意物体加点击事件：AddEvent 后设置 OnCustomClick，点击时传回被点的物体
/// </summary>
public class EventTriggerListener : MonoBehaviour, IPointerClickHandler
{
    public Action<GameObject> OnCustomClick;

    public static EventTriggerListener AddEvent(GameObject go)
    {
        // An existing listener is reused, so repeated AddEvent calls never stack components.
        // Assigning OnCustomClick replaces the earlier callback.
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (listener == null)
        {
            listener = go.AddComponent<EventTriggerListener>();
        }
        return listener;
    }

    public static void RemoveEvent(GameObject go)
    {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (listener != null)
        {
            // The callback is cleared first because Destroy takes effect at the end of the frame,
            // so a click in between does nothing.
            listener.OnCustomClick = null;
            Destroy(listener);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (OnCustomClick != null)
        {
            OnCustomClick(gameObject);
        }
    }
}
