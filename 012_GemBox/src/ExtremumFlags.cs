/// <summary>
/// Combinable bit flags, one bit each from 1 to 8, with None as zero.
/// </summary>
internal enum ExtremumFlags : int
{
    None = 0,
    OpenStart = 1,
    OpenEnd = 2,
    LocalMax = 4,
    LocalMin = 8,
}
