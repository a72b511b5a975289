/*
 * Holds one sheet accessor for each sheet index in a contiguous range from firstSheetIndex to
 * lastSheetIndex, with slot 0 of the array belonging to firstSheetIndex. The constructors reject a
 * negative first index and a last index below the first. GetCell, GetCellText and GetCellValue all
 * go through the same range check before looking up the slot. GetAddress builds the label text
 * from the names of the end sheets.
 */
using System;
using System.Text;

internal sealed class CellRange2 : IIndexRange
{
	private int firstSheetIndex;

	private int lastSheetIndex;

	/// <summary>
	/// GetCell reads slot sheetIndex - firstSheetIndex, so the caller must supply lastIndex -
	/// firstIndex + 1 entries in sheet order.
	/// </summary>
	private SheetCellAccessor[] sheets;

	public CellRange2(int firstIndex, int lastIndex, SheetCellAccessor[] sheetAccessors)
	{
		if (firstIndex < 0)
		{
			throw new ArgumentException(StringTable.GetLabel(-535820304) + firstIndex.ToString() + StringTable.GetLabel(-535607933));
		}
		// An equal first and last index is allowed and gives a single-sheet range.
		if (lastIndex < firstIndex)
		{
			throw new ArgumentException(StringTable.GetLabel(-535820528) + lastIndex.ToString() + StringTable.GetLabel(-535820481) + firstIndex.ToString() + StringTable.GetLabel(-535607933));
		}
		firstSheetIndex = firstIndex;
		lastSheetIndex = lastIndex;
		sheets = sheetAccessors;
	}

	public CellRange2(int sheetIndex, SheetCellAccessor sheet)
		: this(sheetIndex, sheetIndex, new SheetCellAccessor[1] { sheet })
	{
	}

	public SheetCellAccessor GetCell(int sheetIndex)
	{
		if (sheetIndex < firstSheetIndex || sheetIndex > lastSheetIndex)
		{
			throw new ArgumentException(StringTable.GetLabel(-535820452) + sheetIndex.ToString() + StringTable.GetLabel(-535820473) + firstSheetIndex.ToString() + StringTable.GetLabel(-535680592) + lastSheetIndex.ToString());
		}
		// For example, with firstSheetIndex 3, sheet index 5 reads slot 2.
		return sheets[sheetIndex - firstSheetIndex];
	}

	public int FirstIndex()
	{
		return firstSheetIndex;
	}

	public int __nbef96e6da5696cfa652c7ed4()
	{
		return lastSheetIndex;
	}

	public string GetCellText(int sheetIndex)
	{
		return GetCell(sheetIndex).GetSheetName();
	}

	/// <summary>
	/// Gives the first sheet's name alone for a single sheet, otherwise the first and last names
	/// joined by ':'.
	/// </summary>
	public string GetAddress()
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(GetCellText(firstSheetIndex));
		if (firstSheetIndex != lastSheetIndex)
		{
			stringBuilder.Append(':');
			stringBuilder.Append(GetCellText(lastSheetIndex));
		}
		return stringBuilder.ToString();
	}

	public Expression GetCellValue(int sheetIndex, int rowIndex, int columnIndex)
	{
		return GetCell(sheetIndex).CreateReader(rowIndex, columnIndex);
	}
}
