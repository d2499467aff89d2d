/// <summary>
/// Character constants used to split property strings, such as comma lists.
/// </summary>
public class Separators
{
    public const char Comma = ',';
    public const char Tilde = '~';
}
