/*
 * At mod load, creates a Harmony instance keyed by this type's full name and applies every patch
 * class in this assembly.
 */
using System.Reflection;

namespace Harmony
{
    public class DorviNorInit : IModApi
    {
        public void InitMod(Mod _modInstance)
        {
            var assembly = Assembly.GetExecutingAssembly();
            var harmony = new HarmonyLib.Harmony(GetType().ToString());

            harmony.PatchAll(assembly);
        }
    }
}
