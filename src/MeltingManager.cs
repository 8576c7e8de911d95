using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The furnace: a metal dropped from the inventory melts at once into liquid metal for the molds.
/// </summary>
public class MeltingManager : MonoBehaviour, IDropHandler
{
    public static MeltingManager instance { get; private set; }

    [Header("Runtime")]
    public bool liquidMetalReady;

    public ItemType LockedMetalType { get; private set; }

    void Awake()
    {
        instance = this;
    }

    public void OnDrop(PointerEventData eventData)
    {
        var item = eventData.pointerDrag ? eventData.pointerDrag.GetComponent<DraggableItem>() : null;
        ItemType metal = item != null ? item.itemType : ItemType.None;

        if (metal != ItemType.Copper && metal != ItemType.Silver && metal != ItemType.Gold)
        {
            Debug.Log("Pec: roztavit jde jen kov.");
            return;
        }

        // One melt at a time: the liquid has to be poured into a mold first.
        if (liquidMetalReady)
        {
            Debug.Log("Pec: roztaveny kov uz je pripraven (" + LockedMetalType + ").");
            return;
        }

        if (!GameManager.instance.RemoveItem(metal, 1))
        {
            Debug.Log("Pec: neni kov v inventari: " + metal);
            return;
        }

        LockedMetalType = metal;
        liquidMetalReady = true;
        Debug.Log("Pec: roztaven kov " + metal);
    }

    /// <summary>
    /// Called by a mold once it has cast a ring from the liquid.
    /// </summary>
    public void UseLiquid()
    {
        liquidMetalReady = false;
        LockedMetalType = ItemType.None;
    }
}
