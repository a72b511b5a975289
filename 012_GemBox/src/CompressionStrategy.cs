/// <summary>
/// Five kinds, each identified by a 32-bit unsigned signature value rather than a small index.
/// </summary>
internal enum CompressionStrategy : uint
{
    CurveSet = 1668707188u,
    Matrix = 1835103334u,
    Clut = 1668052340u,
    BAcs = 1648444243u,
    EAcs = 1698775891u,
}
