/*
 * Presents the selected item indices of a choice field as a list of ints without storing them. The
 * enumerator walks the items from 0 and yields each index that the owner field reports as
 * selected. Counting, indexing, searching and copying all rescan through it. Adding and removing
 * toggle a selection, insertion is accepted only at the end, and replacing is not supported. A
 * version read from the owner's options makes enumerators throw once it changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Pdf;
using GemBox.Pdf.Forms;

internal sealed partial class SelectedIndexCollection : PdfCollection<int> {
	public partial struct ChoiceItemEnumerator : IEnumerator<int> {
		internal ChoiceItemEnumerator(SelectedIndexCollection owner) {
			collection = owner;
			version = owner.GetVersion();
			index = 0;
			// Index 0 with current -1 marks an enumerator that has not started.
			current = -1;
		}
		public int Current {
			get {
				return current;
			}
		}
		public bool MoveNext() {
			if (version != collection.GetVersion()) {
				throw new InvalidOperationException("Collection has been modified after the enumerator has been created.");
			}
			PdfChoiceFieldItemCollection items = collection.items;
			// With items 1 and 3 of 5 selected, the first call returns 1 and leaves index at 2,
			// the second returns 3 and leaves it at 4, and the third scans item 4 and ends.
			while (index < items.Count) {
				if (items.GetOwnerField().IsSelected(index)) {
					current = index;
					index++;
					return true;
				}
				index++;
			}
			// Count + 1 marks the finished state that the non-generic Current checks; the typed
			// Current just returns -1.
			index = items.Count + 1;
			current = -1;
			return false;
		}
		public void Dispose() {
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		object IEnumerator.Current {
			get {
				if (index == 0 || index == collection.items.Count + 1) {
					throw new InvalidOperationException("Enumeration has either not started or has already finished.");
				}
				return Current;
			}
		}
		void IEnumerator.Reset() {
			if (version != collection.GetVersion()) {
				throw new InvalidOperationException("Collection has been modified after the enumerator has been created.");
			}
			index = 0;
			current = -1;
		}
	}
	internal SelectedIndexCollection(PdfChoiceFieldItemCollection items) : base(null) {
		this.items = items;
	}
	private protected override int CountItems() {
		int count = 0;
		using (ChoiceItemEnumerator enumerator = GetItemEnumerator()) {
			while (enumerator.MoveNext()) {
				_ = enumerator.Current;
				count++;
			}
		}
		return count;
	}
	private protected override int GetVersion() {
		// Without options, the version stays 0.
		return items.GetOwner().GetOptions()?.GetVersion() ?? 0;
	}
	private protected override int GetItemAt(int index) {
		// Valid positions run from 0 to the selected count minus one, and the scan stops at the
		// index-th selected item.
		if (index < 0 || index >= CountItems()) {
			throw new ArgumentOutOfRangeException(nameof(index), index, FormatHelpers.FormatPairValues(0, CountItems() - 1));
		}
		int position = 0;
		using (ChoiceItemEnumerator enumerator = GetItemEnumerator()) {
			while (enumerator.MoveNext()) {
				int item = enumerator.Current;
				if (position == index) {
					return item;
				}
				position++;
			}
		}
		return -1;
	}
	private protected override void SetItemAt(int index, int item) {
		throw new NotSupportedException();
	}
	private protected override void AddItem(int item) {
		if (item < 0 || item >= items.Count) {
			throw new ArgumentOutOfRangeException(nameof(item), item, FormatHelpers.FormatPairValues(0, items.Count - 1));
		}
		items.GetOwnerField().SetSelected(item, true);
	}
	private protected override void InsertItem(int index, int item) {
		// Only the current count is accepted, because the new index lands wherever item order puts
		// it.
		if (index != CountItems()) {
			throw new ArgumentOutOfRangeException(nameof(index), index, FormatHelpers.FormatPairValues(CountItems(), CountItems()));
		}
		AddItem(item);
	}
	private protected override void RemoveAt(int index) {
		RemoveItem(GetItemAt(index));
	}
	private protected override bool RemoveItem(int item) {
		if (item < 0 || item > items.Count) {
			throw new ArgumentOutOfRangeException(nameof(item), item, FormatHelpers.FormatPairValues(0, items.Count));
		}
		items.GetOwnerField().SetSelected(item, false);
		// Reports true whether or not the item was selected.
		return true;
	}
	private protected override void ClearItems() {
		items.GetOwnerField().ClearSelection();
	}
	private protected override int IndexOfItem(int item) {
		int position = 0;
		using (ChoiceItemEnumerator enumerator = GetItemEnumerator()) {
			while (enumerator.MoveNext()) {
				if (enumerator.Current == item) {
					return position;
				}
				position++;
			}
		}
		return -1;
	}
	private protected override IEnumerator<int> GetEnumerator() {
		return GetItemEnumerator();
	}
	private protected override void CopyItemsTo(int[] array, int arrayIndex) {
		// Room in the array is checked before the scan writes the selected indices in item order.
		PdfCollection.ValidateCopyTo(array, arrayIndex, Count);
		int position = 0;
		using (ChoiceItemEnumerator enumerator = GetItemEnumerator()) {
			while (enumerator.MoveNext()) {
				int item = enumerator.Current;
				array[arrayIndex + position] = item;
				position++;
			}
		}
	}
	public ChoiceItemEnumerator GetItemEnumerator() {
		return new ChoiceItemEnumerator(this);
	}
}
