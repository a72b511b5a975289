/*
 * Two-dimensional compiled node of objects that is read by row and column, can be enumerated, and
 * can be sliced into rows, columns or ranges.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal interface Grid : CompiledNode, IEnumerable<object>, IEnumerable
{
	int GetRowCount();

	int GetColumnCount();

	/// <summary>
	/// IndexerName exposes this indexer under the name Value to other .NET languages.
	/// </summary>
	[IndexerName("Value")]
	object this[int row, int column] { get; }

	Grid Slice(int start, int count);

	Grid GetRow(int index);

	Grid GetColumn(int index);

	DataValue GetCell(int row, int column);
}
