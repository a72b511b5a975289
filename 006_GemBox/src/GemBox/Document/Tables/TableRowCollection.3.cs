namespace GemBox.Document.Tables;

/// <summary>
/// Represents a collection of <see cref="TableRow"/> objects.
/// </summary>
public sealed class TableRowCollection : ElementCollection<TableRow>
{
	#region TableRowCollection_Constructor_content_Table

	/// <summary>
	/// Initializes a new instance of the <see cref="TableRowCollection"/> class.
	/// </summary>
	/// <param name="owner">The owner.</param>
	internal TableRowCollection(Table owner)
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
		var table = (Table)this.GetOwner();

		// Adding, removing or reordering rows shifts row indices and vertical spans, so the
		// table's grid is marked stale.
		if (table != null)
			table.SetLayoutPending(true);
	}

	#endregion
}
