/// <summary>
/// Auto size modes.
/// </summary>
internal enum AutoSizeMode
{
    /// <summary>
    /// Standard is 0, not None, so an unset value is Standard.
    /// </summary>
    Standard = 0,
    None = 1,
    Auto = 2
}
