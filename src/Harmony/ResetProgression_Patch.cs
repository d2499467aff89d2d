/*
 * This replaces the progression reset. When those resets are requested, it sets books to 0 and
 * crafting entries to 1. Perks and attributes above their minimum level get the cost of every
 * level from 1 to the current one summed, then drop to the minimum. The summed cost is added to
 * skill points and the local player's tracked recipe is refreshed. The original never runs.
 */
using HarmonyLib;

namespace Harmony
{
    [HarmonyPatch(typeof(Progression), "ResetProgression")]
    public class ResetProgression_Patch
    {
        public static bool Prefix(Progression __instance, bool _resetSkills, bool _resetBooks, bool _resetCrafting)
        {
            int refundedSkillPoints = 0;
            for (int i = 0; i < __instance.ProgressionValueQuickList.Count; i++)
            {
                ProgressionValue progressionValue = __instance.ProgressionValueQuickList[i];
                ProgressionClass progressionClass = progressionValue.ProgressionClass;
                // A book or crafting entry whose reset flag is off is skipped entirely, including
                // the skill refund below.
                if (progressionClass.IsBook)
                {
                    if (!_resetBooks)
                    {
                        continue;
                    }
                    progressionValue.Level = 0;
                }
                if (progressionClass.IsCrafting)
                {
                    if (!_resetCrafting)
                    {
                        continue;
                    }
                    progressionValue.Level = 1;
                }
				
                // When skills are not reset, nothing is refunded and perk and attribute levels
                // stay as they are.
                if (!_resetSkills)
                {
                    continue;
                }
				
                if (!progressionClass.IsPerk && !progressionClass.IsAttribute)
                {
                    continue;
                }
				
                if (progressionValue.Level <= progressionClass.MinLevel)
                {
                    continue;
                }
				
                // Example: if CalculatedCostForLevel returns 1, 2 and 3 for levels 1 to 3, a
                // level-3 perk adds 6 points.
                for (int j = 1; j <= progressionValue.Level; j++)
                {
                    refundedSkillPoints += progressionClass.CalculatedCostForLevel(j);
                }
				
                progressionValue.Level = progressionClass.MinLevel;
            }
			
            if (__instance.parent is EntityPlayerLocal entityPlayerLocal)
            {
                entityPlayerLocal.PlayerUI.xui.Recipes.RefreshTrackedRecipe();
            }
			
            __instance.SkillPoints += refundedSkillPoints;
			
            return false;
        }
    }
}
