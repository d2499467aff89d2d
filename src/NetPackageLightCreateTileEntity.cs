/*
 * Network package carrying a block position and a full set of light values. On arrival it ensures
 * a light tile entity exists at that block and stamps the values onto it. Setup fills the fields
 * before sending, write serializes them, and read restores them in the same order on the receiving
 * side.
 */
using UnityEngine;
using UnityEngine.Scripting;

[Preserve]
public class NetPackageLightCreateTileEntity : NetPackage
{
    private Vector3i blockPos;
    /// <summary>
    /// Light settings copied into the tile entity on processing; read and write encode its three
    /// enum fields as single bytes and the rest as floats and a color.
    /// </summary>
    private XUiC_LightEditor.LightValues startValues;

    public NetPackageLightCreateTileEntity Setup(Vector3i blockPos, XUiC_LightEditor.LightValues startValues)
    {
        this.blockPos = blockPos;
        this.startValues = startValues;
        return this;
    }

    public override void read(PooledBinaryReader _reader)
    {
        // Field order here must mirror write exactly, since the stream carries no field tags.
        blockPos = StreamUtils.ReadVector3i(_reader);
        startValues.type = (LightType)_reader.ReadByte();
        startValues.shadows = (LightShadows)_reader.ReadByte();
        startValues.stateType = (LightStateType)_reader.ReadByte();
        startValues.range = _reader.ReadSingle();
        startValues.intensity = _reader.ReadSingle();
        startValues.color = StreamUtils.ReadColor(_reader);
        startValues.spotAngle = _reader.ReadSingle();
        startValues.stateRate = _reader.ReadSingle();
        startValues.stateDelay = _reader.ReadSingle();
    }

    public override void write(PooledBinaryWriter _writer)
    {
        base.write(_writer);
        StreamUtils.Write(_writer, blockPos);
        _writer.Write((byte)startValues.type);
        _writer.Write((byte)startValues.shadows);
        _writer.Write((byte)startValues.stateType);
        _writer.Write(startValues.range);
        _writer.Write(startValues.intensity);
        StreamUtils.Write(_writer, startValues.color);
        _writer.Write(startValues.spotAngle);
        _writer.Write(startValues.stateRate);
        _writer.Write(startValues.stateDelay);
    }

    public override void ProcessPackage(World _world, GameManager _callbacks)
    {
        if (_world == null)
        {
            return;
        }
        var chunk = _world.GetChunkFromWorldPos(blockPos) as Chunk;
        var tileEntity = chunk?.GetTileEntity(World.toBlock(blockPos)) as TileEntityLight;

        // When no light tile entity is found, one is created only if the block at that position is
        // a BlockLight and the chunk has no tile entity there at all.
        if (tileEntity == null)
        {
            var block = _world.GetBlock(blockPos).Block as BlockLight;
            if (block != null)
            {
                var te = chunk.GetTileEntity(World.toBlock(blockPos));
                if (te == null)
                {
                    te = block.CreateTileEntity(chunk);
                    te.localChunkPos = World.toBlock(blockPos);
                    chunk.AddTileEntity(te);
                }

                // If an existing tile entity is not a light, this cast yields null and the package
                // is dropped below.
                tileEntity = te as TileEntityLight;
            }
        }

        if (tileEntity == null)
        {
            return;
        }

        // Every value from the package overwrites the tile entity's current setting; nothing is
        // merged.
        tileEntity.LightType = startValues.type;
        tileEntity.LightShadows = startValues.shadows;
        tileEntity.LightRange = startValues.range;
        tileEntity.LightIntensity = startValues.intensity;
        tileEntity.LightColor = startValues.color;
        tileEntity.LightAngle = startValues.spotAngle;
        tileEntity.LightState = startValues.stateType;
        tileEntity.Rate = startValues.stateRate;
        tileEntity.Delay = startValues.stateDelay;
        tileEntity.SetModified();
    }

    public override int GetLength()
    {
        return 51;
    }
}
