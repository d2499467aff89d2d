/*
 * Gives light blocks a take command alongside their toggle and edit commands. Init adds the
 * command, GetBlockActivationCommands enables toggle, edit and take, and GetActivationText words
 * the toggle prompt by the current light state. A prefix on OnBlockActivated handles the light,
 * edit and take commands itself, and lets the original method run whenever it does not handle a
 * command.
 */
using HarmonyLib;

namespace Harmony
{
    [HarmonyPatch(typeof(BlockLight), "Init")]
    public class BlockLight_AddCommands
    {
        public static void Postfix(BlockLight __instance)
        {
            BlockHelpers.AddBlockCommand(ref __instance.cmds, new BlockActivationCommand("take", "hand", false));
        }
    }

    [HarmonyPatch(typeof(BlockLight), "OnBlockActivated")]
    public class BlockLight_HandleCommandActivation
    {
        /// <summary>
        /// Returning false skips the original OnBlockActivated and makes __result the method's
        /// result; returning true leaves the command to the original. The take delay defaults to 1
        /// second here.
        /// </summary>
        public static bool Prefix(BlockLight __instance, ref bool __result, string _commandName, WorldBase _world, int _cIdx, Vector3i _blockPos, BlockValue _blockValue, EntityAlive _player)
        {
            DynamicProperties properties = __instance.Properties;

            // Take commmand Properties
            properties.ParseFloat(BlockProps.TakeDelay, out float takeDelay, 1.0f);
            properties.ParseString(BlockProps.TakeItemOverride, out string takeItemOverride, string.Empty);
            properties.ParseFloat(BlockProps.TakeItemOverrideChance, out float takeItemOverrideChance, 1.0f);

            switch (_commandName)
            {
                case "light":
                    // When updateLightState reports failure, the switch breaks and the original
                    // method gets its turn with the same command.
                    if (__instance.updateLightState(_world, _cIdx, _blockPos, _blockValue, true, false))
                    {
                        __result = true;
                        return false;
                    }
                    break;
                case "edit":
                    TileEntityLight tileEntity = _world.GetTileEntity(_cIdx, _blockPos) as TileEntityLight;
                    EntityPlayerLocal localPlayer = _player as EntityPlayerLocal;
                    // Edit opens the editor only for the local player; any other activator falls
                    // through to the original method.
                    if (localPlayer != null)
                    {
                        XUiC_LightEditor.Open(localPlayer.PlayerUI, tileEntity, _blockPos, _world as World, _cIdx, __instance);
                        __result = true;
                        return false;
                    }
                    break;
                case "take":
                    BlockHelpers.TakeItemWithTimer(_cIdx, _blockPos, _blockValue, _player, takeDelay, takeItemOverride, takeItemOverrideChance);
                    __result = true;
                    return false;
            }
            return true;
        }
    }

    [HarmonyPatch(typeof(BlockLight), "GetActivationText")]
    public class BlockLight_SetActivationText
    {
        public static void Postfix(BlockLight __instance, ref string __result, BlockValue _blockValue)
        {
            // Lights that are not runtime switches keep the original prompt.
            if (!__instance.isRuntimeSwitch)
                return;

            DynamicProperties properties = __instance.Properties;
            properties.ParseString(BlockProps.DisplayNameOn, out string onValue, "useSwitchLightOn");
            properties.ParseString(BlockProps.DisplayNameOff, out string offValue, "useSwitchLightOff");

            // The prompt names the action that will happen, so a lit light shows the off label and
            // a dark one shows the on label. Without DisplayNameOn or DisplayNameOff properties,
            // the useSwitchLight keys are looked up.
            if (__instance.IsLightOn(_blockValue))
                __result = Localization.Get(offValue);
            else
                __result = Localization.Get(onValue);
        }
    }

    [HarmonyPatch(typeof(BlockLight), "GetBlockActivationCommands")]
    public class BlockLight_SetBlockActivationCommands
    {
        public static void Postfix(BlockLight __instance, BlockActivationCommand[] __result, WorldBase _world, Vector3i _blockPos)
        {
            __instance.Properties.ParseFloat(BlockProps.TakeDelay, out float takeDelay, 1.0f);
            __instance.Properties.ParseBool(BlockProps.TakeLandClaimRequired, out bool isLandClaimRequired, false);

            BlockEntityData bed = _world.GetChunkFromWorldPos(_blockPos)?.GetBlockEntity(_blockPos);
            // Edit depends on the block's spawned transform carrying light components; with no
            // block entity or no transform, edit stays off.
            bool hasWirelessControl = bed != null && bed.bHasTransform && LightHelpers.HasLightComponents(bed.transform);
            bool isLandClaimed = _world.IsMyLandProtectedBlock(_blockPos, _world.GetGameManager().GetPersistentLocalPlayer());

            __result[0].enabled = __instance.isRuntimeSwitch || _world.IsEditor();          // Toggle
            // && binds tighter than ||, so edit is enabled only with wireless control and either a
            // runtime switch or the editor.
            __result[1].enabled = hasWirelessControl && __instance.isRuntimeSwitch || (hasWirelessControl && _world.IsEditor());       // Edit
            // Take reduces to a positive delay and either no land-claim requirement or a protected
            // block. For example, a delay of 1 with TakeLandClaimRequired true is enabled only on
            // land protected for the local player.
            __result[3].enabled = (takeDelay > 0f && !isLandClaimRequired) || (takeDelay > 0f && isLandClaimRequired && isLandClaimed);      // Take
        }
    }
}
