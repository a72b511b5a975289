/// <summary>
/// Ways to combine two regions, with None as the zero default.
/// </summary>
internal enum RegionCombineMode
{
    None = 0,
    Intersection = 1,
    Union = 2,
    Difference = 3,
    Xor = 4,
}
