/*
 * Locates a pivot field's base field on the row or column axis of a pivot layout. It reads or
 * rewrites the item at that depth inside a ValuePair of row and column item lists. The constructor
 * fixes both indexes once. Every method checks the row axis first and uses the column axis only
 * when the base field is not among the row fields. Methods that cannot place the field return
 * null, an empty list or RankPosition.Unknown.
 */
using System.Collections.Generic;
using System.Linq;
using GemBox.Spreadsheet.PivotTables;

internal sealed class RankSource
{
	private readonly PivotTableLayout layout;
	private readonly PivotField field;
	private readonly IPivotItemCollection rowItems;
	private readonly IPivotItemCollection columnItems;
	private readonly int rowFieldIndex;
	private readonly int columnFieldIndex;

	public RankSource(PivotTableLayout layout, PivotField field, IPivotItemCollection rowItems, IPivotItemCollection columnItems)
	{
		this.layout = layout;
		this.field = field;
		this.rowItems = rowItems;
		this.columnItems = columnItems;
		// IndexOf gives -1 when the base field is not on that axis, which HasRowField and
		// HasColumnField test for.
		this.rowFieldIndex = this.layout.GetRowFieldsWithoutData().IndexOf(this.field.BaseField);
		this.columnFieldIndex = this.layout.GetColumnFieldsWithoutData().IndexOf(this.field.BaseField);
	}

	private bool HasRowField() => this.rowFieldIndex >= 0;
	private bool HasColumnField() => this.columnFieldIndex >= 0;

	public bool IsOnAxis() => this.HasColumnField() || this.HasRowField();

	public WorksheetItem? GetAxisItem(ValuePair pivot)
	{
		// Null also when the pivot's list is too short to reach the field's depth.
		if (this.HasRowField())
			if (pivot.First().GetSourceFields().Count > this.rowFieldIndex)
				return pivot.First().GetSourceFields()[this.rowFieldIndex];
			else
				return null;
		else if (this.HasColumnField())
			if (pivot.Second().GetSourceFields().Count > this.columnFieldIndex)
				return pivot.Second().GetSourceFields()[this.columnFieldIndex];
			else
				return null;
		else
			return null;
	}

	public ValuePair? SetAxisItem(ValuePair pivot, WorksheetItem itemValue)
	{
		var location_VerticalPivotItemRefList = pivot.First();
		var location_HorizontalPivotItemRefList = pivot.Second();

		if (this.rowFieldIndex >= 0)
		{
			// Null when the list holds no item at or after the field's depth, which includes a
			// list shorter than the index.
			if (location_VerticalPivotItemRefList.GetSourceFields().Skip(this.rowFieldIndex).All(list => list == null))
				return null;

			location_VerticalPivotItemRefList = SequenceExtensions2.WithItemAt(location_VerticalPivotItemRefList, this.rowFieldIndex, itemValue);
		}
		else if (this.columnFieldIndex >= 0)
		{
			if (location_HorizontalPivotItemRefList.GetSourceFields().Skip(this.columnFieldIndex).All(list => list == null))
				return null;

			location_HorizontalPivotItemRefList = SequenceExtensions2.WithItemAt(location_HorizontalPivotItemRefList, this.columnFieldIndex, itemValue);
		}

		// When the base field is on neither axis, the pair is rebuilt with both lists unchanged.
		return new ValuePair(location_VerticalPivotItemRefList, location_HorizontalPivotItemRefList);
	}

	public IList<WorksheetItem?> GetPivotItemValues(ValuePair pivot)
	{
		// Row items are searched first, column items only if that gives null; a result that is
		// null or not of the expected type yields an empty list.
		var pivotField = (this.rowItems.__nf6c76ddef7cc1fb90d781e61(this.field.BaseField, pivot.First())
					  ?? this.columnItems.__nf6c76ddef7cc1fb90d781e61(this.field.BaseField, pivot.Second())) as dje_z7T7AFQBDPGR332JPVE83FZ4RV398JCWD8DNRS5FELSTL78UADM9M5_ejd;

		if (pivotField is null)
			return new List<WorksheetItem?>();

		return pivotField.GetItemsWithNodes()
						 .Select(i => i.ctcu())
						 .ToList();
	}

	/// <summary>
	/// Passes the field's depth plus one to WithLength for the axis holding the field; null when
	/// the base field is on neither axis.
	/// </summary>
	public ValuePair? AdvanceAxis(ValuePair pivot)
	{
		if (this.HasRowField())
			return new ValuePair(SequenceExtensions2.WithLength(pivot.First(), this.rowFieldIndex + 1), pivot.Second());
		else if (this.HasColumnField())
			return new ValuePair(pivot.First(), SequenceExtensions2.WithLength(pivot.Second(), this.columnFieldIndex + 1));

		return null;
	}

	/// <summary>
	/// Returns a value indicating where the base field lies relative to the last non-empty item of the specified pivot.
	/// </summary>
	/// <param name="pivot">The pivot.</param>
	/// <returns>A value indicating where the base field lies relative to the <paramref name="pivot"/>.</returns>
	public RankPosition GetItemPosition(ValuePair pivot)
	{
		if (this.HasRowField())
		{
			// Index of the last non-null entry. E.g. [a, b, null, null] gives 4 - 2 - 1 = 1, so
			// rowFieldIndex 1 yields Exact, 0 Inner and 2 Outer. An all-null list gives -1 and
			// therefore Outer.
			var lastNonEmptyFieldIndex = pivot.First().GetSourceFields().Count - pivot.First().GetSourceFields().Reverse().TakeWhile(item => item == null).Count() - 1;

			if (lastNonEmptyFieldIndex == this.rowFieldIndex)
				return RankPosition.Exact;
			if (lastNonEmptyFieldIndex > this.rowFieldIndex)
				return RankPosition.Inner;

			return RankPosition.Outer;
		}
		else if (this.HasColumnField())
		{
			var lastNonEmptyFieldIndex = pivot.Second().GetSourceFields().Count - pivot.Second().GetSourceFields().Reverse().TakeWhile(item => item == null).Count() - 1;

			if (lastNonEmptyFieldIndex == this.columnFieldIndex)
				return RankPosition.Exact;
			if (lastNonEmptyFieldIndex > this.columnFieldIndex)
				return RankPosition.Inner;

			return RankPosition.Outer;
		}

		return RankPosition.Unknown;
	}

	internal enum RankPosition
	{
		Unknown,
		Outer,
		Exact,
		Inner,
	}
}
