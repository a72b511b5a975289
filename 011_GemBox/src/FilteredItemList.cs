/// <summary>
/// Presents an ItemStore as a list of only those entries whose store index passes
/// store.bngx().akpt. FilteredItemEnumerator does the filtering and throws once GetVersion no
/// longer matches the value it captured. Count, indexed reads, IndexOf and CopyTo each re-enumerate
/// the whole store. Removal maps an item to its store position and calls akpu on that position, and
/// clearing calls akpv. Replacing by index is not supported, and inserting works only at the end,
/// through Add.
/// </summary>
internal sealed class FilteredItemList : EnumerableView<FilterItem> {

	private ItemStore store;

	internal FilteredItemList(ItemStore source) : base(null) {
		this.store = source;
	}

	private protected override int __nfd7ce8f39351a9ccdaba7c65() {
		var count = 0;
		using var enumerator = this.CreateIterator();
		while (enumerator.MoveNext())
			count++;

		return count;
	}

	/// <summary>
	/// A null from __n5955ce0d7b87dad55838bd1b gives version 0, so enumerators then see no changes.
	/// </summary>
	private protected override int GetVersion() =>
		this.store.GetFallbackSource()
			.__n5955ce0d7b87dad55838bd1b()?.blfv() ?? default;

	private protected override FilterItem GetItemAt(int index) {
		// With 3 visible items, index 3 fails and the message gets the bounds 0 and 2.
		if (index < 0 || index >= this.__nfd7ce8f39351a9ccdaba7c65())
			throw new System.ArgumentOutOfRangeException(nameof(index),
				index, RangeFormatter.bqkw(0, this.__nfd7ce8f39351a9ccdaba7c65() - 1));

		using var enumerator = this.CreateIterator();
		var currentIndex = default(int);

		while (enumerator.MoveNext()) {
			var item = enumerator.Current;
			if (currentIndex == index)
				return item;

			currentIndex++;
		}

		// Reached only if the walk yields fewer items than were just counted.
		return FilterItem.abxo;
	}

	private protected override void SetItemAt(int index, FilterItem item) =>
		throw new System.NotSupportedException();

	private protected override void RemoveItem(FilterItem item) {
		// This is the item's position in the whole store, not in the filtered view, and akpu
		// expects the store position.
		var itemIndex = this.store.IndexOf(item);
		if (itemIndex < 0)
			throw new System.ArgumentException();

		this.store.bngx()
			.akpu(itemIndex, false);
	}

	private protected override void __naedd0ce2bd76ab91d37c8c25(int index, FilterItem item) {
		// Only appending is accepted. With 4 visible items, only index 4 passes.
		if (index != this.__nfd7ce8f39351a9ccdaba7c65())
			throw new System.ArgumentOutOfRangeException(nameof(index),
				index, RangeFormatter.bqkw(this.__nfd7ce8f39351a9ccdaba7c65(), this.__nfd7ce8f39351a9ccdaba7c65()));

		this.Add(item);
	}

	private protected override void RemoveItemAt(int index) =>
		this.TryRemoveItem(this.GetItemAt(index));

	/// <summary>
	/// Unlike RemoveItem, an item missing from the store gives false instead of an exception.
	/// </summary>
	private protected override bool TryRemoveItem(FilterItem item) {
		var itemIndex = this.store.IndexOf(item);
		if (itemIndex >= 0) {
			this.store.bngx()
				.akpu(itemIndex, false);

			return true;
		}

		return false;
	}

	private protected override void ClearItems() =>
		this.store.bngx()
			.akpv();

	private protected override int IndexOfItem(FilterItem item) {
		// Counts only visible items, so the result is a filtered position, unlike store.IndexOf.
		var itemIndex = default(int);

		using var enumerator = this.CreateIterator();
		while (enumerator.MoveNext()) {
			if (enumerator.Current == item)
				return itemIndex;

			itemIndex++;
		}

		return -1;
	}

	private protected override System.Collections.Generic.IEnumerator<FilterItem> GetEnumerator() =>
		this.CreateIterator();

	private protected override void CopyItemsTo(FilterItem[] destinationArray, int arrayIndex) {
		ListWrapperBase.ValidateCopyArguments(destinationArray, arrayIndex, this.Count);

		var index = default(int);

		using var enumerator = this.CreateIterator();
		while (enumerator.MoveNext()) {
			var item = enumerator.Current;
			destinationArray[arrayIndex + index] = item;

			index++;
		}
	}

	public FilteredItemEnumerator CreateIterator() {
		return new FilteredItemEnumerator(this);
	}

	public struct FilteredItemEnumerator : System.Collections.Generic.IEnumerator<FilterItem> {

		private FilteredItemList list;
		/// <summary>
		/// Captured once at construction, then compared on every MoveNext and Reset.
		/// </summary>
		private int version;
		/// <summary>
		/// Next store index to examine. 0 means not started and store.Count + 1 means finished,
		/// which the non-generic Current relies on.
		/// </summary>
		private int position;
		private FilterItem current;

		internal FilteredItemEnumerator(FilteredItemList list) {
			this.list = list;
			this.version = list.GetVersion();
			this.position = 0;
			this.current = FilterItem.abxo;
		}

		public FilterItem Current {
			get => this.current;
		}

		public bool MoveNext() {
			if (this.version != this.list.GetVersion())
				throw new System.InvalidOperationException(@"Collection has changed.");

			var table = this.list.store;

			// With 4 entries where akpt passes 1 and 3, the first call returns entry 1 and leaves
			// position at 2. The second returns entry 3 with position 4. The third sets position
			// to 5 and returns false.
			while (this.position < table.Count) {
				if (table.bngx().akpt(this.position)) {
					this.current = table[this.position];
					this.position++;

					return true;
				}

				this.position++;
			}

			this.position = table.Count + 1;
			this.current = FilterItem.abxo;

			return false;
		}

		public void Dispose() {
		}

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		object System.Collections.IEnumerator.Current {
			get {
				// Throws before the first MoveNext and after the end, whereas the generic Current
				// returns abxo in those states.
				if (this.position is 0 || this.position == this.list.store.Count + 1)
					throw new System.InvalidOperationException(StringTable.bvwc(-1060961796));

				return this.Current;
			}
		}

		void System.Collections.IEnumerator.Reset() {
			if (this.version != this.list.GetVersion())
				throw new System.InvalidOperationException(@"Collection has changed.");

			this.position = 0;
			this.current = FilterItem.abxo;
		}

	}

}
