/*
 * This replaces the block damage step of an explosion. It derives a block radius from the
 * BlockExplosionRadius passive effect. For every integer offset in the cube of that radius, it
 * marches a ray out from the explosion's block center in steps of 0.51 and damages each solid
 * block it meets at most once. Damage falls off linearly with distance and is scaled by tags, the
 * causing entity, explosion resistance, hardness and land claims. Results are stored in
 * ChangedBlockPositions instead of being written to the world, and destroyed blocks are downgraded
 * or set to air. The original AttackBlocks never runs.
 */
using HarmonyLib;
using UnityEngine;

namespace Harmony
{
    [HarmonyPatch(typeof(Explosion), "AttackBlocks")]
    public class Explosion_AttackBlocks_Patch
    {
        public static bool Prefix(Explosion __instance, int _entityThatCausedExplosion, ItemValue _itemValueExplosionSource)
        {
            ChunkCluster chunkCluster = __instance.world.ChunkClusters[__instance.clrIdx];
            // Without a chunk cluster there is nothing to damage, and returning false also skips
            // the original.
            if (chunkCluster == null)
            {
                return false; // Abort Explosion
            }

            // Find the Entity that caused the explosion
            EntityAlive entityThatCausedExplosion = __instance.world.GetEntity(_entityThatCausedExplosion) as EntityAlive;
            // The player data is used only for the land-claim hardness modifier below.
            PersistentPlayerData playerData = GameManager.Instance.persistentPlayers.GetPlayerDataFromEntityID(_entityThatCausedExplosion);

            // Effect tags start as the explosion tag and gain the source item's tags, so passive
            // effects can target specific explosives.
            FastTags<TagGroup.Global> buffActionTags = Explosion.explosionTag;
            if (_itemValueExplosionSource != null)
            {
                ItemClass itemClass = _itemValueExplosionSource.ItemClass;
                buffActionTags |= itemClass.ItemTags;
            }
            // The explosion data's BlockRadius is the base value, which passive effects from the
            // item and the causing entity modify.
            float fBlockRadius = EffectManager.GetValue(PassiveEffects.BlockExplosionRadius, _itemValueExplosionSource, __instance.explosionData.BlockRadius, entityThatCausedExplosion, null, buffActionTags, true, true, true, true, true, 1, true, false);

            if (fBlockRadius == 0f)
            {
                // Weak explosions still get a minimal radius
                fBlockRadius = 0.01f;
            }

            // Rounding up makes the loops cover whole blocks. A radius of 2.3 gives 3, which is a
            // 7 by 7 by 7 cube of ray directions. The 0.01 minimum still gives 1.
            int blockRadius = Mathf.CeilToInt(fBlockRadius);
            // BlockTags lists block tags that receive the extra "tags" multiplier below. When it
            // is empty, tagsNotEmpty is false and that multiplier is skipped.
            FastTags<TagGroup.Global> tags = (__instance.explosionData.BlockTags.Length > 0) ? FastTags<TagGroup.Global>.Parse(__instance.explosionData.BlockTags) : FastTags<TagGroup.Global>.none;
            bool tagsNotEmpty = !tags.IsEmpty;
            // When the explosion sits in terrain with a non-terrain block above, the explosion's
            // own blockPos moves up one block. The center-block check below compares against this
            // moved position.
            if (chunkCluster.GetBlock(__instance.blockPos).Block.shape.IsTerrain() && !chunkCluster.GetBlock(__instance.blockPos + Vector3i.up).Block.shape.IsTerrain())
            {
                __instance.blockPos.y++;
            }
            Vector3 worldPos = __instance.blockPos.ToVector3Center();
            // The explosion's own block is never added to damagedBlockPositions, yet every ray
            // starts there. This flag lets it be damaged only once.
            bool centerBlock = false;

            for (int xChange = -blockRadius; xChange <= blockRadius; ++xChange)
            {
                for (int yChange = -blockRadius; yChange <= blockRadius; ++yChange)
                {
                    for (int zChange = -blockRadius; zChange <= blockRadius; ++zChange)
                    {
                        Vector3 samplePos = worldPos;
                        Vector3 step = new Vector3(xChange, yChange, zChange);
                        // Each direction is scaled to a 0.51 step, and remainingLength counts down
                        // what is left of the ray. Example: offset (3,0,4) has length 5 and yields 11
                        // sample points from the center out to 5.1 units. The zero offset still
                        // samples the center once, thanks to the 0.001 and the -0.1 limit.
                        float remainingLength = step.magnitude + 0.001f;
                        step *= 0.51f / remainingLength;
                        for (; remainingLength >= -0.1f; remainingLength -= 0.51f, samplePos += step)
                        {
                            Vector3i blockPos = World.worldToBlockPos(samplePos);
                            BlockValue blockValue = chunkCluster.GetBlock(blockPos);
                            // Air and water are passed through without damage and do not stop the
                            // ray.
                            if (!blockValue.isair && !blockValue.isWater)
                            {
                                // Skip blocks that was already damaged by this explosion
                                if (__instance.damagedBlockPositions.Contains(blockPos))
                                {
                                    // Breaking ends the whole ray, so a block hit by an earlier
                                    // ray shields whatever lies behind it.
                                    break;
                                }
                                Block block = blockValue.Block;
                                // Blocks flagged StabilityIgnore are passed through untouched and
                                // do not stop the ray.
                                if (block.StabilityIgnore)
                                {
                                    continue;
                                }
                                // Every block except the center block is recorded as hit, so later
                                // rays stop at it.
                                if (blockPos != __instance.blockPos)
                                {
                                    __instance.damagedBlockPositions.Add(blockPos);
                                }
                                else
                                {
                                    if (centerBlock)
                                    {
                                        continue;
                                    }
                                    centerBlock = true;
                                }

                                // This is the distance from the explosion's world position to the
                                // block center, less half a block and floored at zero, so a block
                                // touching the blast takes full strength.
                                float distanceToBlock = (blockPos.ToVector3Center() - __instance.worldPos).magnitude - 0.5f;
                                if (distanceToBlock < 0f)
                                {
                                    distanceToBlock = 0f;
                                }

                                FastTags<TagGroup.Global> blockDamageTags = buffActionTags;
                                blockDamageTags |= block.Tags;
                                // Per-block damage also includes the block's own tags, so passive
                                // effects can vary by block type.
                                float fBlockDamage = EffectManager.GetValue(PassiveEffects.ExplosionBlockDamage, _itemValueExplosionSource, __instance.explosionData.BlockDamage, entityThatCausedExplosion, null, blockDamageTags, true, true, true, true, true, 1, true, false);
                                if (entityThatCausedExplosion != null)
                                {
                                    // Example: 100 damage at an entity block damage scale of 1.5
                                    // becomes 150.5.
                                    fBlockDamage = fBlockDamage * entityThatCausedExplosion.GetBlockDamageScale() + 0.5f;
                                }
                                if (Utils.FastMax(fBlockDamage, 1f) / (2 * blockRadius + 1) <= 0f)
                                {
                                    continue;
                                }

                                BlockChangeInfo blockChangeInfo;

                                // The falloff is linear. With fBlockRadius 4 and fBlockDamage 100,
                                // a block 1 unit away gets 75, and one at 4 or more gets 0 or
                                // less, which ends the ray.
                                var strengthOfExplosion = (1f - distanceToBlock / fBlockRadius) * fBlockDamage;
                                if (tagsNotEmpty && block.Tags.Test_AnySet(tags) && __instance.explosionData.damageMultiplier != null)
                                {
                                    strengthOfExplosion *= __instance.explosionData.damageMultiplier.Get("tags");
                                }
                                if (strengthOfExplosion <= 0f)
                                {
                                    break;
                                }

                                // Use the root block for multiblocks instead of the child block.
                                if (blockValue.ischild)
                                {
                                    if (block.multiBlockPos != null)
                                    {
                                        blockPos = block.multiBlockPos.GetParentPos(blockPos, blockValue);
                                    }
                                    // The parent is read from the world rather than the cluster,
                                    // and its block replaces the child's in all the math that
                                    // follows.
                                    blockValue = __instance.world.GetBlock(blockPos);
                                    block = blockValue.Block;
                                }

                                // There is one pending change per position. A block hit by several
                                // rays keeps adding damage to the same entry, which starts from
                                // the block's current value.
                                if (!__instance.ChangedBlockPositions.TryGetValue(blockPos, out blockChangeInfo))
                                {
                                    blockChangeInfo = new BlockChangeInfo(__instance.clrIdx, blockPos, blockValue);
                                    blockChangeInfo.bChangeDamage = true;
                                    // A water parent is not recorded and is not damaged.
                                    if (blockChangeInfo.blockValue.isWater)
                                    {
                                        continue;
                                    }
                                    __instance.ChangedBlockPositions[blockPos] = blockChangeInfo;
                                }

                                // No damage goes to air, to blocks inside a trader area, or where
                                // the in-bounds-for-players percentage of the column is below 0.5.
                                if (!(!blockChangeInfo.blockValue.isair && !__instance.world.IsWithinTraderArea(blockPos))
                                    || __instance.world.InBoundsForPlayersPercent(blockPos.ToVector3CenterXZ()) < 0.5f)
                                {
                                    continue;
                                }

                                int actualBlockDamage = 0;
                                Block blockToDamage = blockChangeInfo.blockValue.Block;
                                float blockResistance = blockToDamage.GetExplosionResistance();
                                float blockHardness = blockToDamage.GetHardness();
                                // Land-claim scaling applies only in cluster 0; elsewhere the
                                // divisor is 1.
                                float fLandClaimDamageScale = __instance.clrIdx == 0 ? __instance.world.GetLandProtectionHardnessModifier(blockPos, entityThatCausedExplosion, playerData) : 1f;

                                // If blockHardness is 0, use MaxDamage as basis for damage.
                                if (blockHardness > 0f) // Explosion type damage
                                {
                                    // Example: resistance 0.2, strength 75, hardness 2 and claim
                                    // scale 1 give 0.8 × 75 / 2 = 30, before the damage-category
                                    // multiplier.
                                    float explosiveDamageOnTargetBlock = (1f - blockResistance) * strengthOfExplosion / (blockHardness * fLandClaimDamageScale);

                                    if (__instance.explosionData.damageMultiplier != null)
                                    {
                                        explosiveDamageOnTargetBlock *= __instance.explosionData.damageMultiplier.Get(blockToDamage.blockMaterial.DamageCategory);
                                    }
                                    actualBlockDamage = Mathf.RoundToInt(explosiveDamageOnTargetBlock);
                                }
                                else if (fLandClaimDamageScale > 0f) // If Hardness is 0 use MaxDamage as basis for damage
                                {
                                    // Example: MaxDamage 500 with claim scale 4 gives 125. A claim
                                    // scale of 0 leaves damage at 0.
                                    actualBlockDamage = Mathf.RoundToInt(blockToDamage.MaxDamage / fLandClaimDamageScale);
                                }

                                if (actualBlockDamage > 0)
                                {
                                    // Block gets destroyed
                                    if (actualBlockDamage + blockChangeInfo.blockValue.damage >= blockToDamage.MaxDamage)
                                    {
                                        // This now holds the overflow past MaxDamage. Example: 300
                                        // new damage on a block with 400 of 500 already taken
                                        // leaves 200 to carry into downgrades.
                                        actualBlockDamage = actualBlockDamage + blockChangeInfo.blockValue.damage - blockToDamage.MaxDamage;
                                        blockChangeInfo.bChangeDamage = false;
                                        Block.DestroyedResult destroyedResult = blockToDamage.OnBlockDestroyedByExplosion(__instance.world, __instance.clrIdx, blockPos, blockChangeInfo.blockValue, __instance.entityId);

                                        if (!blockToDamage.DowngradeBlock.isair && destroyedResult == Block.DestroyedResult.Downgrade)
                                        {
                                            // Each pass swaps in the downgrade block, resolves
                                            // placeholders by position, and keeps rotation and
                                            // meta. It gives the new block the leftover damage and
                                            // subtracts that block's MaxDamage. Example: 200 left
                                            // over into a downgrade with MaxDamage 150 leaves 50
                                            // for the next downgrade, if there is one.
                                            do
                                            {
                                                BlockValue down = blockChangeInfo.blockValue.Block.DowngradeBlock;
                                                down = BlockPlaceholderMap.Instance.Replace(down, __instance.world.GetGameRandom(), blockPos.x, blockPos.z);
                                                down.rotation = blockChangeInfo.blockValue.rotation;
                                                down.meta = blockChangeInfo.blockValue.meta;

                                                blockChangeInfo.blockValue = down;
                                                blockChangeInfo.blockValue.damage = actualBlockDamage;
                                                actualBlockDamage -= blockChangeInfo.blockValue.Block.MaxDamage;
                                            }
                                            while (actualBlockDamage > 0 && !blockChangeInfo.blockValue.Block.DowngradeBlock.isair);

                                            // A non-negative remainder means the last block was
                                            // used up too, so the position becomes air.
                                            if (actualBlockDamage >= 0)
                                            {
                                                blockChangeInfo.blockValue = BlockValue.Air;
                                            }
                                        }
                                        else
                                        {
                                            // When there is no downgrade block, or the destroy
                                            // result is not Downgrade, the block becomes air.
                                            blockChangeInfo.blockValue = BlockValue.Air;
                                        }

                                        // If it is air, remove the blockPos from the damaged list, so it can be damaged twice
                                        if (blockChangeInfo.blockValue.isair)
                                        {
                                            __instance.damagedBlockPositions.Remove(blockPos);
                                        }
                                    }
                                    // Block gets damaged
                                    else
                                    {
                                        blockChangeInfo.blockValue.damage = actualBlockDamage + blockChangeInfo.blockValue.damage;
                                    }

                                    // A block that is still standing stops the ray, only air lets it continue
                                    if (!blockChangeInfo.blockValue.isair)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return false; // Do not continue execution of the original Explosion_AttackBlocks Method
        }
    }
}
