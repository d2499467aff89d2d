/*
 * This replaces EModelBase.Init entirely. The prefix repeats the setup itself: class lookup,
 * hidden state, ragdoll settings, model parent and model creation, avatar controller, gaze
 * controller lookup and common init. It then returns false so the original body never runs.
 */
using HarmonyLib;
using UnityEngine;

namespace Harmony
{
	[HarmonyPatch(typeof(EModelBase), "Init")]
	public class EModelBase_NoLegacyAvatarController_Patch
	{
		public static bool Prefix(EModelBase __instance, World _world, Entity _entity)
		{
			EntityClass entityClass = EntityClass.list[_entity.entityClass];
			__instance.visible = false;
			__instance.entity = _entity;
			__instance.ragdollChance = entityClass.RagdollOnDeathChance;
			__instance.bHasRagdoll = entityClass.HasRagdoll;
			__instance.modelTransformParent = EModelBase.FindModel(__instance.transform);
			__instance.createModel(_world, entityClass);

			__instance.createAvatarController(entityClass);

			// Only on a dedicated server, and only when an avatar controller was created, is it
			// made visible here.
			if (GameManager.IsDedicatedServer && __instance.avatarController != null)
			{
				__instance.avatarController.SetVisible(true);
			}
			__instance.gazeController = __instance.transform.GetComponentInChildren<CharacterGazeController>();
			__instance.InitCommon();

            return false;   // <--- we need to block the original method and 'skip' it
		}
	}
}
