/*
 * A drop target that snaps a dragged ring to snapPoint (or to itself), marks it placed, optionally
 * locks it, and announces it through OnRingDelivered, which OrderManager handles. storedRing is
 * the current occupant. It is released by TakeRing, Clear or ClearIfThis, or in LateUpdate once
 * the ring is no longer a child.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class OrderSlotTarget : MonoBehaviour, IDropHandler
{
    [Header("Rules")]
    public bool onlyOneRing = true;
    public bool lockRingAfterPlace = true; 

    [Header("Placement")]
    public RectTransform snapPoint;

    public event System.Action<RingDraggableUI> OnRingDelivered;

    RingDraggableUI storedRing;

    public bool IsOccupied => storedRing != null;

    public void OnDrop(PointerEventData eventData)
    {
        var incoming = eventData.pointerDrag ? eventData.pointerDrag.GetComponent<RingDraggableUI>() : null;
        if (incoming == null) return;

        // Only a different ring is refused; the same ring can be dropped again.
        if (onlyOneRing && storedRing != null && storedRing != incoming)
            return;

        RectTransform target = snapPoint != null ? snapPoint : (RectTransform)transform;

        incoming.transform.SetParent(target, worldPositionStays: true);
        incoming.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

        // This runs before the ring's own end-drag handler, so the ring sees itself as placed and
        // does not snap back.
        incoming.MarkPlaced(true);

        storedRing = incoming;

        if (lockRingAfterPlace)
            storedRing.LockInPlace();

        OnRingDelivered?.Invoke(incoming);
    }

    public RingDraggableUI TakeRing()
    {
        var r = storedRing;
        storedRing = null;
        return r;
    }

    public void ClearIfThis(RingDraggableUI ring)
    {
        if (storedRing == ring) storedRing = null;
    }

    public void Clear()
    {
        storedRing = null;
    }

    void LateUpdate()
    {
        // Catches rings moved or destroyed by other code, so the slot does not stay occupied by a
        // stale reference.
        if (storedRing != null && !storedRing.transform.IsChildOf(transform))
            storedRing = null;
    }
}
