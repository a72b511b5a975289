/// <summary>
/// Holds a grid's row count, fixed column count and depth, plus a jagged byte array of cells; only
/// the row count stays settable after construction.
/// </summary>
internal sealed class BlockTable
{
	private int rowCount;

	private readonly int columnCount;

	private readonly int depth;

	/// <summary>
	/// Left null by the constructor until Cells is assigned; nothing ties its shape to the stored
	/// dimensions.
	/// </summary>
	private byte[][] cells;
	public BlockTable(int rowCount, int columnCount, int depth) {
		this.SetRowCount(rowCount);
		this.columnCount = columnCount;
		this.depth = depth;
	}

	public int GetRowCount() {
		return this.rowCount;
	}

	public void SetRowCount(int value) {
		this.rowCount = value;
	}

	public int GetColumnCount() {
		return this.columnCount;
	}

	public int GetDepth() {
		return this.depth;
	}

	public byte[][] Cells
	{
		get {
			return this.cells;
		}
		set {
			this.cells = value;
		}
	}
}
