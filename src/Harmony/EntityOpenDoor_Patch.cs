/*
 * Before each live update of a living entity, this casts a voxel ray along its look direction up
 * to its sight distance. If the ray hits a closed, unlocked door block within 1.5 units, and the
 * entity is awake, alive, facing the door and its class sets CanOpenDoors, the door is activated
 * as if used. The original update always runs afterwards.
 */
namespace Harmony
{
	using UnityEngine;
	using HarmonyLib;

	[HarmonyPatch(typeof(EntityAlive), "OnUpdateLive")]
	public class EntityOpenDoor_Patch
	{
		public static bool Prefix(EntityAlive __instance)
		{
			var entity = __instance;
			
			if (Voxel.Raycast(entity.world, entity.GetLookRay(), 
				entity.GetSeeDistance(), false, false))
			{
				// The hit details come from the static voxelRayHitInfo that the raycast just
				// filled.
				var hitInfo = Voxel.voxelRayHitInfo.hit;
				
				var blockDoor = hitInfo.blockValue.Block as BlockDoor;
				// The block must both be a BlockDoor and carry the Door tag.
				bool isDoorBlock = blockDoor != null && hitInfo.blockValue.Block.HasTag(BlockTags.Door);
				
				var secureDoor = entity.world.GetTileEntity(hitInfo.clrIdx, hitInfo.blockPos) 
							 as TileEntitySecureDoor;
				entity.EntityClass.Properties.ParseBool("CanOpenDoors", out bool canOpenDoors);
				bool isIdle = entity.IsSleeping || entity.IsDancing;
				
				if (canOpenDoors && isDoorBlock && entity != null && 
					!entity.IsDead() && !isIdle)
				{
					var doorPos = World.blockToTransformPos(hitInfo.blockPos);
					float distance = Vector3.Distance(entity.position, doorPos);

					// A door without a secure tile entity has no lock state, so it counts as
					// unlocked.
					bool isDoorLocked = secureDoor != null && secureDoor.IsLocked();
					if (!BlockDoor.IsDoorOpen(hitInfo.blockValue.meta) && 
						!isDoorLocked &&
						entity.IsInFrontOfMe(doorPos) && 
						entity.IsInViewCone(doorPos) && 
						distance <= 1.5f)
					{
						// The player passed in is the entity's closest player cast to the local
						// player type. It is null whenever that player is not an
						// EntityPlayerLocal.
						blockDoor.OnBlockActivated(entity.world, 
							hitInfo.clrIdx, 
							hitInfo.blockPos, 
							hitInfo.blockValue, 
							entity.aiClosestPlayer as EntityPlayerLocal);
					}
				}
			}
			
			return true;  // Always continue with the original method
		}
	}
}
