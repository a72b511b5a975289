/// <summary>
/// Preserve or Clear, with Preserve at zero as the default.
/// </summary>
internal enum ThemeSpec : int
{
    Preserve = 0,
    Clear = 1,
}
