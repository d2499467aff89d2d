/*
 * After a robot entity attacks a block, this counts the other robots inside a 1.7 by 1.5 by 1.7
 * box around it. It adds 0.2 to the action's damage boost for each one, on top of whatever value
 * the field already holds.
 */
namespace Harmony
{
	using UnityEngine;
	using HarmonyLib;

	[HarmonyPatch(typeof(EAIBreakBlock), "AttackBlock")]
	public class EAIBreakBlock_Patch
	{
		public static void Postfix(EAIBreakBlock __instance)
		{
			if (__instance.theEntity is not EntityRobot) return;
			
			var bounds = new Bounds(__instance.theEntity.position, new Vector3(1.7f, 1.5f, 1.7f));
			__instance.theEntity.world.GetEntitiesInBounds(typeof(EntityRobot), bounds, __instance.allies);
			
			for (int i = __instance.allies.Count - 1; i >= 0; i--)
			{
				// The attacker itself is found by the bounds query, so it is skipped. Example:
				// three robots in the box add 0.4.
				if (__instance.allies[i] == __instance.theEntity) continue;
				
				__instance.damageBoostPercent += 0.2f;
			}
			// The shared allies list is emptied so the next query starts from nothing.
			__instance.allies.Clear();
		}
	}
}
