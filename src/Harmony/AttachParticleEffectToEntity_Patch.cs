/*
 * After a particle attribute is parsed, a value starting with #@modfolder is loaded as a
 * GameObject through DataLoader. This overwrites whatever the original parse assigned to
 * goToInstantiate.
 */
using HarmonyLib;
using UnityEngine;

namespace Harmony
{
	[HarmonyPatch(typeof(MinEventActionAttachParticleEffectToEntity), "ParseXmlAttribute")]
	public class AttachParticleEffectToEntity_Patch
	{
		public static void Postfix(MinEventActionAttachParticleEffectToEntity __instance, System.Xml.Linq.XAttribute _attribute)
		{
			if (_attribute.Name.LocalName == "particle" && _attribute.Value.StartsWith("#@modfolder"))
			{
				__instance.goToInstantiate = DataLoader.LoadAsset<GameObject>(_attribute.Value);
			}
		}
	}
}
