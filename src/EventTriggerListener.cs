using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Hands a tap on its object to onPointerClick; GetListener adds it to the object on first use.
/// </summary>
public class EventTriggerListener : MonoBehaviour, IPointerClickHandler
{
    public delegate void VoidDelegate(GameObject go);
    public VoidDelegate onPointerClick;

    public static EventTriggerListener GetListener(GameObject go)
    {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (listener == null)
        {
            listener = go.AddComponent<EventTriggerListener>();
        }
        return listener;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onPointerClick != null)
        {
            onPointerClick(gameObject);
        }
    }
}
