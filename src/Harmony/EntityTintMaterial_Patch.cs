/*
 * After an entity is set up, this tints the materials of every renderer under it with the hex
 * colour of its class's TintColor property. A class that sets no colour is left as it is.
 */
using HarmonyLib;
using UnityEngine;

namespace Harmony
{
	[HarmonyPatch(typeof(EntityAlive), "PostInit")]
	public class EntityTintMaterial_Patch
	{
		public static void Postfix(EntityAlive __instance)
		{
			string tintColor = __instance.EntityClass?.Properties.GetString(EntityProps.TintColor);
			if (string.IsNullOrEmpty(tintColor))
			{
				return;
			}

			Color color = StringParsers.ParseHexColor(tintColor);
			foreach (Renderer renderer in __instance.RootTransform.GetComponentsInChildren<Renderer>(true))
			{
				foreach (Material material in renderer.materials)
				{
					material.color = color;
				}
			}
		}
	}
}
