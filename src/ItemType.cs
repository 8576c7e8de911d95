/// <summary>
/// Everything a glint can drop: three metals for casting and three gems for setting. None is the
/// default, for an empty socket or no locked metal.
/// </summary>
public enum ItemType
{
    None,
    Copper,
    Silver,
    Gold,
    Amethyst,
    Opal,
    Crystal
}
