/*
 * Rewrites the blood moon party's SpawnZombie method so that every string literal equal to
 * RadiatedVulture is loaded as NanoDrone instead. All other instructions are left untouched.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Emit;
using HarmonyLib;

namespace Harmony
{
    [HarmonyPatch(typeof(AIDirectorBloodMoonParty))]
    [HarmonyPatch("SpawnZombie")]
    public static class BloodMoonReplaceVehicleSpawn_Patch
    {
        public static readonly string RadiatedVulture = "animalZombieVultureRadiated";
        public static readonly string NanoDrone = "robotDroneNano";

        [HarmonyTranspiler]
        public static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions)
        {
            var patchedInstructions = new List<CodeInstruction>(instructions);

            for (int i = 0; i < patchedInstructions.Count; i++)
            {
                // Only ldstr instructions with that exact operand change. The opcode stays the
                // same, so the stack behaviour is unchanged.
                if (patchedInstructions[i].opcode == OpCodes.Ldstr &&
                    patchedInstructions[i].operand is string entityName && entityName == RadiatedVulture)
                {
                    patchedInstructions[i].operand = NanoDrone;
                }
            }

            return patchedInstructions.AsEnumerable();
        }
    }
}
