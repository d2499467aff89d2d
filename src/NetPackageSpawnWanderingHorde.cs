/*
 * Network package carrying one wandering horde spawn type, sent by
 * MinEventActionSpawnWanderingHorde from remote clients. Processing starts spawning through the AI
 * director's wandering horde component, if present.
 */
using UnityEngine.Scripting;

[Preserve]
public class NetPackageSpawnWanderingHorde : NetPackage
{
    private AIWanderingHordeSpawner.SpawnType spawnType;

    public NetPackageSpawnWanderingHorde Setup(AIWanderingHordeSpawner.SpawnType _spawnType)
    {
        spawnType = _spawnType;
        return this;
    }

    public override void read(PooledBinaryReader _reader)
    {
        // The spawn type is stored as a single byte, which GetLength's value of 1 reflects.
        spawnType = (AIWanderingHordeSpawner.SpawnType)_reader.ReadByte();
    }

    public override void write(PooledBinaryWriter _writer)
    {
        base.write(_writer);
        _writer.Write((byte)spawnType);
    }

    public override void ProcessPackage(World _world, GameManager _callbacks)
    {
        if (_world == null)
        {
            return;
        }
        _world.GetAIDirector()?.GetComponent<AIDirectorWanderingHordeComponent>()?.StartSpawning(spawnType);
    }

    public override int GetLength()
    {
        return 1;
    }
}
