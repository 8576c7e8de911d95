/*
 * Maps a ring shape id and metal to a sprite. GetSprite returns the first entry matching both, or
 * null if none does, so a duplicated pair resolves to the earlier entry.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Rings/Ring Visual Database")]
public class RingVisualDatabase : ScriptableObject
{
    [System.Serializable]
    public class Entry
    {
        public int shapeId;            // 1..N
        public ItemType metalItem;     // Gold / Silver / Copper
        public Sprite sprite;
    }

    public List<Entry> entries = new List<Entry>();

    public Sprite GetSprite(int shapeId, ItemType metalItem)
    {
        var e = entries.Find(x => x.shapeId == shapeId && x.metalItem == metalItem);
        return e != null ? e.sprite : null;
    }
}
