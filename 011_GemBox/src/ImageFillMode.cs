/// <summary>
/// Four image fill modes; Stretched is the zero default.
/// </summary>
internal enum ImageFillMode
{
    Stretched,
    Tiled,
    Stacked,
    Bounded
}
