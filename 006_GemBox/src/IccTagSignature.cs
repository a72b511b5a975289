/// <summary>
/// ICC element signatures.
/// </summary>
internal enum IccTagSignature : uint
{
    /// <summary>
    /// Each value packs a four-byte signature into one unsigned 32-bit integer.
    /// </summary>
    CurveSet = 1668707188u,
    Matrix = 1835103334u,
    Clut = 1668052340u,
    BAcs = 1648444243u,
    EAcs = 1698775891u
}
