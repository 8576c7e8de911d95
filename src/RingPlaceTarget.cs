using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Workbench slot that holds one ring, with optional shape and metal filters.
/// </summary>
public class RingPlaceTarget : MonoBehaviour, IDropHandler
{
    [Header("Constraints (optional)")]
    public bool requireSpecificShape = false;
    public bool requireSpecificMetal = false;
    public int requiredShapeId = 1;
    public ItemType requiredMetalItem = ItemType.Gold;


    [Header("Placement")]
    public RectTransform snapPoint;

    private RingDraggableUI occupiedRing;

    /// <summary>
    /// The ring also has to still be a child of this target. A ring dragged away frees the slot
    /// even before ClearIfThis or LateUpdate runs.
    /// </summary>
    public bool IsOccupied =>
        occupiedRing != null &&
        occupiedRing.transform.IsChildOf(transform);

    public void OnDrop(PointerEventData eventData)
    {
        var ring = eventData.pointerDrag ? eventData.pointerDrag.GetComponent<RingDraggableUI>() : null;
        if (ring == null) return;

        if (IsOccupied)
        {
            // slot je plny -> nech to skocit zpatky (RingDraggableUI si to vyresi v OnEndDrag)
            return;
        }

        if (requireSpecificShape && ring.shapeId != requiredShapeId)
            return;

        if (requireSpecificMetal && ring.metalItem != requiredMetalItem)
            return;

        RectTransform parent = snapPoint != null ? snapPoint : (RectTransform)transform;

        // přenést pod tenhle target
        ring.transform.SetParent(parent, true);

        // vycentrovat
        var rt = ring.GetComponent<RectTransform>();
        rt.anchoredPosition = Vector2.zero;

        occupiedRing = ring;

        // přepnout do režimu "vložený"
        ring.MarkPlaced(true);
    }

    /// <summary>
    /// Lets a ring release the slot only when it is the one recorded here, so a stale call from
    /// another ring does nothing.
    /// </summary>
    public void ClearIfThis(RingDraggableUI ring)
    {
        if (occupiedRing == ring)
            occupiedRing = null;
    }

    void LateUpdate()
    {
        // když se nějak stane, že už nejsou jeho child, tak uvolni slot
        if (occupiedRing != null && !occupiedRing.transform.IsChildOf(transform))
            occupiedRing = null;
    }
}
