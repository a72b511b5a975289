/// <summary>
/// Grid-aware processor that maps indices and applies or concatenates transforms on content nodes;
/// IsSupported reports whether it handles an index.
/// </summary>
internal interface IGeometryProcessor : IGridMetrics
{
    int MapIndex(int index);
    ContentNode ApplyTransform(ContentNode node, int index);
    ContentNode ConcatTransform(ContentNode node, int index);
    void Reset2();
    bool IsSupported(int index);
}
