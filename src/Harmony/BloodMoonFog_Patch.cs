using HarmonyLib;
using System;
using System.Linq;
using UnityEngine;

namespace Harmony
{
    [HarmonyPatch(typeof(AIDirectorBloodMoonComponent), "StartBloodMoon")]
    public class BloodMoonFog_Patch
    {
        public static void Postfix()
        {
            // If fog is supposed to be active during bloodmoon, then re-activate it.
            WorldEnvironment.Properties.ParseFloat("bloodMoonFogDensity", out var bloodMoonFogDensity, 1.0f);

            if (WorldEnvironment.Properties.Contains("bloodMoonFogDensity"))
            {
                SkyManager.SetFogDebug(bloodMoonFogDensity);
            }
        }
    }
}
