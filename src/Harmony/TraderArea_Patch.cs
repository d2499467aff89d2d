/*
 * When trader protection is off, gives each newly built trader area a protect size of (2, 0, 2).
 * Its protect position works out to Position, because the two half-size terms cancel.
 */
using HarmonyLib;

namespace Harmony
{
    [HarmonyPatch(typeof(TraderArea))]
    [HarmonyPatch(MethodType.Constructor)]
    [HarmonyPatch(new[] { typeof(Vector3i), typeof(Vector3i), typeof(Vector3i), typeof(System.Collections.Generic.List<Prefab.PrefabTeleportVolume>) })]
    public class TraderArea_Patch
    {
        public static void Postfix(TraderArea __instance)
        {
            if (!CustomTraderInfo.IsTraderProtected)
            {
                __instance.ProtectSize = Vector3i.zero;
                __instance.ProtectSize.x += 2;
                __instance.ProtectSize.z += 2;
                __instance.ProtectPosition = (__instance.Position + (__instance.PrefabSize / 2) - (__instance.PrefabSize / 2));

            }
        }
    }
}
