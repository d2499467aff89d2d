/*
 * Requirement that passes when the target has died and its deathUpdateTime exceeds 10; invert
 * flips the result, including when the base check fails.
 */
using System.Collections.Generic;
using UnityEngine.Scripting;

[Preserve]
public class IsDead : TargetedCompareRequirementBase
{
    public override bool IsValid(MinEventParams _params)
    {
        if (base.IsValid(_params) && target.IsDead() && target.deathUpdateTime > 10f)
        {
            return !invert;
        }
        return invert;
    }

    public override void GetInfoStrings(ref List<string> list)
    {
        list.Add($"Entity {(invert ? "NOT " : "")}IsDead");
    }
}
