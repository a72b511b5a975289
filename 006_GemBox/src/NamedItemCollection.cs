/// <summary>
/// Collection of CssDeclaration keyed by each item's atyy() value, compared ordinally and ignoring
/// case. It holds at most one declaration per key, and adding one with an existing key replaces the
/// old one without raising Count. Enumeration and CopyTo follow the dictionary's value order.
/// </summary>
internal sealed class NamedItemCollection : global::System.Collections.Generic.ICollection<CssDeclaration> {
	#region Fields

	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly global::System.Collections.Generic.Dictionary<string, CssDeclaration> items;

	#endregion
	#region Constructors

	public NamedItemCollection() {
		items = new global::System.Collections.Generic.Dictionary<string, CssDeclaration>(global::System.StringComparer.OrdinalIgnoreCase);
	}

	/// <summary>
	/// Each item goes through Add, so a null item is rejected and a later duplicate key overrides
	/// an earlier one.
	/// </summary>
	public NamedItemCollection(global::System.Collections.Generic.IEnumerable<CssDeclaration> collection)
		: this() {
		ArgumentValidator.NotNull(collection, ResourceStrings.GetString(-1865332260));

		foreach (var item in collection)
			Add(item);
	}

	#endregion

	#region Public Properties

	public bool IsReadOnly => false;

	public int Count => items.Count;

	[global::System.Runtime.CompilerServices.IndexerName("Item")]
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	public CssDeclaration this[string blockId] => items[blockId];

	#endregion

	#region Private Methods

	global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator() => items.Values.GetEnumerator();

	#endregion

	#region Public Methods

	/// <summary>
	/// Matches by key only, so a different declaration with the same key, in any case, counts as
	/// contained.
	/// </summary>
	public bool Contains(CssDeclaration item) {
		ArgumentValidator.NotNull(item, ResourceStrings.GetString(-1865392708));
		return items.ContainsKey(item.atyy());
	}

	public void Add(CssDeclaration block) {
		ArgumentValidator.NotNull(block, ResourceStrings.GetString(-1865392708));
		items[block.atyy()] = block;
	}

	/// <summary>
	/// Removes whatever is stored under the item's key. A null item returns false instead of going
	/// through validation.
	/// </summary>
	public bool Remove(CssDeclaration block) {
		if (block == null)
			return false;

		return items.Remove(block.atyy());
	}

	public void Clear() => items.Clear();

	public void CopyTo(CssDeclaration[] array, int arrayIndex) => items.Values.CopyTo(array, arrayIndex);

	public global::System.Collections.Generic.IEnumerator<CssDeclaration> GetEnumerator() => items.Values.GetEnumerator();

	#endregion
}
