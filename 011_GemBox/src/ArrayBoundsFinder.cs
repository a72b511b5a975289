/// <summary>
/// Finds the box around the values that differ from background in a row-major, width-by-height
/// array. top and left are the indices of the first differing row and column. bottom and right
/// count the background rows or columns from the far edge. Columns are checked only within rows top
/// to height-1-bottom. Example: in a 4x3 array whose only mark is at row 1, column 2, top is 1,
/// bottom is 1, left is 2 and right is 1. If every value equals background, all four stay 0.
/// </summary>
internal static class ArrayBoundsFinder
{
	public static void FindMatchBounds<T>(T[] values, T background, int width, int height, out int left, out int top, out int right, out int bottom)
		where T : System.IEquatable<T>
	{
		int firstRow, row, rowFromEnd, column, columnFromEnd, rowOffset, endRowOffset, columnOffset, endColumnOffset;
		int firstColumn = 0, lastColumn = width - 1;

		top = 0; for (row = 0, rowOffset = 0; row < height; row++, rowOffset += width) { if (RowDiffers(values, firstColumn, lastColumn, rowOffset, background)) { top = row; break; } }
		bottom = 0; for (rowFromEnd = 0, endRowOffset = ((height - 1) * width); rowFromEnd < height; rowFromEnd++, endRowOffset -= width) { if (RowDiffers(values, firstColumn, lastColumn, endRowOffset, background)) { bottom = rowFromEnd; break; } }

		firstRow = top;
		int lastRow = (height - 1) - bottom;

		left = 0; for (column = 0, columnOffset = (firstRow * width); column < width; column++, columnOffset++) { if (ColumnDiffers(values, firstRow, lastRow, columnOffset, width, background)) { left = column; break; } }
		right = 0; for (columnFromEnd = 0, endColumnOffset = ((firstRow + 1) * width) - 1; columnFromEnd < width; columnFromEnd++, endColumnOffset--) { if (ColumnDiffers(values, firstRow, lastRow, endColumnOffset, width, background)) { right = columnFromEnd; break; } }
	}

	private static bool RowDiffers<T>(T[] values, int first, int last, int offset, T background)
		where T : System.IEquatable<T>
	{
		for (int index = first; index <= last; index++) if (!values[offset + index].Equals(background)) return true;
		return false;
	}

	private static bool ColumnDiffers<T>(T[] values, int first, int last, int offset, int stride, T background)
		where T : System.IEquatable<T>
	{
		for (int index = first; index <= last; index++, offset += stride) if (!values[offset].Equals(background)) return true;
		return false;
	}
}
