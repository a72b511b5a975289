/// <summary>
/// Grid source that adds row and column offsets, spans, and per-index layout metrics.
/// </summary>
internal interface IIndexedTable2 : IGridSource, IGridMetrics
{
	int GetOffset(int index);

	int GetSpan(int start, int count);

	LayoutMetrics GetRowMetrics(int index, LayoutMetrics metrics);

	LayoutMetrics GetColumnMetrics(int index, LayoutMetrics metrics);
}
