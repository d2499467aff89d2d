/*
 * Spawns a named particle effect through the server spawn call, at the event position shifted by
 * world_offset. It is rotated to the face of the block the held item's ray hit and lit by the
 * brightness at that position's block. Attributes set the particle, sound, tint color, offset and
 * creation flags.
 */
using System.Xml.Linq;
using UnityEngine;

[Preserve]
public class MinEventActionSpawnParticleAtPosition : MinEventActionTargetedBase
{
    private string particleName = string.Empty;

    private bool forceCreation = false;

    private bool worldSpawn = false;

    private string soundName = string.Empty;

    private Color color = Color.clear;

    private Vector3 worldOffset = Vector3.zero;

    public override void Execute(MinEventParams _params)
    {
		float lightBrightness = GameManager.Instance.World.GetLightBrightness(World.worldToBlockPos(_params.Position));
		// Needs ItemInventoryData with hit info, which supplies the block face used for the
		// rotation.
		ParticleEffect particleEffect = new ParticleEffect(particleName, _params.Position + worldOffset, Utils.BlockFaceToRotation(_params.ItemInventoryData.hitInfo.fmcHit.blockFace), lightBrightness, color)
		{
			soundName = soundName
		};
		// Passes -1 as the entity id when there is no Self.
		GameManager.Instance.SpawnParticleEffectServer(particleEffect, (_params.Self != null) ? _params.Self.entityId : (-1), forceCreation, worldSpawn);
    }

	public override bool CanExecute(MinEventTypes _eventType, MinEventParams _params)
    {
        // Without a particle name, the action never runs.
        return base.CanExecute(_eventType, _params) && GameManager.Instance.World != null && !string.IsNullOrEmpty(particleName);
    }

    public override bool ParseXmlAttribute(XAttribute _attribute)
    {
        bool parsed = base.ParseXmlAttribute(_attribute);
        if (!parsed)
        {
            string localName = _attribute.Name.LocalName;
            if (localName == "particle")
            {
                particleName = _attribute.Value;
                // If the asset is not yet available, it is loaded here while parsing, not during
                // Execute.
                if (!ParticleEffect.IsAvailable(particleName))
                {
                    ParticleEffect.LoadAsset(particleName);
                }
                return true;
            }

            if (localName == "force_creation")
            {
                forceCreation = StringParsers.ParseBool(_attribute.Value);
                return true;
            }

            if (localName == "world_spawn")
            {
                worldSpawn = StringParsers.ParseBool(_attribute.Value);
                return true;
            }

            if (localName == "sound_name")
            {
                soundName = _attribute.Value;
            }

            if (localName == "color")
            {
                color = StringParsers.ParseHexColor(_attribute.Value);
            }

            if (localName == "world_offset")
            {
                // An offset of (0, 1, 0) spawns the effect one unit above the event position.
                worldOffset = StringParsers.ParseVector3(_attribute.Value);
            }
        }
        return parsed;
    }
}
