/*
 * Before a sleeper volume spawns an entity, this checks headroom for classes whose CrouchType is
 * 0. It reads the spawn point's block position through reflection and casts a ray up to 4 units
 * upward from just above it. If a ceiling is closer than the class's MinSpawnHeight (default 1.8),
 * it logs a warning, returns a null entity and skips the original spawn. Any lookup that fails
 * falls back to the normal spawn.
 */
using System;
using HarmonyLib;
using UnityEngine;

namespace Harmony
{
    [HarmonyPatch(typeof(SleeperVolume), "Spawn")]
    public class SleeperVolumeSpawnCrouchType_Patch
    {
        private const float DefaultMinSpawnHeight = 1.8f;
        private const float MaxCeilingCheckDistance = 4f;
        private const int CeilingLayerMask = 1083277312;

        public static bool Prefix(World _world, int entityClass, int spawnIndex, BlockSleeper block,
            SleeperVolume __instance, ref EntityAlive __result)
        {
            if (!EntityClass.list.TryGetValue(entityClass, out var spawnClass))
                return true;

            // CrouchType defaults to 1 when unset, so only classes that explicitly set 0 are
            // checked.
            int crouchType = 1;
            spawnClass.Properties.ParseInt(EntityClass.PropCrouchType, ref crouchType);
            if (crouchType != 0)
                return true;

            // The spawn point list and each point's pos field are reached by reflection. If either
            // is missing, or the index is out of range, the original spawn runs unchanged.
            var spawnPointListField = AccessTools.Field(typeof(SleeperVolume), "spawnPointList");
            if (spawnPointListField == null)
                return true;

            if (!(spawnPointListField.GetValue(__instance) is System.Collections.IList spawnPointList) ||
                spawnIndex < 0 || spawnIndex >= spawnPointList.Count)
                return true;

            var spawnPoint = spawnPointList[spawnIndex];
            var posField = AccessTools.Field(spawnPoint.GetType(), "pos");
            if (posField == null)
                return true;

            var spawnBlockPos = (Vector3i)posField.GetValue(spawnPoint);
            Vector3 spawnPosition = spawnBlockPos.ToVector3();
            // The offsets move the ray origin near the center of the block's footprint.
            spawnPosition.x += 0.502f;
            spawnPosition.z += 0.501f;

            // Entities that cannot crouch are not spawned where the ceiling is lower than their minimum spawn height.
            float minSpawnHeight = DefaultMinSpawnHeight;
            spawnClass.Properties.ParseFloat("MinSpawnHeight", ref minSpawnHeight);

            Vector3 checkPos = spawnPosition;
            checkPos.y += 0.1f;

            // A miss within 4 units counts as open space. Example: a ceiling 1.5 above the block
            // base is hit at distance 1.4 from the origin, which is below the default 1.8, so the
            // spawn is blocked.
            if (Physics.Raycast(checkPos, Vector3.up, out var hit, MaxCeilingCheckDistance, CeilingLayerMask))
            {
                float ceilingHeight = hit.distance;
                if (ceilingHeight < minSpawnHeight)
                {
                    Log.Warning("[DorviNor] Spawn blocked: {0} (CrouchType=0) requires {1:F1}m ceiling, only {2:F1}m available at position {3}",
                        spawnClass.entityClassName, minSpawnHeight, ceilingHeight, spawnPosition);
                    __result = null;
                    return false;
                }
            }

            return true;
        }
    }
}
