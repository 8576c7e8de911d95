using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Rings/Gem Visual Database")]
public class GemVisualDatabase : ScriptableObject
{
    [System.Serializable]
    public class Entry
    {
        public ItemType gemItem;       // Amethyst / Opal / Crystal
        public Sprite sprite;
    }

    public List<Entry> entries = new List<Entry>();

    /// <summary>
    /// Returns the sprite of the first entry for this gem, or null if there is none.
    /// </summary>
    public Sprite Get(ItemType gemItem)
    {
        var e = entries.Find(x => x.gemItem == gemItem);
        return e != null ? e.sprite : null;
    }
}
