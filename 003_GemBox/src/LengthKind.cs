/// <summary>
/// Four layout kinds, with Stretched at zero as the default.
/// </summary>
internal enum LengthKind : int
{
    Stretched = 0,
    Tiled = 1,
    Stacked = 2,
    Bounded = 3,
}
