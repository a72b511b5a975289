/// <summary>
/// Lists dithering choices numbered from one rather than zero: none, ordered and random.
/// </summary>
internal enum DitherMode
{
    None = 1,
    Ordered = 2,
    Random = 3,
}
