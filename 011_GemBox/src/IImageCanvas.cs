/// <summary>
/// Extends IGridMetrics with a point-containment test and a mapping from a value to an index.
/// </summary>
internal interface IImageCanvas : IGridMetrics
{
	bool Contains(int x, int y);

	int GetIndex(int value);
}
