/*
 * Configures a wind component on the scene's WindZone object from world environment properties
 * once the weather manager starts. When Wind.Enabled is true, it gets or adds the component and
 * keeps it in a static field. It then fills in speed, turbulence, noise and gust settings and
 * loads both textures through DataLoader. When Wind.Enabled is false, it destroys any existing
 * component and stops.
 */
using HarmonyLib;
using UnityEngine;

namespace Harmony
{
    [HarmonyPatch(typeof(WeatherManager))]
    [HarmonyPatch("Start")]
    public class NatureManufactureWind_Patch
    {
        /// <summary>
        /// Holds the component obtained on the most recent enabled start.
        /// </summary>
        private static NM_Wind windController;

        public static void Postfix()
        {
            var properties = WorldEnvironment.Properties;
            var windZone = GameObject.Find("WindZone");

            properties.ParseBool("Wind.Enabled", out bool windEnabled);

            if (windEnabled)
            {
                windController = windZone.GetOrAddComponent<NM_Wind>();
            }
            else
            {
                if (windZone.TryGetComponent<NM_Wind>(out var oldController))
                {
                    Object.Destroy(oldController);
                }

                return;
            }

            if (windController == null)
            {
                return;
            }

            // Each ParseFloat writes straight into a component field, with the last argument as
            // the fallback. For example, a missing Wind.Speed gives 45.
            properties.ParseFloat("Wind.Speed", out windController.WindSpeed, 45f);
            properties.ParseFloat("Wind.Turbulence", out windController.Turbulence, 0.4f);

            // The texture paths have no fallback argument and are passed to DataLoader as parsed.
            properties.ParseString("Wind.NoiseTexture", out string noiseTexturePath);
            properties.ParseFloat("Wind.FlexNoiseWorldSize", out windController.FlexNoiseWorldSize, 150f);
            properties.ParseFloat("Wind.ShiverNoiseWorldSize", out windController.ShiverNoiseWorldSize, 60f);

            properties.ParseString("Wind.GustMaskTexture", out string gustTexturePath);
            properties.ParseFloat("Wind.GustWorldSize", out windController.GustWorldSize, 600f);
            properties.ParseFloat("Wind.GustSpeed", out windController.GustSpeed, 20f);
            properties.ParseFloat("Wind.GustScale", out windController.GustScale, 0.35f);

            var noiseTexture = DataLoader.LoadAsset<Texture2D>(noiseTexturePath, false);
            var gustTexture = DataLoader.LoadAsset<Texture2D>(gustTexturePath, false);

            // A texture that fails to load is logged, and the component keeps whatever texture it
            // already had.
            if (noiseTexture != null)
            {
                windController.NoiseTexture = noiseTexture;
            }
            else
            {
                Log.Error($"Failed to load texture at '{noiseTexturePath}'.");
            }

            if (gustTexture != null)
            {
                windController.GustMaskTexture = gustTexture;
            }
            else
            {
                Log.Error($"Failed to load texture at '{gustTexturePath}'.");
            }
        }
    }
}
