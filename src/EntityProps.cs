/// <summary>
/// Read-only string keys for entity class properties such as hand item drops, rotation, collision
/// while dead and tint. Every field's value equals its own name, so CanRotate holds "CanRotate".
/// Because they are static readonly rather than const, callers read the values at run time instead
/// of having them copied in at compile time.
/// </summary>
public static class EntityProps
{
    public static readonly string CanBeDismembered = "CanBeDismembered";

    public static readonly string HandItemQualityRange = "HandItemQualityRange";

    public static readonly string HandItemDropOnDeath = "HandItemDropOnDeath";

    public static readonly string HandItemDropOnDeathChance = "HandItemDropOnDeathChance";

    public static readonly string HandItemDropOnDeathOverride = "HandItemDropOnDeathOverride";

    public static readonly string HandItemDropOnDeathSound = "HandItemDropOnDeathSound";

    public static readonly string CanRotate = "CanRotate";

    public static readonly string RotateTransform = "RotateTransform";

    public static readonly string CollideWhileDead = "CollideWhileDead";

    public static readonly string TintColor = "TintColor";
}
