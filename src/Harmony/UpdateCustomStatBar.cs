/*
 * Adjusts HUD stat bars after each fill refresh. Bars of the custom stat bar type are drawn full.
 * Any bar that has both dynamic_colors and dynamic_color_ranges attributes recolours its
 * BarContent sprite from the number shown in its TextContent label.
 */
using System.Linq;
using HarmonyLib;
using UnityEngine;

namespace Harmony
{
    [HarmonyPatch(typeof(XUiC_HUDStatBar))]
    [HarmonyPatch("refreshFill")]
    public class UpdateCustomStatBar
    {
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

            // Both attributes are required. If either one is missing, the bar colour is left
            // alone.
            if (__instance.CustomAttributes.TryGetValue("dynamic_colors", out var stringColors) &&
                __instance.CustomAttributes.TryGetValue("dynamic_color_ranges", out var stringRange))
            {
                // Try and parse the value from the label.
                if (__instance.GetChildById("TextContent")?.ViewComponent is XUiV_Label
                    {
                        // The property pattern matches only a label whose Text is not null. A
                        // trailing percent sign is stripped before the text is parsed as a float.
                        Text: {
                        } text
                    }
                    && StringParsers.TryParseFloat(text.TrimEnd('%'), out float value, 0, -1))
                {
                    // Each bar uses its own colours and ranges.
                    Color[] colors = stringColors.Split(',').Select(StringParsers.ParseHexColor).ToArray();
                    // dynamic_color_ranges holds two thresholds, x and y. dynamic_colors holds hex
                    // colours, of which the first two are used.
                    Vector2 colorRanges = StringParsers.ParseVector2(stringRange);

                    // Modify the sprite color.
                    if (__instance.GetChildById("BarContent")?.ViewComponent is XUiV_Sprite bar)
                    {
                        // Example with ranges 25,75: a label of 50% gives colors[0], 80% gives
                        // colors[1], and 10% leaves the colour unchanged.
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
