/// <summary>
/// Secure door tile entity that adds a persisted player-placed flag, written after the base door
/// data and read back from the same position; its setter also marks the entity modified.
/// PickTimeLeft defaults to -1 and is not serialized.
/// </summary>
public class TileEntityAdvancedSecureDoor : TileEntitySecureDoor
{
    public bool IsPlayerPlaced
    {
        get => isPlayerPlaced;
        set
        {
            isPlayerPlaced = value;
            setModified();
        }
    }

    public float PickTimeLeft = -1f;
    
    private bool isPlayerPlaced;

    public TileEntityAdvancedSecureDoor(Chunk _chunk) : base(_chunk)
    {
    }

    public override TileEntityType GetTileEntityType()
    {
        return (TileEntityType)201;
    }

    public override void read(PooledBinaryReader _br, StreamModeRead _eStreamMode)
    {
        base.read(_br, _eStreamMode);
        isPlayerPlaced = _br.ReadBoolean();
    }

    public override void write(PooledBinaryWriter _bw, StreamModeWrite _eStreamMode)
    {
        base.write(_bw, _eStreamMode);
        _bw.Write(isPlayerPlaced);
    }
}
