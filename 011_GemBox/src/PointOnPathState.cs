/// <summary>
/// Point test result against a path; IsOn comes first, at value 0.
/// </summary>
internal enum PointOnPathState
{
    IsOn,
    IsInside,
    IsOutside,
}
