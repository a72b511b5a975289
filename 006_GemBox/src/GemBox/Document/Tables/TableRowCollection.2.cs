namespace GemBox.Document.Tables;

using Collections;

/// <summary>
/// Represents a collection of table rows.
/// </summary>
public sealed class TableRowCollection : ElementCollection<TableRow>
{
	#region Constructors

	internal TableRowCollection(Table owner) : base(owner)
	{
	}

	#endregion

	#region Public methods

	/// <summary>
	/// Removes the <see cref="TableRow"/> at the specified index.
	/// </summary>
	/// <param name="index">The zero-based index of the <see cref="TableRow"/> to remove.</param>
	public new void RemoveAt(int index)
	{
		var rowToRemove = this[index];
		// The last row has no following row to carry spans into, so only earlier rows are
		// adjusted.
		if (index < Count - 1)
		{
			// Preserve impacted vertically-merged cells from disappearing from layout.
			for (int j = 0; j < rowToRemove.Cells.Count; j++)
			{
				if (rowToRemove.Cells[j].RowSpan > 1)
				{
					// The clone continues the merge one row shorter and is inserted at the same
					// position j, so later columns in the next row keep their places.
					var cell = rowToRemove.Cells[j].Clone(false);
					cell.RowSpan -= 1;
					this[index + 1].Cells.Insert(j, cell);
				}
			}
		}

		// Check if row spans will be impacted.
		for (int i = 0; i < index; i++)
		{
			var row = this[i];
			foreach (var cell in row.Cells)
			{
				// Cells in an earlier row i cover rows i through i + RowSpan - 1, so they reach
				// the removed row when RowSpan + i > index; for example, i = 1, RowSpan 3 and
				// index 2 shortens the span to 2.
				if (cell.RowSpan + i > index)
					cell.RowSpan -= 1;
			}
		}

		// Spans are adjusted before the row leaves the collection, while indexes still match the
		// original layout.
		base.RemoveAt(index);
	}

	/// <summary>
	/// Removes the first occurrence of the specified table row included in the collection.
	/// </summary>
	/// <param name="row">The table row to remove.</param>
	/// <returns>
	/// <c>true</c> if row is successfully removed; otherwise, <c>false</c>. This method also returns <c>false</c> if table row was not found in the collection.
	/// </returns>
	public bool Remove(TableRow row)
	{
		int index = IndexOf(row);
		if (index >= 0)
		{
			RemoveAt(index);
			return true;
		}

		return false;
	}

	#endregion

	#region Methods

	/// <summary>
	/// Called after elements in collection have changed for additional processing.
	/// </summary>
	protected override void OnChange()
	{
		// A collection without an owning table has no column indexes to keep up to date.
		var owner = (Table) (object) this.owner;
		if (owner != null)
			owner.UpdateColumnIndex(true);
	}

	#endregion
}
