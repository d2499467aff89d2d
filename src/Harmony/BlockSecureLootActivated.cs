/*
 * Takes over the take command on secure loot blocks after the original activation handler has run.
 * It reads the block's take delay, replacement item and replacement chance. It refuses the pickup
 * with a tooltip unless the container is both empty and touched. Otherwise it starts a timed
 * pickup through BlockHelpers, and in both cases it overwrites the original result.
 */
using HarmonyLib;

namespace Harmony
{
    [HarmonyPatch(typeof(BlockSecureLoot))]
    [HarmonyPatch("OnBlockActivated")]
    [HarmonyPatch(new[]
    {
        typeof(string),
        typeof(WorldBase),
        typeof(int),
        typeof(Vector3i),
        typeof(BlockValue),
        typeof(EntityPlayerLocal)
    })]
    public class BlockSecureLootActivated
    {
        public static void Postfix(
            BlockSecureLoot __instance,
            ref bool __result,
            string _commandName,
            WorldBase _world,
            int _cIdx,
            Vector3i _blockPos,
            BlockValue _blockValue,
            EntityPlayerLocal _player)
        {
            DynamicProperties properties = __instance.Properties;

            properties.ParseFloat(BlockProps.TakeDelay, out float delay, 1f);
            properties.ParseString(BlockProps.TakeItemOverride, out string itemOverride, string.Empty);
            properties.ParseFloat(BlockProps.TakeItemOverrideChance, out float itemOverrideChance, 1f);

            switch (_commandName)
            {
                // The guarded case comes first, so it wins over the plain take case. For example,
                // an empty container whose bTouched is false is still refused.
                case "take"
                    when _world.GetTileEntity(_cIdx, _blockPos) is TileEntitySecureLootContainer tileEntity
                         && (!tileEntity.IsEmpty() || !tileEntity.bTouched):
                    GameManager.ShowTooltip(_player, Localization.Get("ttEmptyContainerBeforePickup"), string.Empty,
                                            "ui_denied");
                    __result = false;
                    break;
                case "take":
                    BlockHelpers.TakeItemWithTimer(_cIdx, _blockPos, _blockValue, _player, delay, itemOverride,
                                                   itemOverrideChance);
                    __result = true;
                    break;
                // Other commands keep whatever result the original handler returned.
                default: break;
            }
        }
    }
}
