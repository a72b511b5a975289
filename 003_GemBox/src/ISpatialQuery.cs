
internal interface ISpatialQuery : INodeResolver
{
    bool IsEmpty();

    System.Collections.Generic.List<DrawItem> GetEntries();

    ClipRegion Offset(in ClipRegion region, double distance);

    bool TryHitTest(in ClipRegion region, bool inclusive, out System.Nullable<double> distance, out bool isEdge, out ClipRegion result);

    bool TryIntersect(in ClipRegion region, bool inclusive, out System.Nullable<double> distance, out bool isEdge, out ClipRegion result);
}
