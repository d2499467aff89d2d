/*
 * Event action that sets the start color of every particle system under each target's root
 * transform. The "color" attribute is parsed as a hex color, and "include_inactive" decides
 * whether particle systems on inactive objects are also found.
 */
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.Scripting;

[Preserve]
public class MinEventActionParticleSystemSetColor : MinEventActionTargetedBase
{
    private Color color;

    private bool includeInactive;

    public override void Execute(MinEventParams _params)
    {
        for (int i = 0; i < targets.Count; i++)
        {
            // Collects the systems on the root itself and on all of its descendants.
            ParticleSystem[] componentsInChildren = targets[i].RootTransform.GetComponentsInChildren<ParticleSystem>(includeInactive);
            foreach (ParticleSystem particleSystem in componentsInChildren)
            {
                // MainModule is a struct that writes through to its particle system, so assigning
                // startColor on this local copy changes the live system.
                ParticleSystem.MainModule main = particleSystem.main;
                ParticleSystem.MinMaxGradient startColor = main.startColor;
                startColor.mode = ParticleSystemGradientMode.Color;
                main.startColor = color;
            }
        }
    }

    public override bool CanExecute(MinEventTypes _eventType, MinEventParams _params)
    {
        if (base.CanExecute(_eventType, _params) && GameManager.Instance.World != null)
        {
            return true;
        }
        return false;
    }

    public override bool ParseXmlAttribute(XAttribute _attribute)
    {
        bool parsed = base.ParseXmlAttribute(_attribute);
        if (!parsed)
        {
            string localName = _attribute.Name.LocalName;
            if (localName == "color")
            {
                color = StringParsers.ParseHexColor(_attribute.Value);
                return true;
            }
            if (localName == "include_inactive")
            {
                includeInactive = StringParsers.ParseBool(_attribute.Value);
            }
        }
        return parsed;
    }
}
