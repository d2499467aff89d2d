/*
 * Sets the enabled state of one activation command on secure loot blocks. It acts only when the
 * block's tile entity is a secure loot container and the block's CanPickup property is not true.
 */
using HarmonyLib;
using UnityEngine;

namespace Harmony
{
    [HarmonyPatch(typeof(BlockSecureLoot))]
    [HarmonyPatch("GetBlockActivationCommands")]
    public class BlockSecureLootCommands
    {
        public static void Postfix(BlockSecureLoot __instance,
            BlockActivationCommand[] __result,
            WorldBase _world,
            int _clrIdx,
            Vector3i _blockPos)
        {
            if (_world.GetTileEntity(_clrIdx, _blockPos) is not TileEntitySecureLootContainer tileEntity)
            {
                return;
            }

            if (__instance.Properties.GetBool("CanPickup"))
            {
                return;
            }

            __instance.Properties.ParseFloat(BlockProps.TakeDelay, out float delay, 1f);
            // The slot is taken by reference, so the change lands in the array handed back to the
            // caller.
            ref BlockActivationCommand takeCommand = ref __result[6];

            // Since && binds tighter than ||, this reads as delay > 0 and (unlocked or on the
            // local player's land claim). A delay of zero or less always disables the command.
            takeCommand.enabled = delay > 0 && !tileEntity.IsLocked() ||
                                  delay > 0 && _world.IsMyLandProtectedBlock(_blockPos,
                                      _world.GetGameManager().GetPersistentLocalPlayer());
        }
    }
}
