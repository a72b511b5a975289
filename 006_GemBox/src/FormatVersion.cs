/// <summary>
/// Format versions.
/// </summary>
internal enum FormatVersion
{
    /// <summary>
    /// Values equal the version numbers, and 0, the default, names no version.
    /// </summary>
    Ver_3 = 3,
    Ver_4 = 4
}
