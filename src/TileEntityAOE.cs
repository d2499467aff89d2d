/// <summary>
/// A tile entity that reports its type as number 200.
/// </summary>
public class TileEntityAOE : TileEntity
{
    public TileEntityAOE(Chunk _chunk) : base(_chunk)
    {
    }

    public override TileEntityType GetTileEntityType()
    {
        return (TileEntityType)200;
    }
}
