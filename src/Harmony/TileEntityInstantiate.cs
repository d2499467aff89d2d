using HarmonyLib;

namespace Harmony
{
    [HarmonyPatch(typeof(TileEntity))]
    [HarmonyPatch("Instantiate")]
    public class TileEntityInstantiate
    {
        public static bool Prefix(ref TileEntity __result, TileEntityType type, Chunk _chunk)
        {
            switch (type)
            {
                case TileEntityType.AOE:
                    __result = new TileEntityAOE(_chunk);
                    return false;
                case TileEntityType.AdvancedSecureDoor:
                    __result = new TileEntityAdvancedSecureDoor(_chunk);
                    return false;
            }

            return true;
        }
    }
}
