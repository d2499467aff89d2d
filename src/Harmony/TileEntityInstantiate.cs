/*
 * Builds the two custom tile entity classes for type values 200 and 201, returning false so the
 * original factory is skipped. Any other type falls through to the original.
 */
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
                case (TileEntityType)200:
                    __result = new TileEntityAOE(_chunk);
                    return false;
                case (TileEntityType)201:
                    __result = new TileEntityAdvancedSecureDoor(_chunk);
                    return false;
            }

            return true;
        }
    }
}
