/*
 * Marks a cell's role in a merge: not merged, first cell of a merged range, or joined to the cell
 * before it.
 */
using System;

#pragma warning disable CA1027  // Mark enums with FlagsAttribute
internal enum CellMergeState
{
	None,
	FirstCellInMergeRange,
	MergedWithPrecedingCell
}
