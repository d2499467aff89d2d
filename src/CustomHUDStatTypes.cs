/// <summary>
/// Defines one extra HUD stat type, CustomStatBar, numbered 100.
/// </summary>
public enum CustomHUDStatTypes
{
    CustomStatBar = 100
}
