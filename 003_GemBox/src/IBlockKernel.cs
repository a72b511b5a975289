/// <summary>
/// Abstract contract for a rectangular block of cells. It is described by its first and last row
/// and column, its row and column counts, a size, an offset, an index, a level and an emptiness
/// flag. Its two write operations each take a first and a second operand, each given as an object
/// with a starting row, column and count, and a target object with a row and column. IsInRange
/// tests a row and column position at a given level.
/// </summary>
internal abstract class IBlockKernel : ControlPoint {
	[System.Runtime.CompilerServices.SpecialName]
	public abstract int GetLastRow();

	[System.Runtime.CompilerServices.SpecialName]
	public abstract int GetRowCount();

	[System.Runtime.CompilerServices.SpecialName]
	public abstract int GetColumnCount();

	[System.Runtime.CompilerServices.SpecialName]
	public abstract bool IsEmpty();

	[System.Runtime.CompilerServices.SpecialName]
	public abstract int GetOffset();

	[System.Runtime.CompilerServices.SpecialName]
	public abstract int GetIndex();

	[System.Runtime.CompilerServices.SpecialName]
	public abstract int GetLevel();

	[System.Runtime.CompilerServices.SpecialName]
	public abstract int GetFirstRow();

	[System.Runtime.CompilerServices.SpecialName]
	public abstract int GetSize();

	[System.Runtime.CompilerServices.SpecialName]
	public abstract int GetFirstColumn();

	[System.Runtime.CompilerServices.SpecialName]
	public abstract int GetLastColumn();

	public abstract void WriteCell(object first, int
		firstRow, int firstColumn, int firstCount, object second, int secondRow, int secondColumn, int secondCount, object target, int
		targetRow, int targetColumn);

	public abstract void WriteRange(object first, int
		firstRow, int firstColumn, int firstCount, object second, int secondRow, int secondColumn, int secondCount, object target, int
		targetRow, int targetColumn);

	public abstract bool IsInRange(int row, int column, int level);
}
