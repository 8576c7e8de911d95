/*
 * Turns liquid metal held by MeltingManager into a draggable ring under outputParent when the mold
 * is clicked or FillWithMetal is called. While the pointer hovers, the cursor shows pourCursor
 * only if metal is ready. TryCreateRing runs its checks in a fixed order: mold empty, metal ready,
 * metal is Copper, Silver or Gold, Inspector references set, sprite found. Only after all of them
 * pass does it consume the liquid, spawn and initialise the ring, and play a one-shot sound on a
 * temporary object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Mold : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [Header("Optional preview in mold (can be null)")]
    public Image moldPreviewImage;

    [Header("Form settings")]
    public int ringShapeID = 1;

    [Header("Spawn ring UI")]
    public RingVisualDatabase ringDB;
    public RingDraggableUI ringPrefab;
    public Transform outputParent;
    public Canvas rootCanvas;

    [Header("Cursor (optional)")]
    public Texture2D pourCursor;
    public Vector2 pourHotspot = Vector2.zero;

    [Header("SFX (optional)")]
    public AudioClip createRingSfx;
    [Range(0f, 1f)] public float createRingVolume = 1f;

    [Header("Optional: route SFX to mixer")]
    public UnityEngine.Audio.AudioMixerGroup sfxMixerGroup;

    [Header("SFX Pitch Random")]
    public bool randomPitch = true;
    [Range(0.5f, 2f)] public float pitchMin = 0.95f;
    [Range(0.5f, 2f)] public float pitchMax = 1.05f;

    /// <summary>
    /// Set only between pointer enter and exit, so UpdateCursor called after a refused pour cannot
    /// switch to the pour cursor while the pointer is elsewhere.
    /// </summary>
    bool isHovering;

    public void OnPointerEnter(PointerEventData eventData)
    {
        isHovering = true;
        UpdateCursor();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isHovering = false;
        ResetCursorToDefault();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        TryCreateRing();
    }

    public void FillWithMetal()
    {
        TryCreateRing();
    }

    bool IsMoldOccupied()
    {
        // With no output parent there is nowhere to look, so the mold counts as empty and
        // TryCreateRing later stops at the reference check.
        if (outputParent == null) return false;
        // includeInactive is true, so a ring whose GameObject is disabled still blocks a new pour.
        return outputParent.GetComponentInChildren<RingDraggableUI>(true) != null;
    }

    void UpdateCursor()
    {
        if (!isHovering) return;

        // All three conditions must hold; if any fails the code falls through to the default
        // cursor.
        if (MeltingManager.instance != null &&
            MeltingManager.instance.liquidMetalReady &&
            pourCursor != null)
        {
            Cursor.SetCursor(pourCursor, pourHotspot, CursorMode.ForceSoftware);
            return;
        }

        ResetCursorToDefault();
    }

    void ResetCursorToDefault()
    {
        // CursorManager's default is preferred when it exists; otherwise the system cursor is
        // restored.
        if (CursorManager.I != null)
        {
            CursorManager.I.ApplyDefault();
            return;
        }

        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
    }

    void TryCreateRing()
    {
        if (IsMoldOccupied())
        {
            Debug.Log("Forma je obsazená – nejdřív vyndej prsten.");
            return;
        }

        if (MeltingManager.instance == null || !MeltingManager.instance.liquidMetalReady)
        {
            Debug.Log("Forma: zadny roztaveny kov neni pripraven.");
            UpdateCursor();
            return;
        }

        ItemType metal = MeltingManager.instance.LockedMetalType;
        // Any other item type, for example a gem or None, is refused before anything is consumed.
        if (metal != ItemType.Copper && metal != ItemType.Silver && metal != ItemType.Gold)
        {
            Debug.LogWarning("Mold: LockedMetalType neni kov: " + metal);
            return;
        }

        if (ringDB == null || ringPrefab == null || outputParent == null || rootCanvas == null)
        {
            Debug.LogWarning("Mold: chybi reference (ringDB/ringPrefab/outputParent/rootCanvas) v Inspectoru.");
            return;
        }

        Sprite ringSprite = ringDB.GetSprite(ringShapeID, metal);
        if (ringSprite == null)
        {
            Debug.LogWarning("Mold: chybi sprite v DB pro shape=" + ringShapeID + ", metal=" + metal);
            return;
        }

        // Reached only after every check passed, so each refused pour leaves the metal available.
        MeltingManager.instance.UseLiquid();

        if (moldPreviewImage != null)
        {
            moldPreviewImage.enabled = true;
            moldPreviewImage.sprite = ringSprite;
        }

        // The ring becomes a child of outputParent, which is what IsMoldOccupied finds on the next
        // click.
        RingDraggableUI ringUI = Instantiate(ringPrefab, outputParent);
        RectTransform ringRT = ringUI.GetComponent<RectTransform>();
        ringRT.anchoredPosition = Vector2.zero;

        // Init stores shape and metal, which OrderManager compares against the order, and it
        // applies the docked pose.
        ringUI.Init(ringSprite, ringShapeID, metal, rootCanvas);

        PlayCreateRingSfx();

        Debug.Log("Mold: Vytvoren prsten UI shape=" + ringShapeID + ", metal=" + metal);

        // After a successful pour the cursor returns to the default even if the pointer is still
        // over the mold.
        ResetCursorToDefault();
    }

    void PlayCreateRingSfx()
    {
        if (createRingSfx == null) return;

        GameObject go = new GameObject("CreateRingSFX_" + createRingSfx.name);
        // Kept across scene loads so the sound is not cut off; the timed Destroy below removes it.
        DontDestroyOnLoad(go);

        AudioSource a = go.AddComponent<AudioSource>();
        a.playOnAwake = false;
        a.clip = createRingSfx;
        a.volume = Mathf.Clamp01(createRingVolume);
        a.spatialBlend = 0f;

        if (randomPitch) a.pitch = Random.Range(pitchMin, pitchMax);
        else a.pitch = 1f;

        if (sfxMixerGroup != null) a.outputAudioMixerGroup = sfxMixerGroup;

        a.Play();

        // Playback length scales inversely with pitch: a 1.0 s clip at pitch 1.05 lasts about
        // 0.952 s. Max guards against division by zero, and 0.05 s is added as margin.
        float len = createRingSfx.length / Mathf.Max(0.01f, Mathf.Abs(a.pitch));
        Destroy(go, len + 0.05f);
    }
}
