/*
 * Stores rings dropped on it as snapshots of shape, metal and gem, destroys the dragged ring, and
 * draws the stored rings as locked display copies in a grid of cells. Slot i of the stored array
 * is drawn in cell i, so EnsureCells builds the cell list before RenderRings fills it. Each render
 * clears every cell's children and rebuilds all copies from the snapshots. The panel starts hidden
 * and is redrawn whenever ToggleShowcase opens it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ShowcaseGridTarget : MonoBehaviour, IDropHandler
{
    [System.Serializable]
    public struct RingSnapshot
    {
        public int shapeId;
        public ItemType metalItem;
        public ItemType gemItem;
    }

    [Header("UI Panel")]
    public GameObject showcasePanel;

    [Header("Grid")]
    public Transform gridParent;            // ShowcaseGrid
    public RectTransform cellPrefab;        // ShowcaseCellPrefab
    public int capacity = 12;

    [Header("Ring rendering")]
    public GameObject ringPrefab;           // RingUI_Prefab
    public RingVisualDatabase ringDB;
    public Canvas rootCanvas;

    [Header("Rules")]
    public bool lockRingAfterPlace = true;

    [Header("Fit")]
    [Range(0.1f, 1f)] public float cellPadding = 0.95f;

    [Header("SFX (optional)")]
    public AudioClip storeRingSfx;
    [Range(0f, 1f)] public float storeRingVolume = 1f;
    [Header("Optional: route SFX to mixer")]
    public UnityEngine.Audio.AudioMixerGroup sfxMixerGroup;

    [Header("SFX Pitch Random")]
    public bool randomPitch = true;
    [Range(0.5f, 2f)] public float pitchMin = 0.95f;
    [Range(0.5f, 2f)] public float pitchMax = 1.05f;

    /// <summary>
    /// Null marks an empty slot. A filled slot keeps only shape, metal and gem, which is all
    /// RenderRings can restore.
    /// </summary>
    private RingSnapshot?[] stored;
    private RectTransform[] cells;

    void Awake()
    {
        stored = new RingSnapshot?[capacity];
        EnsureCells();
        // Destroys the children of all cells, including cells reused from existing scene objects.
        ClearRingsVisualOnly();

        if (showcasePanel != null)
            showcasePanel.SetActive(false);
    }

    public void ToggleShowcase()
    {
        if (showcasePanel == null) return;

        bool now = !showcasePanel.activeSelf;
        showcasePanel.SetActive(now);

        // Rings are drawn only on opening; closing just hides the panel.
        if (now) RenderRings();

        Debug.Log("Showcase open. stored=" + (stored == null ? -1 : stored.Length));
    }

    public void OnDrop(PointerEventData eventData)
    {
        var ring = eventData.pointerDrag ? eventData.pointerDrag.GetComponent<RingDraggableUI>() : null;
        if (ring == null) return;

        int free = GetFirstFreeIndex();
        // When every slot is full, the dragged ring is neither stored nor destroyed.
        if (free < 0) return;

        // uloz snapshot
        stored[free] = new RingSnapshot
        {
            shapeId = ring.shapeId,
            metalItem = ring.metalItem,
            gemItem = ring.CurrentGem
        };
        // Only the snapshot survives; the dragged object is destroyed, and the grid shows a fresh
        // copy built by RenderRings.
        PlayStoreRingSfx();

        // vlastni ring znici (je ulozen ve skladu)
        Destroy(ring.gameObject);

        // prekreslit grid
        RenderRings();
    }

    int GetFirstFreeIndex()
    {
        for (int i = 0; i < stored.Length; i++)
            if (!stored[i].HasValue)
                return i;
        return -1;
    }

    void RenderRings()
    {
        Debug.Log("RenderRings called. gridParent=" + (gridParent ? gridParent.name : "NULL") +
          " cells=" + (cells == null ? -1 : cells.Length));

        EnsureCells();
        if (cells == null) return;

        // nejdriv uklid vizualni buneck (jen deti), ne cely grid!
        ClearRingsVisualOnly();

        for (int i = 0; i < stored.Length && i < cells.Length; i++)
        {
            if (!stored[i].HasValue) continue;

            var s = stored[i].Value;
            var cellRT = cells[i];

            // Parenting with worldPositionStays false puts the copy in the cell's local space
            // before it is centered.
            var go = Instantiate(ringPrefab);
            go.transform.SetParent(cellRT, false);

            var ring = go.GetComponent<RingDraggableUI>();
            // A prefab lacking RingDraggableUI or RectTransform yields no copy for that slot.
            if (ring == null) { Destroy(go); continue; }

            var rt = go.GetComponent<RectTransform>();
            if (rt == null) { Destroy(go); continue; }

            rt.anchoredPosition = Vector2.zero;
            rt.localRotation = Quaternion.identity;

            Sprite sp = ringDB != null ? ringDB.GetSprite(s.shapeId, s.metalItem) : null;

            // The gem is then restored with SetGemVisual rather than a drop, so the inventory is
            // not charged again.
            ring.Init(sp, s.shapeId, s.metalItem, rootCanvas);

            // KAMEN OBNOVIT VIZUALNE
            if (ring.gemSocket != null)
                ring.gemSocket.SetGemVisual(s.gemItem);

            // sklad = bez input, volitelne zamceno
            ring.ApplyShowcase();

            // Fitting happens after Init, which may change the rect size that the scale is based
            // on, and after the showcase pose, which would set the scale back.
            FitByScale(rt, cellRT);

            if (lockRingAfterPlace)
                ring.LockInPlace();

            Debug.Log("Spawning ring at index " + i +
                      " shape=" + s.shapeId +
                      " metal=" + s.metalItem +
                      " gem=" + s.gemItem);
        }
    }

    void ClearRingsVisualOnly()
    {
        if (cells == null) return;

        for (int i = 0; i < cells.Length; i++)
        {
            var cell = cells[i];
            // Children are walked from the last index down, and every child of a cell is
            // destroyed, not only ring copies.
            for (int c = cell.childCount - 1; c >= 0; c--)
                Destroy(cell.GetChild(c).gameObject);
        }
    }

    void FitByScale(RectTransform ringRT, RectTransform cellRT)
    {
        if (ringRT == null || cellRT == null) return;

        // reset scale
        ringRT.localScale = Vector3.one;

        // A ring rect that has no size yet is treated as 100 by 100.
        float rw = ringRT.rect.width;
        float rh = ringRT.rect.height;
        if (rw <= 0.01f) rw = 100f;
        if (rh <= 0.01f) rh = 100f;

        float cw = cellRT.rect.width;
        float ch = cellRT.rect.height;

        // If the cell has no measurable size, the ring keeps scale 1.
        if (cw <= 0.01f || ch <= 0.01f) return;

        // A uniform scale fits the whole ring: a 200 by 100 ring in a 100 by 100 cell gets
        // min(0.5, 1) × 0.95 = 0.475.
        float scale = Mathf.Min(cw / rw, ch / rh) * cellPadding;
        ringRT.localScale = new Vector3(scale, scale, 1f);
    }

    void EnsureCells()
    {
        if (gridParent == null || cellPrefab == null)
            return;

        // The array is rebuilt only when its length differs from capacity; otherwise the filled
        // entries are kept.
        if (cells == null || cells.Length != capacity)
            cells = new RectTransform[capacity];

        for (int i = 0; i < capacity; i++)
        {
            if (cells[i] == null)
            {
                // pokus se pouzit jiz existujici buneck ve scene (podle poradi)
                RectTransform existing = null;
                // Existing grid children are claimed by order, so the i-th child becomes cell i;
                // only missing indices spawn a new cell prefab.
                if (i < gridParent.childCount)
                    existing = gridParent.GetChild(i) as RectTransform;

                if (existing != null)
                {
                    cells[i] = existing;
                }
                else
                {
                    // fallback: spawn prefab
                    var go = Instantiate(cellPrefab, gridParent);
                    go.name = "ShowcaseCell_" + i;
                    cells[i] = go;
                }
            }
        }
    }

    void PlayStoreRingSfx()
    {
        if (storeRingSfx == null)
            return;

        // As with the gem sound, this object survives scene loads and is destroyed after the clip
        // length divided by pitch plus 0.05 s.
        GameObject go = new GameObject($"StoreRingSFX_{storeRingSfx.name}");
        Object.DontDestroyOnLoad(go);

        AudioSource source = go.AddComponent<AudioSource>();
        source.playOnAwake = false;
        source.clip = storeRingSfx;
        source.volume = Mathf.Clamp01(storeRingVolume);
        source.spatialBlend = 0f;
        source.pitch = randomPitch ? Random.Range(pitchMin, pitchMax) : 1f;
        if (sfxMixerGroup != null)
            source.outputAudioMixerGroup = sfxMixerGroup;

        source.Play();

        float destroyDelay = storeRingSfx.length / Mathf.Max(0.01f, Mathf.Abs(source.pitch));
        Object.Destroy(go, destroyDelay + 0.05f);
    }
}
