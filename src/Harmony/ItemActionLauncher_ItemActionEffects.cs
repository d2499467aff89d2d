/*
 * For launchers with infinite ammo, instantiates a projectile and adds it to the launcher data's
 * projectileTs list before the original effects run. This happens whenever the firing state is
 * non-zero.
 */
using HarmonyLib;
using UnityEngine;

namespace Harmony
{
    [HarmonyPatch(typeof(ItemActionLauncher))]
    [HarmonyPatch("ItemActionEffects")]
    public class ItemActionLauncher_ItemActionEffects
    {
        public static bool Prefix(ItemActionLauncher __instance, ItemActionData _actionData, int _firingState)
        {
            if (!__instance.InfiniteAmmo)
            {
                return true;
            }

            if (_actionData is ItemActionLauncher.ItemActionDataLauncher launcherData && _firingState != 0)
            {
                launcherData.projectileTs.Add(__instance.instantiateProjectile(_actionData, default(Vector3)));
            }

            return true;
        }
    }
}
