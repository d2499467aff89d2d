/*
 * Payload-free network package that, when processed with a world present, asks the AI director's
 * airdrop component to spawn an airdrop; a missing director or component makes it a no-op.
 */
using UnityEngine.Scripting;

[Preserve]
public class NetPackageSpawnAirDrop : NetPackage
{
    public override void read(PooledBinaryReader _reader)
    {
    }

    public override void write(PooledBinaryWriter _writer)
    {
        base.write(_writer);
    }

    public override void ProcessPackage(World _world, GameManager _callbacks)
    {
        if (_world == null)
        {
            return;
        }
        _world.GetAIDirector()?.GetComponent<AIDirectorAirDropComponent>()?.SpawnAirDrop();
    }

    public override int GetLength()
    {
        return 0;
    }
}
