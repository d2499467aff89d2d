/// <summary>
/// Holds the property key used to read an item's electronic signature.
/// </summary>
public static class ItemProps
{
    public static readonly string ElectronicSignature = "ElectronicSignature";
}
