/*
 * After a bundle is opened, this reports the stack's item to ChallengeEventHelpers.OpenedBundle,
 * but only when the action's Consume flag is set.
 */
using HarmonyLib;

namespace Harmony
{
    [HarmonyPatch(typeof(ItemActionOpenBundle), "ExecuteInstantAction")]
    public class ItemActionOpenBundle_Patch
    {
        public static void Postfix(ItemActionOpenBundle __instance, ItemStack stack)
        {
            if (__instance.Consume)
            {
                ChallengeEventHelpers.OpenedBundle(stack.itemValue);
            }
        }
    }
}
