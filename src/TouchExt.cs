/*
 * Forwards EventSystem drag, pointer-down and pointer-up events to public delegate fields that
 * other code can swap at runtime. Start sets the drag handler to RotateTarget, which spins target
 * from the horizontal drag delta. A drag handler assigned before Start runs is overwritten.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class TouchExt : MonoBehaviour, IDragHandler, IEventSystemHandler, IPointerDownHandler, IPointerUpHandler
{
    public Action<PointerEventData> DragHandler;

    public Action<PointerEventData> PointerDownHandler;

    public Action<PointerEventData> PointerUpHandler;

    public Transform target;

    private void Start()
    {
        DragHandler = RotateTarget;
    }

    public void OnDrag(PointerEventData eventData)
    {
        DragHandler?.Invoke(eventData);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        PointerDownHandler?.Invoke(eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        PointerUpHandler?.Invoke(eventData);
    }

    public void RotateTarget(PointerEventData e)
    {
        // Dragging right rotates by negative degrees: 10 pixels of delta.x gives −10° about Y, in
        // local space by default.
        target.Rotate(new Vector3(0f, 0f - e.delta.x, 0f));
    }
}
