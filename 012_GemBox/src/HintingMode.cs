/// <summary>
/// Hinting modes; Standard is zero, so a default value means standard hinting.
/// </summary>
internal enum HintingMode : int
{
    Standard = 0,
    None = 1,
    Auto = 2,
}
