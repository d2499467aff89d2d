/*
 * Turns a Unity component on or off on a transform of the event's Self, optionally after Delay
 * seconds. The transform is found by name under the root, or else on or under the held item's
 * transform. The type comes from the component attribute, and only Behaviour, Collider and
 * Renderer types can be toggled.
 */
using System;
using System.Threading.Tasks;
using System.Xml.Linq;
using UnityEngine;

[Preserve]
public class MinEventActionSetComponentEnabled : MinEventActionTargetedBase
{
    /// <summary>
    /// Looked up from the component attribute with a UnityEngine. prefix and the UnityEngine
    /// assembly, so Light is passed as Light,UnityEngine.
    /// </summary>
    private Type componentType;

	private bool enabled = false;

	private string transform = string.Empty;

    /// <summary>
    /// Because it is async void, Execute returns to its caller at the first await, and the toggle
    /// happens later.
    /// </summary>
    public async override void Execute(MinEventParams _params)
    {
        EntityAlive entity = _params.Self;

        Transform transformByName = GameUtils.FindDeepChild(entity.RootTransform, transform);

        // Try to find the holding transform if it could not be found from the root container
        if (transformByName == null)
        {
            Transform holdingTransform = entity.inventory.GetHoldingItemTransform().transform;
            string transformName = holdingTransform.name;

			// Instantiated objects carry a (Clone) suffix, so Rifle(Clone) is compared as Rifle.
			if (holdingTransform.name.EndsWith("(Clone)"))
			{
				transformName = holdingTransform.name.Replace("(Clone)", string.Empty);
			}

			if (transformName == transform)
			{
                transformByName = holdingTransform;
			}
			else
			{
				transformByName = GameUtils.FindDeepChild(holdingTransform, transform);
			}
        }

        if (transformByName == null)
        {
            Log.Error("Could not find transform '" + transform + "'!");
            return;
        }

        // Only this transform itself is searched, and one component of that type is used.
        if (!transformByName.TryGetComponent(componentType, out Component component))
        {
            Log.Error($"Cound not find component of type '{componentType}' on transform '{transformByName.name}'!");
            return;
        }

        if (Delay > 0f)
        {
			await Task.Delay(TimeSpan.FromSeconds(Delay));
        }

        // Checked again after the wait, because Unity reports a destroyed component as null.
        if (component != null)
        {
			switch (component)
			{
				case Behaviour behaviour:
					behaviour.enabled = enabled;
					break;
				case Collider collider:
					collider.enabled = enabled;
					break;
				case Renderer renderer:
					renderer.enabled = enabled;
					break;
				default:
					Log.Error($"Component of type '{componentType}' cannot be enabled or disabled, and therefore is not supported!");
					break;
			}
		}
	}

    public override bool CanExecute(MinEventTypes _eventType, MinEventParams _params)
    {
        // If the component type could not be resolved, the action does not run.
        return base.CanExecute(_eventType, _params) && GameManager.Instance.World != null && componentType != null;
    }

    public override bool ParseXmlAttribute(XAttribute _attribute)
    {
        bool parsed = base.ParseXmlAttribute(_attribute);
        if (!parsed)
        {
            string localName = _attribute.Name.LocalName;
            if (localName == "transform")
            {
                transform = _attribute.Value;
            }

            if (localName == "component")
            {
                componentType = ReflectionHelpers.GetTypeWithPrefix("UnityEngine.", _attribute.Value + ",UnityEngine");
                return true;
            }

            if (localName == "enabled")
            {
                enabled = StringParsers.ParseBool(_attribute.Value);
                return true;
            }
        }
        return parsed;
    }
}
