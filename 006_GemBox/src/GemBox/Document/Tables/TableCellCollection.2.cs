namespace GemBox.Document.Tables;

using Collections;

/// <summary>
/// Represents a collection of <see cref="TableCell"/> instances.
/// </summary>
public sealed class TableCellCollection : ElementCollection<TableCell>
{
	#region Constructors

	internal TableCellCollection(TableRow owner) : base(owner)
	{
	}

	#endregion

	#region Methods

	/// <summary>
	/// Called after elements in collection have changed for additional processing.
	/// </summary>
	protected override void OnChange()
	{
		// The row may not belong to a table yet, and then there are no column indexes to refresh.
		var table = ((TableRow) (object) owner).Parent;
		if (table != null)
			table.UpdateColumnIndex(true);
	}

	#endregion
}
