/*
 * Sets the simulation space given by the simulation_space attribute on the ParticleSystem
 * components of a transform. The transform is found by the name in the transform attribute under
 * each target's root, and targets that lack it are skipped.
 */
using System.Xml.Linq;
using UnityEngine;

[Preserve]
public class MinEventActionParticleSystemSetSimulationSpace : MinEventActionTargetedBase
{
	private string transformName = string.Empty;
    private ParticleSystemSimulationSpace simulationSpace;

    public override void Execute(MinEventParams _params)
	{
		for (int i = 0; i < this.targets.Count; i++)
		{
            // GetComponents reads only that transform itself, not its descendants.
            ParticleSystem[] componentsInSelfAndChildren = targets[i].RootTransform.FindInChildren(transformName)?.GetComponents<ParticleSystem>();
            if (componentsInSelfAndChildren == null)
            {
                continue;
            }

            foreach (ParticleSystem particleSystem in componentsInSelfAndChildren)
			{
                if (particleSystem == null)
                {
					continue;
                }

                ParticleSystem.MainModule main = particleSystem.main;
                // MainModule is a handle to the system, so setting the value through this copy
                // changes the particle system itself.
                main.simulationSpace = simulationSpace;
			}
		}
	}

	public override bool CanExecute(MinEventTypes _eventType, MinEventParams _params)
	{
		// Without a transform name, the action never runs.
		return base.CanExecute(_eventType, _params) && GameManager.Instance.World != null && !string.IsNullOrEmpty(transformName);
	}

	public override bool ParseXmlAttribute(XAttribute _attribute)
	{
		bool parsed = base.ParseXmlAttribute(_attribute);
		if (!parsed)
		{
			string localName = _attribute.Name.LocalName;
			if (_attribute.Name.LocalName == "transform")
			{
				this.transformName = _attribute.Value;
				return true;
			}
			if (localName == "simulation_space")
			{
				// Parsing is case-sensitive, so the value must match the enum name's case, such as
				// World.
				simulationSpace = EnumUtils.Parse<ParticleSystemSimulationSpace>(_attribute.Value, _ignoreCase: false);
				return true;
			}
		}
		return parsed;
	}
}
