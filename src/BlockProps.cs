/// <summary>
/// Holds property-name strings looked up in block or feature properties; TEFeaturePickup reads its
/// take delay, override item and override chance through these keys.
/// </summary>
public static class BlockProps
{
    public static readonly string TakeDelay = "TakeDelay";

    public static readonly string TakeItemOverride = "TakeItemOverride";

    public static readonly string TakeItemOverrideChance = "TakeItemOverrideChance";

    public static readonly string TakeLandClaimRequired = "TakeLandClaimRequired";

    public static readonly string DisplayNameOn = "DisplayNameOn";

    public static readonly string DisplayNameOff = "DisplayNameOff";

    public static readonly string LockPickItem = "LockPickItem";
}
