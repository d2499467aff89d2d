/*
 * Network package that recolors the light on a block at a given position. Processing finds the
 * block's loaded entity, takes the light from a LightLOD under its transform and sets its color.
 * It then sends a fresh copy of the same package through the connection manager.
 */
using UnityEngine;
using UnityEngine.Scripting;

[Preserve]
public class NetPackageSetLightColor : NetPackage
{
    private Vector3i blockPos;
    private Color color;

    public NetPackageSetLightColor Setup(Vector3i _blockPos, Color _color)
    {
        blockPos = _blockPos;
        color = _color;
        return this;
    }

    public override void read(PooledBinaryReader _reader)
    {
        blockPos = StreamUtils.ReadVector3i(_reader);
        color = StreamUtils.ReadColor(_reader);
    }

    public override void write(PooledBinaryWriter _writer)
    {
        base.write(_writer);
        StreamUtils.Write(_writer, blockPos);
        StreamUtils.Write(_writer, color);
    }

    public override void ProcessPackage(World _world, GameManager _callbacks)
    {
        if (_world == null)
        {
            return;
        }
        var chunk = _world.GetChunkFromWorldPos(blockPos) as Chunk;
        var data = chunk?.GetBlockEntity(blockPos);
        // Stops when the chunk is not loaded, there is no block entity, or the entity has no
        // transform.
        if (data is not { bHasTransform: true })
        {
            return;
        }
        LightLOD component = data.transform.GetComponentInChildren<LightLOD>();
        Light light = component != null ? component.GetLight() : null;

        if (light != null && component != null)
        {
            light.color = color;
        }
        // The package is sent on even when no light was found, so receivers still get the color.
        SingletonMonoBehaviour<ConnectionManager>.Instance.SendPackage(
            NetPackageManager.GetPackage<NetPackageSetLightColor>().Setup(blockPos, color));
    }

    public override int GetLength()
    {
        return 28;
    }
}
