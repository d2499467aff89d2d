/*
 * Rewrites constants in the move controller's Update so that its toolbelt slot limits read 12
 * instead of 10. This matches the 12 returned by the play-mode slot getter patch.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Emit;
using HarmonyLib;

namespace Harmony
{
    [HarmonyPatch(typeof(PlayerMoveController))]
    [HarmonyPatch(nameof(PlayerMoveController.Update))]
    public class PlayerMoveController_ChangeToolbeltSlotSize
    {
        public static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions)
        {
            var patchedInstructions = new List<CodeInstruction>(instructions);

            for (int i = 0; i < patchedInstructions.Count; i++)
            {
                // A short-form ldc.i4.s 10 becomes a long-form ldc.i4 12. The opcode changes
                // because the operand stored here is an int, and ldc.i4 is the form that takes
                // one.
                if (patchedInstructions[i].opcode == OpCodes.Ldc_I4_S && (sbyte)patchedInstructions[i].operand == 10)
                {
                    patchedInstructions[i].opcode = OpCodes.Ldc_I4;
                    patchedInstructions[i].operand = 12;
                }

                // A long-form 10 loaded right after a ble branch is changed in place to 12. Its
                // opcode already takes an int operand.
                if (patchedInstructions[i].opcode == OpCodes.Ble && patchedInstructions[i + 1].opcode == OpCodes.Ldc_I4 &&
                    (int)patchedInstructions[i + 1].operand == 10)
                {
                    patchedInstructions[i + 1].operand = 12;
                }
            }

            return patchedInstructions.AsEnumerable();
        }
    }
}
