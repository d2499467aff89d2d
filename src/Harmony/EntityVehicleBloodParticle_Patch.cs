/*
 * Before a vehicle spawns a particle, handles the case where the hit entity is missing or is
 * tagged robot, drone or mech. In that case it swaps the blood particle for the vehicle's
 * impactParticle and plays its impactParticleSound. Hits on any other found entity fall through
 * unchanged, and the original always runs afterwards with the name that may have been replaced.
 */
using HarmonyLib;

namespace Harmony
{
    [HarmonyPatch(typeof(EntityVehicle))]
    [HarmonyPatch("SpawnParticle", new[] { typeof(string), typeof(int), typeof(float) })]
    public class EntityVehicleBloodParticle_Patch
    {
        public static bool Prefix(EntityVehicle __instance, ref string _particleName, int _entityId)
        {
            var entity = __instance.world?.GetEntity(_entityId);

            if (entity != null && !entity.HasAnyTags(FastTags<TagGroup.Global>.Parse("robot,drone,mech")))
            {
                return true;
            }

            if (__instance != null && __instance.vehicle != null)
            {
                __instance.vehicle.Properties.ParseString("impactParticle", out string impactParticle, string.Empty);
                __instance.vehicle.Properties.ParseString("impactParticleSound", out string impactSound, string.Empty);

                if (_particleName == "blood_vehicle" && !string.IsNullOrEmpty(impactParticle))
                {
                    // The asset is loaded on first use so that the original finds it under the new
                    // name.
                    if (!ParticleEffect.IsAvailable(impactParticle))
                    {
                        ParticleEffect.LoadAsset(impactParticle);
                    }

                    _particleName = impactParticle;
                }

                __instance.PlayOneShot(impactSound, false, false, true, null);
            }

            return true;
        }
    }
}
