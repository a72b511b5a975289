/// <summary>
/// The options are powers of two, so they can be OR-combined; for example, Scale|Premultiply gives
/// 3, and None is 0.
/// </summary>
internal enum FilterOptions : int
{
    None = 0,
    Scale = 1,
    Premultiply = 2,
    SRgbCompand = 4,
}
