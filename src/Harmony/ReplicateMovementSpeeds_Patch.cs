/*
 * After each position update, calls the base ReplicateSpeeds for entities that are simulated
 * locally and do not use root motion.
 */
using HarmonyLib;

namespace Harmony
{
    [HarmonyPatch(typeof(EntityAlive))]
    [HarmonyPatch("OnUpdatePosition")]
    public class ReplicateMovementSpeeds_Patch
    {
        private static void Postfix(EntityAlive __instance)
        {
            if (!__instance.RootMotion && !__instance.isEntityRemote)
            {
                Patch.ReplicateSpeeds(__instance);
            }
        }

        [HarmonyPatch]
        public class Patch
        {
            /// <summary>
            /// The Original reverse patch type makes Harmony copy Entity.ReplicateSpeeds into this
            /// empty stub, so calling the stub runs that body for the given entity.
            /// </summary>
            [HarmonyReversePatch(HarmonyReversePatchType.Original)]
            [HarmonyPatch(typeof(Entity), "ReplicateSpeeds")]
            public static void ReplicateSpeeds(Entity instance)
            {
            }
        }
    }
}
