/*
 * A draggable ring that carries a shape, a metal, and a gem read from a child RingGemSocket. Three
 * poses (docked, dragging, showcase) set position, rotation and scale. When a drag starts, the
 * ring leaves any slot, moves under the root canvas and stops blocking raycasts so targets beneath
 * receive the drop. A target calls MarkPlaced(true); otherwise OnEndDrag returns the ring to its
 * previous parent and position. LockInPlace and UnlockForReuse switch dragging off and on.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(CanvasGroup))]
public class RingDraggableUI : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [System.Serializable]
    public struct UITransformPreset
    {
        public Vector2 anchoredPos;
        public float rotationZ;
        public Vector3 scale;

        public void Apply(RectTransform rt)
        {
            // Also returns early for a destroyed RectTransform, since Unity's bool check treats it
            // as false.
            if (!rt) return;
            rt.anchoredPosition = anchoredPos;
            rt.localRotation = Quaternion.Euler(0f, 0f, rotationZ);
            rt.localScale = scale;
        }
    }

    [Header("Pose in Mold (docked)")]
    public UITransformPreset dockedPose = new UITransformPreset
    {
        anchoredPos = new Vector2(0f, 0f),
        rotationZ = -12f,
        scale = new Vector3(0.95f, 0.95f, 1f)
    };

    [Header("Pose while Dragging")]
    public UITransformPreset dragPose = new UITransformPreset
    {
        anchoredPos = new Vector2(0f, 0f),
        rotationZ = 0f,
        scale = Vector3.one
    };

    [Header("Pose in Showcase")]
    public UITransformPreset showcasePose = new UITransformPreset
    {
        anchoredPos = new Vector2(0f, 0f),
        rotationZ = 0f,
        scale = Vector3.one
    };

    [Header("If true: after successful drop, apply dockedPose again (slot look).")]
    public bool applyDockedAfterSuccessfulDrop = true;

    [Header("Visual")]
    public Image icon;

    [Header("Runtime")]
    public int shapeId;
    public ItemType metalItem;
    public RingGemSocket gemSocket;

    /// <summary>
    /// Checked only in OnBeginDrag; OnDrag and OnEndDrag still run for a drag already in progress.
    /// </summary>
    bool canDrag = true;

    RectTransform rectTransform;
    CanvasGroup canvasGroup;
    Canvas rootCanvas;
    Transform originalParent;
    Vector2 originalAnchoredPos;
    bool placedOnTarget = false;

    /// <summary>
    /// None when no socket was found, which OrderManager compares against the required gem.
    /// </summary>
    public ItemType CurrentGem => gemSocket != null ? gemSocket.CurrentGem : ItemType.None;

    /// <summary>
    /// Each reference is filled only if still null. Public entry points call this first, so they
    /// work whatever the call order.
    /// </summary>
    void EnsureRefs()
    {
        if (rectTransform == null) rectTransform = GetComponent<RectTransform>();
        if (canvasGroup == null) canvasGroup = GetComponent<CanvasGroup>();
        // Falls back to an Image on the same object when no icon is assigned.
        if (icon == null) icon = GetComponent<Image>();
        if (gemSocket == null) gemSocket = GetComponentInChildren<RingGemSocket>(true);
    }

    public void ApplyDocked()
    {
        EnsureRefs();
        dockedPose.Apply(rectTransform);
    }

    public void ApplyDragging()
    {
        EnsureRefs();
        dragPose.Apply(rectTransform);
    }

    public void ApplyShowcase()
    {
        EnsureRefs();
        showcasePose.Apply(rectTransform);
    }

    void Awake()
    {
        EnsureRefs();
    }

    public void Init(Sprite sprite, int shapeId, ItemType metalItem, Canvas rootCanvas)
    {
        EnsureRefs();
        this.shapeId = shapeId;
        this.metalItem = metalItem;
        this.rootCanvas = rootCanvas;

        if (icon != null) icon.sprite = sprite;

        ApplyDocked();
    }

    public void SetDraggable(bool value)
    {
        canDrag = value;
    }

    public bool CanDrag => canDrag;

    // target umi oznacit, ze se prsten dostal na spravny cil
    public void MarkPlaced(bool placed)
    {
        placedOnTarget = placed;

        if (placedOnTarget && applyDockedAfterSuccessfulDrop)
            ApplyDocked();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!canDrag)
            return;

        // The search starts at the parent and walks upward, finding the slot even when the ring
        // sits under its snapPoint.
        var slot = transform.parent ? transform.parent.GetComponentInParent<OrderSlotTarget>() : null;
        if (slot != null)
            slot.ClearIfThis(this);

        // Cleared so OnEndDrag snaps the ring back unless a drop target sets it again during this
        // drag.
        placedOnTarget = false;

        ApplyDragging();

        EnsureRefs();

        originalParent = transform.parent;
        originalAnchoredPos = rectTransform.anchoredPosition;

        // Before Init, rootCanvas is null and the ring is dragged inside its current parent.
        if (rootCanvas != null)
            transform.SetParent(rootCanvas.transform, true);

        // Without this, the ring under the pointer would block the raycast, and no OrderSlotTarget
        // would receive OnDrop.
        canvasGroup.blocksRaycasts = false;
        transform.position = eventData.position;
    }

    public void OnDrag(PointerEventData eventData)
    {
        transform.position = eventData.position;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        EnsureRefs();
        canvasGroup.blocksRaycasts = true;

        // A placed ring keeps the parent and pose the target gave it.
        if (!placedOnTarget)
        {
            transform.SetParent(originalParent, true);
            rectTransform.anchoredPosition = originalAnchoredPos;

            // The docked pose resets anchoredPosition to dockedPose.anchoredPos, overriding the
            // position just restored.
            ApplyDocked();
        }
    }

    public void LockInPlace()
    {
        SetDraggable(false);
        // A disabled component receives no drag events from the EventSystem, which also blocks
        // dragging.
        enabled = false;

        // Kept as a raycast target so it stays blocking even if a drag left it non-blocking.
        if (canvasGroup != null)
            canvasGroup.blocksRaycasts = true;
    }

    public void UnlockForReuse()
    {
        enabled = true;
        SetDraggable(true);

        if (canvasGroup != null)
            canvasGroup.blocksRaycasts = true;
    }
}
