/*
 * Network message carrying an entity id and a target position. On receipt it hands the position to
 * SetTargetPositionClient if that entity exists and is an EntityRanged, and ignores it otherwise.
 */
using UnityEngine;

[Preserve]
public class NetPackageEntitySetTargetPosition : NetPackage
{
	private int entityId = -1;

    private Vector3 targetPosition = Vector3.zero;

    public NetPackageEntitySetTargetPosition Setup(int entityId, Vector3 targetPosition)
    {
        this.entityId = entityId;
        this.targetPosition = targetPosition;
        return this;
    }

    public override void read(PooledBinaryReader _reader)
    {
        // Fields are read in the same order write sends them: the id first, then the position.
        entityId = _reader.ReadInt32();
        targetPosition = StreamUtils.ReadVector3(_reader);
    }

    public override void write(PooledBinaryWriter _writer)
    {
        base.write(_writer);
        _writer.Write(entityId);
        StreamUtils.Write(_writer, targetPosition);
    }

    public override void ProcessPackage(World _world, GameManager _callbacks)
    {
        if (_world == null)
        {
            return;
        }

        if (_world.GetEntity(entityId) is EntityRanged entityRanged)
        {
            entityRanged.SetTargetPositionClient(targetPosition);
        }
    }

    public override int GetLength()
    {
        // 16 bytes: 4 for the Int32 id and 12 for the Vector3's three floats.
        return 16;
    }
}
