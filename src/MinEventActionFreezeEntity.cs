/*
 * Event action that freezes or unfreezes Self by toggling its AI, with the "enabled" XML attribute
 * choosing which.
 */
using System.Xml.Linq;
using UnityEngine.Scripting;

[Preserve]
public class MinEventActionFreezeEntity : MinEventActionTargetedBase
{
    private bool enabled;

    public override void Execute(MinEventParams _params)
    {
        // When enabled is true, AI is turned off and current movement halted; when false, AI is
        // turned back on without restarting movement. It acts on Self, not on the base class's
        // targets.
        _params.Self.hasAI = !enabled;
        if (enabled && _params.Self.moveHelper != null)
        {
            _params.Self.moveHelper.Stop();
        }
    }

    public override bool CanExecute(MinEventTypes _eventType, MinEventParams _params)
    {
        return base.CanExecute(_eventType, _params) && GameManager.Instance.World != null;
    }

    public override bool ParseXmlAttribute(XAttribute _attribute)
    {
        bool parsed = base.ParseXmlAttribute(_attribute);
        if (!parsed)
        {
            string localName = _attribute.Name.LocalName;
            if (localName == "enabled")
            {
                enabled = StringParsers.ParseBool(_attribute.Value);
                return true;
            }
        }
        return parsed;
    }
}
