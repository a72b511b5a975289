/// <summary>
/// Compositing operators.
/// </summary>
internal enum CompositingMode
{
    /// <summary>
    /// Names follow the Porter-Duff compositing operators; SrcOver is 0, so it is the enum's
    /// default value.
    /// </summary>
    SrcOver = 0,
    Src = 1,
    SrcAtop = 2,
    SrcIn = 3,
    SrcOut = 4,
    Dest = 5,
    DestAtop = 6,
    DestOver = 7,
    DestIn = 8,
    DestOut = 9,
    Clear = 10,
    Xor = 11
}
