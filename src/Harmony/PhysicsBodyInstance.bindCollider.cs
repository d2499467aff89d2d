/*
 * This transpiler for bindCollider finds the first load of the "path not found" format string. It
 * deletes that instruction together with the 26 that follow it, and returns every other
 * instruction unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Emit;
using HarmonyLib;

namespace Harmony
{
    [HarmonyPatch(typeof(PhysicsBodyInstance), "bindCollider")]
    public static class PhysicsBodyInstanceNoWarning_Patch
    {
        [HarmonyTranspiler]
        public static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions)
        {
            List<CodeInstruction> il = new List<CodeInstruction>(instructions);
            for(int i = 0; i < il.Count; i++)
            {
                if (il[i].opcode == OpCodes.Ldstr && il[i].operand is string str && str == "PhysicsBodies {0}, {1}, path not found {2}")
                {
                    // The fixed count of 27 depends on the exact instruction layout of the target
                    // method. When the string is not found, nothing is removed.
                    il.RemoveRange(i, 27);
                    break;
                }
            }
            return il.AsEnumerable();
        }
    }
}
