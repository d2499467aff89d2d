/*
 * Before a wall volume is added to its prefab instance, collapses it to a zero-sized box. This is
 * skipped when trader protection is on, or when the volume's centre lies in one specific named
 * trader prefab. The original always runs afterwards.
 */
using HarmonyLib;

namespace Harmony
{
    [HarmonyPatch(typeof(WallVolume))]
    [HarmonyPatch("AddToPrefabInstance")]
    public class NoWallVolumes
    {
        public static bool Prefix(WallVolume __instance)
        {
            var prefab = GameManager.Instance.World.ChunkCache.ChunkProvider.GetDynamicPrefabDecorator()
                .GetPrefabAtPosition(__instance.Center, true);

            if (CustomTraderInfo.IsTraderProtected ||
                (prefab != null && prefab.location.Name == "trader_bob_by_MireMex"))
            {
                return true;
            }

            __instance.BoxMin = Vector3i.zero;
            __instance.BoxMax = Vector3i.zero;
            return true;
        }
    }
}
