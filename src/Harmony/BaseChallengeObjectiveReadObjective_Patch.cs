/*
 * Lets saved challenge objectives with the custom type id 200 be read back. For that id the prefix
 * builds a ChallengeObjectiveOpenBundle, has it read its own data from the stream and returns it.
 * Every other type falls through to the original reader.
 */
using HarmonyLib;

namespace Harmony
{
	[HarmonyPatch(typeof(Challenges.BaseChallengeObjective), "ReadObjective")]
	public class BaseChallengeObjectiveReadObjective_Patch
	{
		private const Challenges.ChallengeObjectiveType OpenBundleObjectiveType = (Challenges.ChallengeObjectiveType)200;

		public static bool Prefix(ref Challenges.BaseChallengeObjective __result, byte _currentVersion, Challenges.ChallengeObjectiveType _type, System.IO.BinaryReader _br)
		{
			if (_type == OpenBundleObjectiveType)
			{
				Challenges.BaseChallengeObjective baseObjective = new Challenges.ChallengeObjectiveOpenBundle();
				baseObjective?.Read(_currentVersion, _br);
				__result = baseObjective;
				// Returning false skips the original reader, so __result must already hold the
				// objective.
				return false;
			}
			else
			{
				return true;
			}
		}
	}
}
