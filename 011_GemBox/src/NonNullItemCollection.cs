/// <summary>
/// A RuleNode collection that rejects null wherever an item is added or replaced. This works
/// because Collection&lt;T&gt; routes Add, Insert and the indexer setter through InsertItem and
/// SetItem.
/// </summary>
internal sealed class NonNullItemCollection : System.Collections.ObjectModel.Collection<RuleNode>
{
	public NonNullItemCollection()
	{
	}

	/// <summary>
	/// The sequence must not be null. Items are added in order, and a null item throws partway
	/// through, leaving the earlier items in place.
	/// </summary>
	public NonNullItemCollection(System.Collections.Generic.IEnumerable<RuleNode> items)
	{
		Guard2.NotNull(items, StringTable.bvwc(-1060905376));
		foreach (RuleNode item in items)
		{
			Add(item);
		}
	}

	protected override void SetItem(int index, RuleNode item)
	{
		Guard2.NotNull(item, StringTable.bvwc(-1060848248));
		base.SetItem(index, item);
	}

	protected override void InsertItem(int index, RuleNode item)
	{
		Guard2.NotNull(item, StringTable.bvwc(-1060848248));
		base.InsertItem(index, item);
	}
}
