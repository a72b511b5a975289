/// <summary>
/// Result of testing a point against a shape: on, inside or outside.
/// </summary>
internal enum PointContainment2
{
    IsOn = 0,
    IsInside = 1,
    IsOutside = 2,
}
