/*
 * Harmony postfix that replaces the result of Inventory's PUBLIC_SLOTS getter with 12 outside
 * prefab edit mode, or 24 while it is active.
 */
using HarmonyLib;
using UnityEngine;

// One liner to make the toolbelt 12 slots
namespace Harmony 
{
    [HarmonyPatch(typeof(Inventory), "PUBLIC_SLOTS", MethodType.Getter)]
    public class TwelveSlotToolbelt_Patch
    {
        public static void Postfix(ref int __result)
        {
            // With no manager instance, this counts as not editing and gives 12.
            if (PrefabEditModeManager.Instance == null || !PrefabEditModeManager.Instance.IsActive())
            {
                __result = 12;
            } else
                __result = 24;

        }
    }
}
