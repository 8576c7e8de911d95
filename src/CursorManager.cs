using UnityEngine;

/// <summary>
/// Holds the scene's default cursor so hover effects can switch back to it.
/// </summary>
public class CursorManager : MonoBehaviour
{
    public static CursorManager I { get; private set; }

    [Header("Default cursor")]
    public Texture2D defaultCursor;
    public Vector2 defaultHotspot = Vector2.zero;

    void Awake()
    {
        I = this;
        ApplyDefault();
    }

    public void ApplyDefault()
    {
        Cursor.SetCursor(defaultCursor, defaultHotspot, CursorMode.Auto);
    }

    public void SetCursor(Texture2D cursor, Vector2 hotspot)
    {
        Cursor.SetCursor(cursor, hotspot, CursorMode.ForceSoftware);
    }
}
