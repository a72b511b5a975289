/// <summary>
/// Adds to ICodeMap the choice of a code space by index. IDrawingMetrics already comes in through
/// ICodeMap.
/// </summary>
internal interface IEncodingMap : ICodeMap, IDrawingMetrics
{
    void SelectCodeSpace(int index);
}
