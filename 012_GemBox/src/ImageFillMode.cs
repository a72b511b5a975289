/// <summary>
/// Image fill modes: Stretched is zero and the default, then Tiled, Stacked, Bounded.
/// </summary>
internal enum ImageFillMode
{
    Stretched = 0,
    Tiled = 1,
    Stacked = 2,
    Bounded = 3,
}
