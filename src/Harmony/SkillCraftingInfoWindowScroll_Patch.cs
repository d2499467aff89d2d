/*
 * Lets the mouse wheel page through the skill crafting info window. Each level entry's scroll
 * event is hooked after Init. The handler pages the window's paging child, then clears the
 * window's selection.
 */
using HarmonyLib;

namespace Harmony
{
    [HarmonyPatch(typeof(XUiC_SkillCraftingInfoWindow))]
    [HarmonyPatch(nameof(XUiC_SkillCraftingInfoWindow.Init))]
    public class SkillCraftingInfoWindowScroll_Patch
    {
        public static void Postfix(XUiC_SkillCraftingInfoWindow __instance)
        {
            foreach (var entry in __instance.levelEntries)
            {
                entry.OnScroll += Entry_OnScroll;
            }
        }

        private static void Entry_OnScroll(XUiController _sender, float _delta)
        {
            var window = _sender.GetParentByType<XUiC_SkillCraftingInfoWindow>();
            var paging = window.GetChildByType<XUiC_Paging>();

            // A positive delta pages down. A zero or negative delta pages up.
            if (_delta > 0)
            {
                paging?.PageDown();
            }
            else
            {
                paging?.PageUp();
            }

            // The selection is cleared after every scroll, even when no paging child was found.
            window.SelectedData = null;
            window.SelectedEntry = null;
        }
    }
}
