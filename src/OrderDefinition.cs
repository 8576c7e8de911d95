/*
 * A project asset that holds one order's required shape, metal and gem, plus an optional preview
 * sprite and coin reward.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Orders/Order Definition")]
public class OrderDefinition : ScriptableObject
{
    [Header("Optional UI")]
    public Sprite previewSprite;

    [Header("Requirements")]
    public int shapeId = 1;           // Shape 1..3
    public ItemType metalItem = ItemType.Gold;   // Metal required
    public ItemType gemItem = ItemType.Amethyst; // Gem required

    [Header("Reward")]
    public int rewardCoins = 50;
}
