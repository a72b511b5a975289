/// <summary>
/// Result of a containment test: on, inside or outside, with IsOn as zero.
/// </summary>
internal enum ContainmentResult
{
    IsOn = 0,
    IsInside = 1,
    IsOutside = 2,
}
