/*
 * Adds bindings to the challenge description window for challenges with a fourth and fifth
 * objective. A postfix on GetBindingValueInternal supplies objective text, fill amounts, presence
 * flags and a panel height from the current challenge's objective list. It falls back to blank,
 * zero or false values when there is no challenge or too few objectives. Every binding name that
 * reaches it, known or not, ends with __result set to true.
 */
using HarmonyLib;
using System;
using System.Linq;

namespace Harmony
{
    [HarmonyPatch(typeof(XUiC_ChallengeEntryDescriptionWindow), "GetBindingValueInternal")]
    public class XUiC_ChallengeEntryDescriptionWindow_Patch
    {
        /// <summary>
        /// value and __result are the original method's out value and return value, and this
        /// postfix may overwrite both.
        /// </summary>
        public static void Postfix(XUiC_ChallengeEntryDescriptionWindow __instance, ref bool __result, ref string value, string bindingName)
        {
            switch (bindingName)
            {
                case "objective4":
                    if (__instance.currentChallenge != null)
                    {
                        // objective4 and objective5 map to zero-based indices 3 and 4. The Count
                        // check keeps a three-objective list from indexing past its end and gives
                        // an empty string instead.
                        value = (__instance.currentChallenge.ObjectiveList.Count > 3 ? __instance.currentChallenge.ObjectiveList[3].ObjectiveText : "");
                    }
                    else
                    {
                        value = "";
                    }
                    __result = true;
                    break;
                case "objective5":
                    if (__instance.currentChallenge != null)
                    {
                        value = (__instance.currentChallenge.ObjectiveList.Count > 4 ? __instance.currentChallenge.ObjectiveList[4].ObjectiveText : "");
                    }
                    else
                    {
                        value = "";
                    }
                    __result = true;
                    break;
                case "hasobjective4":
                    if (__instance.currentChallenge != null)
                    {
                        // bool.ToString yields "True" or "False", while the no-challenge branch
                        // writes lowercase "false".
                        value = (__instance.currentChallenge.ObjectiveList.Count > 3).ToString();
                    }
                    else
                    {
                        value = "false";
                    }
                    __result = true;
                    break;
                case "hasobjective5":
                    if (__instance.currentChallenge != null)
                    {
                        value = (__instance.currentChallenge.ObjectiveList.Count > 4).ToString();
                    }
                    else
                    {
                        value = "false";
                    }
                    __result = true;
                    break;
                // has4objective and has5objective test for an exact count, unlike hasobjective4
                // and hasobjective5, which are also true for longer lists. For example, 5
                // objectives give hasobjective4 True but has4objective False.
                case "has4objective":
                    if (__instance.currentChallenge != null)
                    {
                        value = (__instance.currentChallenge.ObjectiveList.Count == 4).ToString();
                    }
                    else
                    {
                        value = "false";
                    }
                    __result = true;
                    break;
                case "has5objective":
                    if (__instance.currentChallenge != null)
                    {
                        value = (__instance.currentChallenge.ObjectiveList.Count == 5).ToString();
                    }
                    else
                    {
                        value = "false";
                    }
                    __result = true;
                    break;
                case "objectivefill4":
                    if (__instance.currentChallenge != null)
                    {
                        // FillAmount is formatted with its default ToString, and a missing
                        // objective reports "0".
                        value = (__instance.currentChallenge.ObjectiveList.Count > 3 ? __instance.currentChallenge.ObjectiveList[3].FillAmount.ToString() : "0");
                    }
                    else
                    {
                        value = "0";
                    }
                    __result = true;
                    break;
                case "objectivefill5":
                    if (__instance.currentChallenge != null)
                    {
                        value = (__instance.currentChallenge.ObjectiveList.Count > 4 ? __instance.currentChallenge.ObjectiveList[4].FillAmount.ToString() : "0");
                    }
                    else
                    {
                        value = "0";
                    }
                    __result = true;
                    break;
                case "adjustedheight":
                    if (__instance.currentChallenge != null)
                    {
                        // Each extra objective lowers the height by 40: 1 objective gives 276, 3
                        // give 196 and 5 give 116.
                        switch (__instance.currentChallenge.ObjectiveList.Count)
                        {
                            case 1:
                                value = "276";
                                __result = true;
                                return;
                            case 2:
                                value = "236";
                                __result = true;
                                return;
                            case 3:
                                value = "196";
                                __result = true;
                                return;
                            case 4:
                                value = "156";
                                __result = true;
                                return;
                            case 5:
                                value = "116";
                                __result = true;
                                return;
                        }
                    }
                    // No challenge, no objectives, or more than five objectives all fall back to
                    // 116, the five-objective height.
                    value = "116";
                    __result = true;
                    break;
                //Needed to set _result true for any unknown things else Logs for these which comes from other mods, or xuipatches
                default:
                    __result = true;
                    break;
            }
        }
    }
}
