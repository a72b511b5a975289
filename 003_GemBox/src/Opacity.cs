/// <summary>
/// Explicit values start at 1, so a zero or default Opacity matches neither mode.
/// </summary>
internal enum Opacity : uint
{
    /// <summary>
    /// TRANSPARENT.
    /// </summary>
    TRANSPARENT = 1U,

    /// <summary>
    /// OPAQUE.
    /// </summary>
    OPAQUE = 2U,
}
