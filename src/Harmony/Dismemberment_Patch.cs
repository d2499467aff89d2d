/*
 * Lets an entity class replace limb gore with its own prefabs. A prefix on SpawnLimbGore reads the
 * Dismemberment properties. When UsePrefabs is off, the original spawning runs. Otherwise it loads
 * the asset named for the hit body part, instantiates it under the parent, configures its
 * GorePrefab component and returns that transform in place of the original result.
 */
using HarmonyLib;
using System;
using System.Text;
using UnityEngine;

namespace Harmony
{
    [HarmonyPatch(typeof(AvatarZombieController), "SpawnLimbGore", new[] { typeof(Transform), typeof(string), typeof(bool) })]
    public class Dismemberment_Patch
    {
        // Every path except UsePrefabs being off returns false and skips the original. A null
        // parent returns without setting __result.
        public static bool Prefix(AvatarZombieController __instance, ref Transform __result, Transform parent, bool restoreState)
        {
            if (parent == null)
            {
                return false;
            }

            // Load sound
            __instance.entity.EntityClass.Properties.ParseString(Properties.Dismemberment.Sound, out var soundName);

            // Check if UsePrefabs is set to true
            __instance.entity.EntityClass.Properties.ParseBool(Properties.Dismemberment.UsePrefabs, out var usePrefabs);
            if (!usePrefabs)
            {
                return true;
            }

            // The asset path comes from the DismemberTag_L_*Gore property for the hit part; a part
            // with no matching case yields an empty path.
            GameObject gameObject = DataLoader.LoadAsset<GameObject>(GetCustomAssetBundlePath(__instance.entity.bodyDamage.bodyPartHit, __instance.entity.EntityClass.Properties), !__instance.largeZombie);
            if (gameObject == null)
            {
                // A missing asset yields a null result rather than the original gore.
                __result = null;
                return false;
            }

            GameObject copy = UnityEngine.Object.Instantiate(gameObject, parent);
            GorePrefab gorePrefab = copy.GetOrAddComponent<GorePrefab>();
            if (copy != null)
            {
                // restoreState is passed through, and a sound is set only when the entity class
                // names one.
                gorePrefab.restoreState = restoreState;
                if (!string.IsNullOrEmpty(soundName))
                    gorePrefab.Sound = soundName;
            }
            __result = copy.transform;
            return false;
        }

        // Maps each of nine body parts to its own gore property key.
        private static string GetCustomAssetBundlePath(EnumBodyPartHit bodyPartHit, DynamicProperties properties)
        {
            switch (bodyPartHit)
            {
                case EnumBodyPartHit.Head:
                    return properties.GetString("DismemberTag_L_HeadGore");
                case EnumBodyPartHit.LeftUpperLeg:
                    return properties.GetString("DismemberTag_L_LeftUpperLegGore");
                case EnumBodyPartHit.LeftLowerLeg:
                    return properties.GetString("DismemberTag_L_LeftLowerLegGore");
                case EnumBodyPartHit.RightUpperLeg:
                    return properties.GetString("DismemberTag_L_RightUpperLegGore");
                case EnumBodyPartHit.RightLowerLeg:
                    return properties.GetString("DismemberTag_L_RightLowerLegGore");
                case EnumBodyPartHit.LeftUpperArm:
                    return properties.GetString("DismemberTag_L_LeftUpperArmGore");
                case EnumBodyPartHit.LeftLowerArm:
                    return properties.GetString("DismemberTag_L_LeftLowerArmGore");
                case EnumBodyPartHit.RightUpperArm:
                    return properties.GetString("DismemberTag_L_RightUpperArmGore");
                case EnumBodyPartHit.RightLowerArm:
                    return properties.GetString("DismemberTag_L_RightLowerArmGore");
                default:
                    return string.Empty;
            }
        }
    }
}
