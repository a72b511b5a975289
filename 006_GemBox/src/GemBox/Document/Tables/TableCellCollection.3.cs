namespace GemBox.Document.Tables;

/// <summary>
/// Represents a collection of <see cref="TableCell"/> objects.
/// </summary>
public sealed class TableCellCollection : ElementCollection<TableCell>
{
	#region TableCellCollection_Constructor_content_TableRow

	/// <summary>
	/// Initializes a new instance of the <see cref="TableCellCollection"/> class.
	/// </summary>
	/// <param name="owner">The owner.</param>
	internal TableCellCollection(TableRow owner)
		: base(owner)
	{
	}

	#endregion

	#region OnChange

	/// <summary>
	/// Called when a collection of <see cref="Element"/> is changed.
	/// </summary>
	protected override void OnChange()
	{
		// Any change to a row's cells moves grid positions, so the owning table is marked stale. A
		// row outside a table has nothing to mark.
		var parentTable = ((TableRow)this.GetOwner()).Parent;

		if (parentTable != null)
			parentTable.SetLayoutPending(true);
	}

	#endregion
}
