using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton inventory that counts collected items by type and survives scene loads, so what the
/// walk collects reaches the workshop.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager instance { get; private set; }

    readonly Dictionary<ItemType, int> items = new Dictionary<ItemType, int>();

    void Awake()
    {
        // Every scene holds a GameManager; the one kept from an earlier scene wins and the new one
        // destroys its own GameObject.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void AddItem(ItemType type, int amount)
    {
        items.TryGetValue(type, out int have);
        items[type] = have + amount;
        Debug.Log("Inventar: " + type + " = " + items[type]);
    }

    /// <summary>
    /// Takes the items only when enough are held; otherwise returns false and changes nothing.
    /// </summary>
    public bool RemoveItem(ItemType type, int amount)
    {
        items.TryGetValue(type, out int have);
        if (have < amount)
            return false;

        items[type] = have - amount;
        Debug.Log("Inventar: " + type + " = " + items[type]);
        return true;
    }
}
