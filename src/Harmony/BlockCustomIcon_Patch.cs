/*
 * After a block shape model entity runs Init, copies its model name into the block's CustomIcon
 * when the block's UsePrefabNameForIcon property is true and the block has no explicit custom icon
 * property of its own.
 */
using HarmonyLib;

namespace Harmony
{
    [HarmonyPatch(typeof(BlockShapeModelEntity))]
    [HarmonyPatch("Init")]
    public class BlockCustomIcon_Patch
    {
        public static void Postfix(BlockShapeModelEntity __instance, Block _block)
        {
            if (_block == null)
            {
                return;
            }

            _block.Properties.ParseBool("UsePrefabNameForIcon", out bool usePrefabName, false);

            if (usePrefabName && !_block.Properties.Contains(Block.PropCustomIcon))
            {
                _block.CustomIcon = __instance.modelName;
            }
        }
    }
}
