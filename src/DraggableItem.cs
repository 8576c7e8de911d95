using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// An inventory icon that can be dragged onto the furnace or a gem socket. It only stands for its
/// item type; the count lives in GameManager.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class DraggableItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [Header("Item")]
    public ItemType itemType;

    CanvasGroup canvasGroup;
    Vector3 startPosition;

    void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        startPosition = transform.position;

        // Raycasts are turned off while dragging so the target under the pointer receives OnDrop.
        canvasGroup.blocksRaycasts = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        transform.position = eventData.position;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // The icon always returns to its slot; a target that took the item took it from GameManager.
        canvasGroup.blocksRaycasts = true;
        transform.position = startPosition;
    }
}
