/*
 * Integer queries over a context: margins, size, flags, indexed per-item values, three-coordinate
 * lookups, and matrix Transform and Combine; SetValueAt and Reset are its only mutators.
 */
namespace GemBox.Presentation;

interface IGraphicsContext2
{
	int GetLeftMargin();

	int GetTopMargin();

	int GetWidth();

	int GetHeight();

	int GetDepth();

	int GetFlags();

	int GetStrokeWidth(int index);

	int GetDashLength(int index);

	int GetCornerRadius(int index);

	int GetOpacityAt(int index);

	int GetItemAt(int index);

	int GetOffsetOf(int index);

	/// <summary>
	/// Takes three coordinates, unlike the two-argument row and column form in IGridMetrics.
	/// </summary>
	int GetValueAt(int x, int y, int z);

	int GetIndexOf(int x, int y, int z);

	int GetSpan(int index, int length);

	int GetCapacity(int index, int length);

	void SetValueAt(int index, int value);

	void Reset();

	Matrix Transform(Matrix matrix);

	int GetMinimum(int first, int second);

	int GetMaximum(int first, int second);

	int GetFirstChild(int index);

	int GetChildCount(int index);

	Matrix Combine(Matrix matrix);

	int CountCombined();

	InterpolationMode CreateSegment(int start, int end);
}
