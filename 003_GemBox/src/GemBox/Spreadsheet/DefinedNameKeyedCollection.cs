/*
 * Stores defined names in insertion order with lookup by key, and keeps each name's Parent
 * pointing at this collection while it belongs here. The overrides below keep that back-reference
 * in step with insert, replace, remove and clear.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

namespace GemBox.Spreadsheet {
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Diagnostics.CodeAnalysis;
	using System.Diagnostics;

	internal sealed class DefinedNameKeyedCollection : KeyedCollection<DefinedNameKey, DefinedName> {

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly ExcelFile ExcelFile;

		internal DefinedNameKeyedCollection(ExcelFile excelFile)
		{
			this.ExcelFile = excelFile;
		}

		protected override DefinedNameKey GetKeyForItem(DefinedName item)
		{
			if (item == null)
				throw new ArgumentNullException(nameof(item));
			return item.Key;
		}

		public void ChangeDefinedNameKey(DefinedName item, DefinedNameKey newKey)
		{
			// Rekeys the lookup so later searches find the item under newKey.
			this.ChangeItemKey(item, newKey);
		}

		protected override void InsertItem(int index, DefinedName item)
		{
			if (item == null)
				throw new ArgumentNullException(nameof(item));

			// If the key is already present the item is not stored, but its Parent is still set
			// below.
			if (!this.Contains(item.Key))
				base.InsertItem(index, item);

			item.Parent = this;
		}

		protected override void RemoveItem(int index)
		{
			// Detach first, while index still refers to the item being removed.
			this[index].Parent = null;
			base.RemoveItem(index);
		}

		protected override void SetItem(int index, DefinedName item)
		{
			if (item == null) {
				throw new ArgumentNullException(nameof(item));
			}

			this[index].Parent = null;
			base.SetItem(index, item);
			item.Parent = this;
		}

		protected override void ClearItems()
		{
			foreach (DefinedName item in this)
				item.Parent = null;
			
			base.ClearItems();
		}

		public DefinedName GetOrDefault(DefinedNameKey key)
		{
			DefinedName result;
			// The lookup dictionary exists only after an item has been added, so an empty
			// collection returns null here.
			return this.Dictionary != null && this.Dictionary.TryGetValue(key, out result)
				? result
				: null;
		}
	}
}
