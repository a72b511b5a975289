/// <summary>
/// List-backed collection that ties each item to its owner. An item whose atxi() is not null is
/// rejected on insert, an inserted item gets owner through atxk, and a removed item is reset to
/// null.
/// </summary>
internal sealed class OwnedItemCollection : HookedCollection<OwnedItem>
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly ReportNode owner;

	internal OwnedItemCollection(ReportNode? owner, int capacity)
		: base((System.Collections.Generic.IList<OwnedItem>)new System.Collections.Generic.List<OwnedItem>(capacity))
	{
		this.owner = owner;
	}

	protected override void ValidateItem(int index, OwnedItem item)
	{
		base.ValidateItem(index, item);
		if (item.atxi() != null)
		{
			throw new System.InvalidOperationException(ResourceStrings.GetString(-1865249555));
		}
	}

	protected override void OnItemInserted(int index, OwnedItem item)
	{
		item.atxk(owner);
	}

	/// <summary>
	/// This hook runs before the item leaves the list, so base[index] still reaches it to clear its
	/// owner.
	/// </summary>
	protected override void OnItemRemoving(int index)
	{
		base[index].atxk(null);
	}
}
