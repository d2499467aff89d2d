/*
 * After the game builds a signed secure loot block's activation commands, this enables the entry
 * at index 7 only when the block's TakeDelay is positive and either the container is unlocked or
 * the block lies on the local player's land claim.
 */
using HarmonyLib;
using UnityEngine;

namespace Harmony
{
    [HarmonyPatch(typeof(BlockSecureLootSigned))]
    [HarmonyPatch("GetBlockActivationCommands")]
    public class BlockSecureLootSignedCommands
    {
        public static void Postfix(BlockSecureLootSigned __instance,
            BlockActivationCommand[] __result,
            WorldBase _world,
            int _clrIdx,
            Vector3i _blockPos)
        {
            if (_world.GetTileEntity(_clrIdx, _blockPos) is not TileEntitySecureLootContainerSigned tileEntity)
            {
                return;
            }

            // A block without TakeDelay counts as 1, so only an explicit zero or negative value
            // keeps the command disabled.
            __instance.Properties.ParseFloat(BlockProps.TakeDelay, out float delay, 1f);
            ref BlockActivationCommand takeCommand = ref __result[7];

            takeCommand.enabled = delay > 0 && !tileEntity.IsLocked() ||
                                  delay > 0 && _world.IsMyLandProtectedBlock(_blockPos,
                                      _world.GetGameManager().GetPersistentLocalPlayer());
        }
    }
}
