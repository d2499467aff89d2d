/*
 * After every DismemberLimb call, this passes the avatar controller's entity to
 * EntityTintMaterial_Patch.Postfix.
 */
using HarmonyLib;

namespace Harmony
{
	using UnityEngine;

	[HarmonyPatch(typeof(AvatarController), "DismemberLimb")]
	public class EntityTintMaterial_DismemberLimb_Patch
	{
		public static void Postfix(AvatarController __instance)
		{
			EntityTintMaterial_Patch.Postfix(__instance.entity);
		}
	}
	
}
