/*
 * A singleton that draws random orders (shape, metal, gem) and judges rings dropped into an
 * OrderSlotTarget. Awake subscribes TryCompleteOrder to the slot's OnRingDelivered, and Start
 * draws the first order. A matching ring plays a sound, raises OnOrderCompleted, is destroyed and
 * cleared from the slot, and optionally triggers the next order. A wrong ring raises OnOrderFailed
 * and is unlocked again. OnOrderChanged fires for every new order so views such as OrderUI can
 * redraw.
 */
using UnityEngine;

public class OrderManager : MonoBehaviour
{
    public static OrderManager instance { get; private set; }

    [Header("Generation settings")]
    public int[] possibleShapes = new int[] { 1, 2, 3 };
    public ItemType[] possibleMetals = new ItemType[] { ItemType.Copper, ItemType.Silver, ItemType.Gold };
    public ItemType[] possibleGems = new ItemType[] { ItemType.Amethyst, ItemType.Opal, ItemType.Crystal };

    [Header("Runtime (current order)")]
    public int currentShapeId;
    public ItemType currentMetal;
    public ItemType currentGem;

    [Header("References")]
    public OrderSlotTarget orderSlot; // drag-drop slot
    public event System.Action OnOrderChanged;
    public event System.Action<RingDraggableUI> OnOrderCompleted;
    public event System.Action<RingDraggableUI> OnOrderFailed;

    [Header("Loop")]
    public bool autoGenerateOnStart = true;
    public bool autoGenerateNextAfterSuccess = true;
    public bool noRepeat = true;

    public int currentRewardCoins = 50;

    [Header("SFX (optional)")]
    public AudioClip orderCompleteSfx;
    [Range(0f, 1f)] public float orderCompleteVolume = 1f;

    [Header("Optional: route SFX to mixer")]
    public UnityEngine.Audio.AudioMixerGroup sfxMixerGroup;

    [Header("SFX Pitch Random")]
    public bool randomPitch = true;
    [Range(0.5f, 2f)] public float pitchMin = 0.95f;
    [Range(0.5f, 2f)] public float pitchMax = 1.05f;

    (int, ItemType, ItemType) lastOrder;

    void Awake()
    {
        // A second instance destroys itself and returns before subscribing, so only one manager
        // handles deliveries.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;

        // Without a slot no ring is ever delivered, but TryCompleteOrder can still be called
        // directly.
        if (orderSlot != null)
            orderSlot.OnRingDelivered += TryCompleteOrder;
        else
            Debug.LogWarning("OrderManager: orderSlot neni nastaveny v Inspectoru.");
    }

    void Start()
    {
        if (autoGenerateOnStart)
            GenerateNewOrder();
        else
            Debug.Log("OrderManager: autoGenerateOnStart=false");
    }

    public void GenerateNewOrder()
    {
        if (possibleShapes == null || possibleShapes.Length == 0) { Debug.LogWarning("OrderManager: possibleShapes prazdne."); return; }
        if (possibleMetals == null || possibleMetals.Length == 0) { Debug.LogWarning("OrderManager: possibleMetals prazdne."); return; }
        if (possibleGems == null || possibleGems.Length == 0) { Debug.LogWarning("OrderManager: possibleGems prazdne."); return; }

        // Up to 30 draws. With noRepeat, a draw identical to the previous order is rejected; with
        // 3×3×3 = 27 combinations, each draw repeats with chance 1/27.
        int tries = 30;
        while (tries-- > 0)
        {
            int s = possibleShapes[Random.Range(0, possibleShapes.Length)];
            ItemType m = possibleMetals[Random.Range(0, possibleMetals.Length)];
            ItemType g = possibleGems[Random.Range(0, possibleGems.Length)];

            if (noRepeat && s == lastOrder.Item1 && m == lastOrder.Item2 && g == lastOrder.Item3)
                continue;

            currentShapeId = s;
            currentMetal = m;
            currentGem = g;
            // Each new order resets the reward to 50 coins.
            currentRewardCoins = 50;

            lastOrder = (s, m, g);

            Debug.Log($" NOVA OBJEDNAVKA: shape={currentShapeId}, metal={currentMetal}, gem={currentGem}, reward={currentRewardCoins}");
            OnOrderChanged?.Invoke();

            return;
        }

        // Reached only after 30 rejected draws; the first entry of each array is used.
        Debug.Log("OrderManager: noRepeat fallback");
        currentShapeId = possibleShapes[0];
        currentMetal = possibleMetals[0];
        currentGem = possibleGems[0];

        Debug.Log($" NOVA OBJEDNAVKA: shape={currentShapeId}, metal={currentMetal}, gem={currentGem}, reward={currentRewardCoins}");
        OnOrderChanged?.Invoke();
    }

    public void TryCompleteOrder(RingDraggableUI ring)
    {
        if (ring == null) return;

        // All three must match. CurrentGem is None for a ring without a gem socket, so such a ring
        // matches only an order whose gem is None.
        bool match = ring.shapeId == currentShapeId && ring.metalItem == currentMetal && ring.CurrentGem == currentGem;

        if (match)
        {
            Debug.Log($" OBJEDNAVKA SPLNENA! +{currentRewardCoins} | chtela: {FormatOrder()} | dostala: {FormatRing(ring)}");
            PlayOrderCompleteSfx();

            // Raised before Destroy so handlers receive the ring before it is removed.
            OnOrderCompleted?.Invoke(ring);

            Destroy(ring.gameObject);

            // The slot still references the destroyed ring, so it is cleared and can accept the
            // next delivery.
            if (orderSlot != null)
                orderSlot.Clear();

            if (autoGenerateNextAfterSuccess)
                GenerateNewOrder();

            return;
        }
        else
        {
            Debug.Log(" SPATNY PRSTEN | chtela: " + FormatOrder() + " | dostala: " + FormatRing(ring));
            OnOrderFailed?.Invoke(ring);
            // The ring stays where it was dropped but can be dragged out again, undoing
            // LockInPlace from the slot.
            ring.UnlockForReuse();
        }
    }

    void PlayOrderCompleteSfx()
    {
        if (orderCompleteSfx == null) return;

        GameObject go = new GameObject("OrderCompleteSFX_" + orderCompleteSfx.name);
        DontDestroyOnLoad(go);

        AudioSource a = go.AddComponent<AudioSource>();
        a.playOnAwake = false;
        a.clip = orderCompleteSfx;
        a.volume = Mathf.Clamp01(orderCompleteVolume);
        a.spatialBlend = 0f;

        if (randomPitch) a.pitch = Random.Range(pitchMin, pitchMax);
        else a.pitch = 1f;

        if (sfxMixerGroup != null) a.outputAudioMixerGroup = sfxMixerGroup;

        a.Play();

        // Same pitch-scaled lifetime as the ring-creation sound: clip length divided by pitch,
        // plus 0.05 s.
        float len = orderCompleteSfx.length / Mathf.Max(0.01f, Mathf.Abs(a.pitch));
        Destroy(go, len + 0.05f);
    }

    string FormatOrder() => $"shape={currentShapeId}, metal={currentMetal}, gem={currentGem}";
    string FormatRing(RingDraggableUI r) => $"shape={r.shapeId}, metal={r.metalItem}, gem={r.CurrentGem}";
}
