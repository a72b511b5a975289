/// <summary>
/// Lists source and destination compositing operators, SrcOver being zero and so the default.
/// </summary>
internal enum CompositeOperator
{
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
    Xor = 11,
}
