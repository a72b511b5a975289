/*
 * A DataValue for a cell range in a table that is either named by a bookmark or, when there is no
 * bookmark name, reached two Parent steps up from handle.bqtb(). GetRawValue resolves that table
 * from the evaluation context and returns the array produced by the range's
 * __n0eab250f1205521a83c81b16 call, or null when no table is found. The value has no children and
 * is written back as text by __n25117ecadde28658a781c3e4.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GemBox.Document;
using GemBox.Document.Tables;

internal sealed class TableBookmarkField : DataValue
{
	private readonly CellRange field;
	private readonly string bookmarkName;

	internal TableBookmarkField(CellRange range) { field = range; }
	internal TableBookmarkField(string name, CellRange range) : this(range) { bookmarkName = name; }

	public CellRange GetField() { return field; }
	public string GetBookmarkName() { return bookmarkName; }

	[System.Runtime.CompilerServices.SpecialName]
	public override FormulaTokenKind __n515aeffa615272663cf5f324() { return FormulaTokenKind.Reference; }

	public override object GetRawValue(EvaluationContext2 context)
	{
		// The cast throws InvalidCastException for any other context type.
		var handle = (DocumentHandle2)context;

		Table table;
		if (GetBookmarkName() != null)
		{
			if (!TryGetBookmarkTable(handle.bqta(), GetBookmarkName(), out table)) return null;
		}
		else
		{
			// If bqtb() returns null, table becomes null and the method returns null.
			table = handle.bqtb()?.Parent.Parent;
			if (table == null) return null;
		}

		return GetField().__n0eab250f1205521a83c81b16(table, handle.bqtb()).ToArray();
	}

	public override IEnumerable<DataValue> GetChildren()
	{
		yield break;
	}

	public override DataValue __n29df70754faffc281e533d15(EvaluationContext2 context) { return this; }

	/// <summary>
	/// Adds a leading space only when addSpace and hasPrevious are both true, then the bookmark
	/// name followed by one space if a name is set, then the range's ToString text.
	/// </summary>
	internal override void __n25117ecadde28658a781c3e4(StringBuilder builder, bool addSpace, bool hasPrevious, EvaluationContext2 context)
	{
		if (addSpace && hasPrevious) builder.Append(' ');
		if (GetBookmarkName() != null) builder.Append(GetBookmarkName()).Append(' ');
		builder.Append(GetField().ToString());
	}

	/// <summary>
	/// Succeeds when the bookmark starts inside a table and ends either in that same table or
	/// inside the element directly after it in the parent collection. A missing bookmark, a start
	/// outside any table, or an end anywhere else returns false with table set to null.
	/// </summary>
	private static bool TryGetBookmarkTable(DocumentModel document, string name, out Table table)
	{
		if (document.Bookmarks[name] is Bookmark bookmark)
		{
			var parentTable = bookmark.Start.GetParentElements(ElementType.Table).FirstOrDefault();
			if (parentTable != null)
			{
				table = parentTable as Table;

				// If the end of the bookmark is in the same table, return it.
				if (bookmark.End.GetParentElements(ElementType.Table).Any(x => x == parentTable))
					return true;

				// Otherwise, check whether the end of the bookmark is in the element which
				// directly follows the table in which start of the bookmark is.
				var collection = parentTable.ParentCollection;
				var index = collection.IndexOf(parentTable);
				// When the table is the last element of its collection there is no next sibling,
				// so only the same-table check above can succeed.
				var nextSibling = collection.Count > index + 1 ? collection[index + 1] : null;
				if (nextSibling != null && bookmark.End.GetParentElements().Any(x => x == nextSibling))
					return true;
			}
		}

		table = null;
		return false;
	}
}
