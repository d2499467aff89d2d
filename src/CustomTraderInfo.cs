/*
 * Process-wide static trader settings: a protection flag that is off by default, and an initially
 * empty list of land claim placement rules.
 */
using UnityEngine;
using System.Collections.Generic;

public class CustomTraderInfo
{
	public static bool IsTraderProtected { get; set; } = false;

	public static List<LandClaimPlacementRule> LandClaimPlacementRules { get; set; } = new List<LandClaimPlacementRule>();

	public enum LandClaimPlacementRule
	{
		Singleplayer,
		Multiplayer
	}
}
