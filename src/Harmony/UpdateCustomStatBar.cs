using System.Linq;
using HarmonyLib;
using UnityEngine;

namespace Harmony
{
    [HarmonyPatch(typeof(XUiC_HUDStatBar))]
    [HarmonyPatch("refreshFill")]
    public class UpdateCustomStatBar
    {
        private static string[] colorValues = System.Array.Empty<string>();
        private static Color[] colors = System.Array.Empty<Color>();
        private static Vector2 colorRanges = Vector2.zero;
        private static bool initialized = false;
        public static void Postfix(XUiC_HUDStatBar __instance)
        {
            // Just make the bar appear full. This won't really look all that good for all bar colors.
            switch (__instance.statType)
            {
                case (HUDStatTypes)CustomHUDStatTypes.CustomStatBar:
                {
                    var mainSprite =
                        __instance.GetChildById("BarContent")?.ViewComponent as XUiV_Sprite;

                    if (mainSprite != null)
                    {
                        mainSprite.Fill = 1f;
                    }
                    break;
                }
            }

            if (__instance.CustomAttributes.TryGetValue("dynamic_colors", out var stringColors) &&
                __instance.CustomAttributes.TryGetValue("dynamic_color_ranges", out var stringRange))
            {
                // Try and parse the value from the label.
                if (__instance.GetChildById("TextContent")?.ViewComponent is XUiV_Label
                    {
                        Text: {
                        } text
                    }
                    && StringParsers.TryParseFloat(text.TrimEnd('%'), out float value, 0, -1))
                {
                    // Calculate these only one time. Doesn't change unless reload.
                    if (!initialized)
                    {
                        colorValues = stringColors.Split(',');
                        colors = colorValues.Select(StringParsers.ParseHexColor).ToArray();
                        colorRanges = StringParsers.ParseVector2(stringRange);
                        initialized = true;
                    }

                    // Modify the sprite color.
                    if (__instance.GetChildById("BarContent")?.ViewComponent is XUiV_Sprite bar)
                    {
                        if (value >= colorRanges.x && value < colorRanges.y)
                        {
                            bar.SetColorImmediately(colors[0]);
                        }
                        else if (value >= colorRanges.y)
                        {
                            bar.SetColorImmediately(colors[1]);
                        }
                    }
                }
            }
        }
    }
}
