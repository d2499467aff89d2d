/*
 * Requirement that checks whether Self's world currently reports the world event named by the XML
 * "event" attribute. ParseXAttribute fills worldEvent during loading, and IsValid tests against
 * it, negated when invert is set.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine.Scripting;

[Preserve]
public class IsWorldEvent : RequirementBase
{
    private World.WorldEvent worldEvent;

    public override bool IsValid(MinEventParams _params)
    {
        // Without Self or its world, the check fails regardless of invert.
        if (!base.IsValid(_params) || _params.Self == null || _params.Self.world == null)
        {
            return false;
        }
        if (!invert)
        {
            return _params.Self.world.IsWorldEvent(worldEvent);
        }
        return !_params.Self.world.IsWorldEvent(worldEvent);
    }

    public override void GetInfoStrings(ref List<string> list)
    {
        list.Add($"{(invert ? "NOT " : string.Empty)}event");
    }

    public override bool ParseXAttribute(XAttribute _attribute)
    {
        // The base class handles shared attributes first; only the ones it rejects are matched
        // here.
        bool parsed = base.ParseXAttribute(_attribute);
        if (!parsed)
        {
            string localName = _attribute.Name.LocalName;
            if (localName == "event")
            {
                worldEvent = EnumUtils.Parse<World.WorldEvent>(_attribute.Value, false);
                return true;
            }
        }
        return parsed;
    }
}
