/*
 * For blocks that define TakeDelay, this rewrites whether the third entry of the returned command
 * array is enabled. The result depends on the delay, on whether land-claim access is required, and
 * on whether the position is on the local player's own claim.
 */
namespace Harmony
{
	using HarmonyLib;

	[HarmonyPatch(typeof(BlockGameEvent), "GetBlockActivationCommands")]
	public class BlockGameEvent_GetBlockActivationCommands
	{
		public static void Postfix(BlockGameEvent __instance, BlockActivationCommand[] __result, WorldBase _world, Vector3i _blockPos)
		{
			// Use a property to determine if we want to alter the behavior at all
			if (!__instance.Properties.Contains(BlockProps.TakeDelay))
				return;

			__instance.Properties.ParseFloat(BlockProps.TakeDelay, out var takeDelay);
			__instance.Properties.ParseBool(BlockProps.TakeLandClaimRequired, out var takeNeedsLandClaimAccess);

			var landClaimed = _world.IsMyLandProtectedBlock(_blockPos, _world.GetGameManager().GetPersistentLocalPlayer());
			var takeOnOwnClaim = takeDelay > 0 && takeNeedsLandClaimAccess && landClaimed;

			// Example: delay 2 with no claim needed enables it. Delay 2 with a claim needed
			// enables it only when the block is on the player's own claim.
			__result[2].enabled = takeDelay > 0 && !takeNeedsLandClaimAccess || takeOnOwnClaim;
		}
	}
}
