using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Click callbacks for an object, added to it on first use.
/// </summary>
public class EventTriggerListener : MonoBehaviour, IPointerClickHandler
{

    public Action<GameObject> onClick;

    public static EventTriggerListener Get(GameObject go)
    {
        var listener = go.GetComponent<EventTriggerListener>();
        return listener != null ? listener : go.AddComponent<EventTriggerListener>();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null)
        {
            onClick(gameObject);
        }
    }
}
