/*
 * Requirement that checks whether the Other entity has Self's position in front of it, with invert
 * negating that test.
 */
using System.Collections.Generic;
using UnityEngine.Scripting;

[Preserve]
public class IsOtherFacingSelf : RequirementBase
{
    public override bool IsValid(MinEventParams _params)
    {
        // Missing entities make it fail even when inverted.
        if (!base.IsValid(_params) || _params.Other == null || _params.Self == null)
        {
            return false;
        }
        if (!invert)
        {
            return _params.Other.IsInFrontOfMe(_params.Self.position);
        }
        return !_params.Other.IsInFrontOfMe(_params.Self.position);
    }

    public override void GetInfoStrings(ref List<string> list)
    {
        list.Add($"{(invert ? "NOT " : string.Empty)}otherFacingSelf");
    }
}
