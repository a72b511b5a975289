/*
 * Keyed collection of defined names, looked up by the ScopedName that each item's cqha() returns.
 * While a name is in the collection, its deps field points back to this collection; removal,
 * replacement and clearing reset it to null. Adding a name whose key is already present replaces
 * the old entry instead of failing.
 */
using GemBox.Spreadsheet;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;

internal sealed class DefinedNameCollection : KeyedCollection<ScopedName, DefinedName>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly ExcelFile Workbook;

	internal DefinedNameCollection(ExcelFile owner)
	{
		Workbook = owner;
	}

	protected override ScopedName GetKeyForItem(DefinedName item)
	{
		ArgumentGuard.ThrowIfNull(item, StringTable.GetLabel(-535376828));
		return item.cqha();
	}

	/// <summary>
	/// Changes only the lookup key. KeyedCollection throws if dn is not in the collection or if fnt
	/// is already used by another item.
	/// </summary>
	public void RenameItem(DefinedName dn, ScopedName fnt)
	{
		ChangeItemKey(dn, fnt);
	}

	protected override void InsertItem(int index, DefinedName item)
	{
		ArgumentGuard.ThrowIfNull(item, StringTable.GetLabel(-535376828));
		if (Contains(item.cqha()))
		{
			// Worked case: with items [A, B, C], inserting B2 (same key as B) at index 3 removes B
			// at index 1, moves the target to 2, and gives [A, C, B2].
			int num = IndexOf(base[item.cqha()]);
			// Calls the base removal directly, so this class's deps reset is skipped for the
			// replaced entry.
			base.RemoveItem(num);
			// Removing the old entry shifts later items left by one, so a target index after the
			// old entry is moved down to match.
			if (num < index)
			{
				index--;
			}
		}
		base.InsertItem(index, item);
		item.deps = this;
	}

	protected override void RemoveItem(int index)
	{
		((Collection<DefinedName>)this)[index].deps = null;
		base.RemoveItem(index);
	}

	protected override void SetItem(int index, DefinedName item)
	{
		ArgumentGuard.ThrowIfNull(item, StringTable.GetLabel(-535376828));
		((Collection<DefinedName>)this)[index].deps = null;
		base.SetItem(index, item);
		item.deps = this;
	}

	protected override void ClearItems()
	{
		foreach (DefinedName defName in this)
		{
			defName.deps = null;
		}
		base.ClearItems();
	}

	public DefinedName FindByName(ScopedName key)
	{
		DefinedName dn;
		// With the default threshold, KeyedCollection creates its dictionary on the first add, so
		// an empty collection answers null here instead of throwing.
		if (Dictionary == null || !Dictionary.TryGetValue(key, out dn))
		{
			return null;
		}
		return dn;
	}
}
