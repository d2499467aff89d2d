/*
 * Network package that applies a full set of light values to the light on a block. Values are
 * serialized in the same field order as NetPackageLightCreateTileEntity. Here they go straight
 * onto the Light and its LightLOD rather than a tile entity, and the package is then sent on with
 * the same position and values.
 */
using UnityEngine;
using UnityEngine.Scripting;

[Preserve]
public class NetPackageSetLightFromValues : NetPackage
{
    private Vector3i blockPos;

    /// <summary>
    /// Snapshot of the editor's light settings; type, shadows and state type travel as one byte
    /// each.
    /// </summary>
    private XUiC_LightEditor.LightValues lightValues;

    public NetPackageSetLightFromValues Setup(Vector3i _blockPos, XUiC_LightEditor.LightValues _values)
    {
        blockPos = _blockPos;
        lightValues = _values;
        return this;
    }

    public override void read(PooledBinaryReader _reader)
    {
        // Read order must mirror write field by field; swapping two floats would silently mix up,
        // for example, range and intensity.
        blockPos = StreamUtils.ReadVector3i(_reader);
        lightValues.type = (LightType)_reader.ReadByte();
        lightValues.shadows = (LightShadows)_reader.ReadByte();
        lightValues.stateType = (LightStateType)_reader.ReadByte();
        lightValues.range = _reader.ReadSingle();
        lightValues.intensity = _reader.ReadSingle();
        lightValues.color = StreamUtils.ReadColor(_reader);
        lightValues.spotAngle = _reader.ReadSingle();
        lightValues.stateRate = _reader.ReadSingle();
        lightValues.stateDelay = _reader.ReadSingle();
    }

    public override void write(PooledBinaryWriter _writer)
    {
        base.write(_writer);
        StreamUtils.Write(_writer, blockPos);
        _writer.Write((byte)lightValues.type);
        _writer.Write((byte)lightValues.shadows);
        _writer.Write((byte)lightValues.stateType);
        _writer.Write(lightValues.range);
        _writer.Write(lightValues.intensity);
        StreamUtils.Write(_writer, lightValues.color);
        _writer.Write(lightValues.spotAngle);
        _writer.Write(lightValues.stateRate);
        _writer.Write(lightValues.stateDelay);
    }

    public override void ProcessPackage(World _world, GameManager _callbacks)
    {
        if (_world == null)
        {
            return;
        }

        var chunk = _world.GetChunkFromWorldPos(blockPos) as Chunk;
        var data = chunk?.GetBlockEntity(blockPos);
        // The block is looked up so its "Model" property can supply a transform below.
        var block = chunk?.GetBlock(World.toBlock(blockPos)).Block;
        Transform transform = data?.transform;

        // Requires a loaded block entity that reports a transform; otherwise nothing is applied or
        // forwarded.
        if (data is not { bHasTransform: true })
        {
            return;
        }

        if (transform == null)
        {
            // If the entity's transform is missing, the block's model asset is loaded and its
            // transform is searched instead.
            transform = DataLoader.LoadAsset<GameObject>(block.Properties.GetString("Model"), false).transform;
        }
        LightLOD component = transform.GetComponentInChildren<LightLOD>();
        Light light = component != null ? component.GetLight() : null;

        if (light != null && component != null)
        {
            light.type = lightValues.type;
            light.shadows = lightValues.shadows;
            // Range, maximum intensity and the state settings go through LightLOD, while type,
            // shadows, color and spot angle are set on the Light directly.
            component.SetRange(lightValues.range);
            component.MaxIntensity = lightValues.intensity;
            light.color = lightValues.color;
            light.spotAngle = lightValues.spotAngle;
            component.LightStateType = lightValues.stateType;
            component.StateRate = lightValues.stateRate;
            component.FluxDelay = lightValues.stateDelay;
        }
        // Forwarded even when no light was found, as NetPackageSetLightColor also does.
        SingletonMonoBehaviour<ConnectionManager>.Instance.SendPackage(
            NetPackageManager.GetPackage<NetPackageSetLightFromValues>().Setup(blockPos, lightValues));
    }

    public override int GetLength()
    {
        return 51;
    }
}
