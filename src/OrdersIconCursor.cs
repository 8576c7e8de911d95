/*
 * Swaps to hoverCursor while the pointer is over this UI element. It restores the default on exit
 * and on disable, so hiding the element mid-hover does not leave the hover cursor stuck.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class OrdersIconCursor : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [Header("Cursor on hover (optional)")]
    public Texture2D hoverCursor;
    public Vector2 hotspot = Vector2.zero;

    public void OnPointerEnter(PointerEventData eventData)
    {
        // With no texture set, entering leaves the cursor unchanged.
        if (hoverCursor == null) return;

        if (CursorManager.I != null) CursorManager.I.SetCursor(hoverCursor, hotspot);
        else Cursor.SetCursor(hoverCursor, hotspot, CursorMode.ForceSoftware);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (CursorManager.I != null) CursorManager.I.ApplyDefault();
        else Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
    }

    private void OnDisable()
    {
        if (CursorManager.I != null) CursorManager.I.ApplyDefault();
        else Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
    }
}
