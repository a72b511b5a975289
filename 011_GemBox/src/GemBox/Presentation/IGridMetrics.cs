/*
 * Row- and column-based metrics: counts, four margins, size, stride and length, indexed lookups
 * and start and end offsets, plus the same matrix Transform and Combine pair as IGraphicsContext2;
 * SetValueAt and Reset are its only mutators.
 */
namespace GemBox.Presentation;

interface IGridMetrics
{
	int GetColumnCount();

	int GetRowCount();

	int GetLeftMargin();

	int GetTopMargin();

	int GetRightMargin();

	int GetBottomMargin();

	int GetWidth();

	int GetHeight();

	int GetDepth();

	int GetFlags();

	int GetStride();

	int GetLength();

	int GetItemAt(int index);

	int GetOffsetOf(int index);

	int GetValueAt(int row, int column);

	int GetIndexOf(int row, int column);

	int GetSpan(int index);

	int GetCapacity(int index);

	int GetOrdinal(int index);

	void SetValueAt(int index, int value);

	void Reset();

	Matrix Transform(Matrix matrix);

	int GetStartOf(int index);

	int GetEndOf(int index);

	Matrix Combine(Matrix matrix);

	int CountCombined();
}
