/*
 * Stores each click's offset from this object, rescaled to a 720×1280 reference size, then calls
 * onClick if it is set.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class IPointer : MonoBehaviour, IPointerClickHandler {
    public Vector2 position;
    public Action onClick;
    public void OnPointerClick(PointerEventData eventData) {
        Vector2 pos = (eventData.position - (Vector2)transform.position);
        // On a 1080-pixel-wide screen, an offset of 540 becomes 540 × 720 / 1080 = 360.
        pos.x = pos.x * (720f / Screen.width);
        pos.y = pos.y * (1280f / Screen.height);

        position = pos;
        if (onClick != null) {
            onClick();
        }
    }
}
