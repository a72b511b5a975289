/// <summary>
/// Point position: Inside, Outside or OnEdge; Inside is 0, the default.
/// </summary>
internal enum PointLocation
{
    Inside,
    Outside,
    OnEdge,
}
