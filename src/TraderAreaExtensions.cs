/// <summary>
/// Tests whether a position's x and z lie within the trader prefab's footprint, widened by one
/// block on each side; y is not checked.
/// </summary>
public static class TraderAreaExtensions
{
    public static bool IsWithin(this TraderArea trader, Vector3i pos)
    {
        return trader.Position.x - 1 <= pos.x && pos.x <= trader.Position.x + trader.PrefabSize.x + 1 && trader.Position.z - 1 <= pos.z && pos.z <= trader.Position.z + trader.PrefabSize.z + 1;
    }
}
