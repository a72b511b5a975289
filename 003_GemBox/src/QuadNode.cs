/*
 * A tree node covering an X/Y extent and a row/column range. A level-0 node gets one bucket slot;
 * any other level gets four. Cells and Counts are sized to match. ToString prints all eight
 * bounds.
 */
using GemBox.Spreadsheet;

internal sealed class QuadNode
{
	public int FirstRow;

	public int FirstColumn;

	public int LastRow;

	public int LastColumn;

	public int MinX;

	public int MinY;

	public int MaxX;

	public int MaxY;

	public int Level;

	public QuadItem[][][] Cells;

	public int[] Counts;

	public QuadNode(int level, int minX, int minY, int maxX, int maxY, int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		Level = level;
		MinX = minX;
		MinY = minY;
		MaxX = maxX;
		MaxY = maxY;
		FirstRow = firstRow;
		FirstColumn = firstColumn;
		LastRow = lastRow;
		LastColumn = lastColumn;
		if (level == 0)
		{
			Cells = new QuadItem[1][][];
			Counts = new int[1];
		}
		else
		{
			Cells = new QuadItem[4][][];
			Counts = new int[4];
		}
	}

	public override string ToString()
	{
		return StringTable.GetLabel(-535682136) + MinX.ToString() + StringTable.GetLabel(-535682141) + MinY.ToString() + StringTable.GetLabel(-535682081) + MaxX.ToString() + StringTable.GetLabel(-535682103) + MaxY.ToString() + StringTable.GetLabel(-535680182) + FirstRow.ToString() + StringTable.GetLabel(-535680136) + FirstColumn.ToString() + StringTable.GetLabel(-535680138) + LastRow.ToString() + StringTable.GetLabel(-535680158) + LastColumn.ToString();
	}
}
