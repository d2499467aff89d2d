/*
 * Lets StartRage run only for humans spawned by a game event, or whose entity class sets CanRage
 * to true. Returning false from the prefix skips the original.
 */
using System.Linq;
using HarmonyLib;

namespace Harmony
{
    [HarmonyPatch(typeof(EntityHuman))]
    [HarmonyPatch("StartRage")]
    public class EntityRage_Patch
    {
        public static bool Prefix(EntityHuman __instance)
        {
            __instance.EntityClass.Properties.ParseBool("CanRage", out bool canRage, false);

            return GameEventManager.Current.spawnEntries.Any(entry => entry.SpawnedEntity.Equals(__instance)) | canRage;
        }
    }
}
