/*
 * Recomputes toolbelt visibility after every window Update. The toolbelt is hidden while the
 * player is dead, and while riding a vehicle unless the hide_in_vehicle attribute is false.
 * Otherwise it is shown when the HUD is enabled, or when the HUD is partially hidden during a
 * drag-and-drop menu.
 */
using HarmonyLib;
using System;
using UnityEngine;

namespace Harmony
{
    [HarmonyPatch(typeof(XUiC_ToolbeltWindow), "Update")]
    public class XUiC_ToolbeltWindow_Patch
    {
        public static void Postfix(XUiC_ToolbeltWindow __instance)
        {
            // Without the attribute, hiding in vehicles defaults to true.
            bool hideInVehicle = __instance.CustomAttributes.ContainsKey("hide_in_vehicle") ? StringParsers.ParseBool(__instance.CustomAttributes.GetValueSafe("hide_in_vehicle"), 0, -1, true) : true;
            GUIWindowManager windowManager = __instance.xui.playerUI.windowManager;
            XUiView viewComponent = __instance.ViewComponent;
            bool visibility;
            if (__instance.localPlayer.AttachedToEntity == null || !(__instance.localPlayer.AttachedToEntity is EntityVehicle) || !hideInVehicle)
            {
                if (__instance.localPlayer.IsDead())
                    visibility = false;
                else
                    visibility = windowManager.IsHUDEnabled() || __instance.xui.dragAndDrop.InMenu && windowManager.IsHUDPartialHidden();
            }
            else
                visibility = false;
            viewComponent.IsVisible = visibility;
        }
    }
}
