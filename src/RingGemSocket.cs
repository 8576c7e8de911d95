/*
 * Accepts a gem dropped onto a ring's socket, takes one of that gem from the GameManager inventory
 * and shows its UI sprite on the ring. OnDrop runs every rule check and charges the inventory.
 * SetGemVisual only sets or clears the picture and the stored type, which lets a ring that already
 * had a gem be restored. Other code reads CurrentGem back, for example the showcase when it
 * snapshots a ring.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RingGemSocket : MonoBehaviour, IDropHandler
{
    [Header("Rules")]
    public bool onlyWhenRingPlacedInTarget = true;
    public bool onlyOneGem = true;

    [Header("Refs")]
    public RingDraggableUI ring;
    public Image gemImage;
    public GemVisualDatabase gemDB;

    [Header("SFX (optional)")]
    public AudioClip insertGemSfx;
    [Range(0f, 1f)] public float insertGemVolume = 1f;
    [Header("Optional: route SFX to mixer")]
    public UnityEngine.Audio.AudioMixerGroup sfxMixerGroup;

    [Header("SFX Pitch Random")]
    public bool randomPitch = true;
    [Range(0.5f, 2f)] public float pitchMin = 0.95f;
    [Range(0.5f, 2f)] public float pitchMax = 1.05f;

    private ItemType currentGem = ItemType.None;
    public ItemType CurrentGem => currentGem;

    void Awake()
    {
        if (ring == null)
            ring = GetComponentInParent<RingDraggableUI>();

        // The gem image stays hidden until a gem is set, and raycastTarget is turned off so the
        // picture itself does not catch pointer raycasts.
        if (gemImage != null)
        {
            gemImage.enabled = false;
            gemImage.raycastTarget = false;
            gemImage.preserveAspect = true;
        }
    }

    public void OnDrop(PointerEventData eventData)
    {
        Debug.Log("GemSocket OnDrop fired");

        if (ring == null)
            ring = GetComponentInParent<RingDraggableUI>();

        if (ring == null || gemImage == null || gemDB == null)
            return;

        // ring must be committed on target
        if (onlyWhenRingPlacedInTarget)
        {
            // The search starts at the ring's parent and goes up, so it only succeeds while the
            // ring sits under a RingPlaceTarget, which parents a ring under its snap point or
            // under itself.
            var placeTarget = (ring.transform.parent != null) ? ring.transform.parent.GetComponentInParent<RingPlaceTarget>() : null;
            if (placeTarget == null)
                return;
        }

        // With onlyOneGem, a socket that already holds any gem refuses further drops.
        if (onlyOneGem && currentGem != ItemType.None)
            return;

        var drag = eventData.pointerDrag ? eventData.pointerDrag.GetComponent<DraggableItem>() : null;
        if (drag == null) return;

        ItemType gemType = drag.itemType;
        if (!IsGem(gemType)) return;

        // GemDB returns UI sprite (not world sprite)
        Sprite uiGemSprite = gemDB.Get(gemType);
        if (uiGemSprite == null)
        {
            Debug.LogWarning($"GemDB nema sprite pro: {gemType}");
            return;
        }

        // The inventory is charged only after the sprite lookup succeeds, so a missing sprite
        // never costs the player a gem; if the item isn't owned, nothing changes.
        if (!GameManager.instance.RemoveItem(gemType, 1))
        {
            Debug.Log($"Neni minerál v inventari: {gemType}");
            return;
        }

        currentGem = gemType;
        gemImage.sprite = uiGemSprite;
        gemImage.enabled = true;
        PlayInsertGemSfx();

        Debug.Log($"Osazen kamen: {gemType}");

    }
    /// <summary>
    /// Only Amethyst, Opal and Crystal count as gems; metals and None are rejected.
    /// </summary>
    bool IsGem(ItemType t)
    {
        return t == ItemType.Amethyst || t == ItemType.Opal || t == ItemType.Crystal;
    }

    public void SetGemVisual(ItemType gemType)
    {
        if (gemImage == null) return;

        // None clears the socket even when no gem database is assigned.
        if (gemType == ItemType.None)
        {
            currentGem = ItemType.None;
            gemImage.sprite = null;
            gemImage.enabled = false;
            return;
        }

        if (gemDB == null)
        {
            Debug.LogWarning("RingGemSocket: gemDB is null, can't set gem visual.");
            return;
        }

        Sprite s = gemDB.Get(gemType);
        if (s == null)
        {
            Debug.LogWarning($"RingGemSocket: GemDB nema sprite pro: {gemType}");
            return;
        }

        currentGem = gemType;
        gemImage.sprite = s;
        gemImage.enabled = true;
    }

    private void PlayInsertGemSfx()
    {
        if (insertGemSfx == null)
            return;

        // The sound plays on its own object that is kept across scene loads, so a scene change
        // right after insertion does not cut it off.
        GameObject go = new GameObject($"InsertGemSFX_{insertGemSfx.name}");
        Object.DontDestroyOnLoad(go);

        AudioSource source = go.AddComponent<AudioSource>();
        source.playOnAwake = false;
        source.clip = insertGemSfx;
        source.volume = Mathf.Clamp01(insertGemVolume);
        source.spatialBlend = 0f;
        source.pitch = randomPitch ? Random.Range(pitchMin, pitchMax) : 1f;
        if (sfxMixerGroup != null)
            source.outputAudioMixerGroup = sfxMixerGroup;

        source.Play();

        // Playback lasts the clip length divided by pitch: a 1 s clip at pitch 0.95 plays about
        // 1.053 s, so the object goes after about 1.103 s. The 0.01 floor avoids dividing by zero.
        float destroyDelay = insertGemSfx.length / Mathf.Max(0.01f, Mathf.Abs(source.pitch));
        Object.Destroy(go, destroyDelay + 0.05f);
    }
}
