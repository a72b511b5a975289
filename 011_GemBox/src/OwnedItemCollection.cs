/// <summary>
/// Keeps a list of INode2 children tied to one owner node: each later insert or replace passes the
/// owner to the item's bwas, and removing or clearing passes null to bwas for items whose bwaq
/// still returns that owner. Query helpers filter the list lazily by node kind or element name, and
/// the First helpers return the first match of those filters or null.
/// </summary>
internal sealed class OwnedItemCollection : System.Collections.ObjectModel.Collection<INode2> {
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	readonly INode2 owner;

	internal OwnedItemCollection(INode2 owner) {
		this.owner = owner;
	}

	/// <summary>
	/// The array is copied into a new List because Collection wrapping a bare array would report
	/// read-only and make Add throw NotSupportedException.
	/// </summary>
	internal OwnedItemCollection(INode2 owner, params INode2[] items) : this(owner, (System.Collections.Generic.IList<INode2>)new System.Collections.Generic.List<INode2>(items)) {
	}

	/// <summary>
	/// The base constructor wraps items without going through InsertItem, so these initial items do
	/// not get bwas(owner) called here.
	/// </summary>
	internal OwnedItemCollection(INode2 owner, System.Collections.Generic.IList<INode2> items) : base(items) {
		this.owner = owner;
	}

	protected override void SetItem(int index, INode2 item) {
		Guard2.NotNull(item, StringTable.bvwc(-1060848248));
		item.bwas(owner);
		INode2 previous = base[index];

		if (previous != null)
			previous.bwas(null);
		base.SetItem(index, item);
	}

	protected override void InsertItem(int index, INode2 item) {
		Guard2.NotNull(item, StringTable.bvwc(-1060848248));
		item.bwas(owner);
		base.InsertItem(index, item);
	}

	protected override void RemoveItem(int index) {
		INode2 item = base[index];

		// The casts to object force a reference comparison, so bwas(null) runs only when bwaq
		// returns this exact owner instance.
		if (item != null && (object)item.bwaq() == (object)owner)
			item.bwas(null);
		base.RemoveItem(index);
	}

	protected override void ClearItems() {
		foreach (INode2 item in this) {
			if ((object)item.bwaq() == (object)owner)
				item.bwas(null);
		}
		base.ClearItems();
	}

	public System.Collections.Generic.IEnumerable<INode2> GetItemsOfKind(NodeKind2[] kinds) {
		foreach (INode2 item in this) {
			// Evaluated lazily; kinds is scanned for each item, and an empty kinds array yields
			// nothing.
			if (System.Linq.Enumerable.Contains<NodeKind2>((System.Collections.Generic.IEnumerable<NodeKind2>)kinds, item.__n23a697e793f3eb11b066fbec()))
				yield return item;
		}
	}

	public INode2 FirstOfKind(NodeKind2[] kinds) {
		foreach (INode2 item in GetItemsOfKind(kinds))
			return item;
		return null;
	}

	public System.Collections.Generic.IEnumerable<MarkupNode> GetElements() {
		foreach (INode2 item in this) {
			if (item.__n23a697e793f3eb11b066fbec() == NodeKind2.Element)
				yield return (MarkupNode)item;
		}
	}

	public System.Collections.Generic.IEnumerable<MarkupNode> GetItemsByName(string name) {
		foreach (INode2 item in this) {
			if (item.__n23a697e793f3eb11b066fbec() is NodeKind2.Element) {
				MarkupNode element = (MarkupNode)item;

				// String == is ordinal and case-sensitive; a null name matches only elements whose
				// GetName returns null.
				if (element.GetName() == name)
					yield return element;
			}
		}
	}

	public System.Collections.Generic.IEnumerable<MarkupNode> GetItemsByNames(string[] names) {
		foreach (INode2 item in this) {
			if (item.__n23a697e793f3eb11b066fbec() is NodeKind2.Element) {
				MarkupNode element = (MarkupNode)item;
				if (System.Linq.Enumerable.Any<string>((System.Collections.Generic.IEnumerable<string>)names, (name) => name == element.GetName()))
					yield return element;
			}
		}
	}

	public MarkupNode FirstByName(string name) {
		foreach (MarkupNode element in GetItemsByName(name))
			return element;
		return null;
	}

	/// <summary>
	/// With fewer than 5 entries, each is removed by Remove, a linear search per entry; otherwise
	/// the contents are snapshotted, cleared and re-added without those entries, one pass with hash
	/// lookups. In the second path the kept nodes pass through ClearItems and InsertItem, so bwas
	/// is called on them again.
	/// </summary>
	public void RemoveAllExcept(System.Collections.Generic.HashSet<INode2> items) {
		var toRemove = items;

		if (toRemove.Count < 5) {
			foreach (INode2 item in toRemove)
				Remove(item);
		} else {
			var current = new INode2[Count];
			// The snapshot must be taken before Clear, which empties the wrapped list.
			CopyTo(current, 0);
			Clear();

			foreach (INode2 item in System.Linq.Enumerable.Where<INode2>((System.Collections.Generic.IEnumerable<INode2>)current, (candidate) => !toRemove.Contains(candidate)))
				Add(item);
		}
	}
}
