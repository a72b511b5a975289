/*
 * Builds changed copies of a PivotFieldSelection. Each method makes a new source-field list and
 * passes every other property of the source through unchanged, so the source's own list is never
 * modified. The list can lose its first entry, have one slot replaced, be cut or padded to a
 * length, or have every entry set to null.
 */
using System.Collections.Generic;
using System.Linq;

internal static class SequenceExtensions2
{
	public static PivotFieldSelection WithoutFirst(this PivotFieldSelection source)
	{
		return new PivotFieldSelection(source.GetSourceFields().Skip(1).ToList(), source.GetItems(), source.GetPivotField(), source.GetPrimaryKey(), source.GetSecondaryKey(), source.IsRowIncluded(), source.IsColumnIncluded(), source.IsHiddenAllowed());
	}

	public static PivotFieldSelection WithItemAt(this PivotFieldSelection source, int index, WorksheetItem item)
	{
		// index must lie within the current list; otherwise the List indexer throws
		// ArgumentOutOfRangeException.
		return new PivotFieldSelection(new List<WorksheetItem>(source.GetSourceFields())
		{
			[index] = item
		}, source.GetItems(), source.GetPivotField(), source.GetPrimaryKey(), source.GetSecondaryKey(), source.IsRowIncluded(), source.IsColumnIncluded(), source.IsHiddenAllowed());
	}

	public static PivotFieldSelection WithoutTrailingNulls(this PivotFieldSelection source)
	{
		// index is the position of the last non-null entry, and that slot is set to null. For
		// example, [a, b, null, null] gives 4 - 1 - 2 = 1, leaving [a, null, null, null]. An empty
		// or all-null list gives -1, and the source is returned as is.
		int index = source.GetSourceFields().Count - 1 - Enumerable.Reverse(source.GetSourceFields()).TakeWhile(item => item == null).Count();
		if (index < 0)
		{
			return source;
		}
		return new PivotFieldSelection(new List<WorksheetItem>(source.GetSourceFields())
		{
			[index] = null
		}, source.GetItems(), source.GetPivotField(), source.GetPrimaryKey(), source.GetSecondaryKey(), source.IsRowIncluded(), source.IsColumnIncluded(), source.IsHiddenAllowed());
	}

	public static PivotFieldSelection WithLength(this PivotFieldSelection source, int length)
	{
		// Keeps the first length entries and pads with nulls back up to the original count. For
		// example, 5 entries with length 2 gives 2 kept entries plus 3 nulls. A length at or above
		// the count keeps every entry and adds none.
		List<WorksheetItem> items = source.GetSourceFields().Take(length).ToList();
		for (int i = length; i < source.GetSourceFields().Count; i++)
		{
			items.Add(null);
		}
		return new PivotFieldSelection(items, source.GetItems(), source.GetPivotField(), source.GetPrimaryKey(), source.GetSecondaryKey(), source.IsRowIncluded(), source.IsColumnIncluded(), source.IsHiddenAllowed());
	}

	public static PivotFieldSelection ClearAll(this PivotFieldSelection source)
	{
		// Same count as the source, with every entry null.
		return new PivotFieldSelection(source.GetSourceFields().Select<WorksheetItem, WorksheetItem>(item => null).ToList(), source.GetItems(), source.GetPivotField(), source.GetPrimaryKey(), source.GetSecondaryKey(), source.IsRowIncluded(), source.IsColumnIncluded(), source.IsHiddenAllowed());
	}
}
