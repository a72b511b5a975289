/*
 * Presents the selected options of a choice field as a live list of option indexes, in ascending
 * order. Nothing is stored here: every read walks the option collection and asks the parent field
 * whether each index is selected. Every write becomes a SetSelected or ClearSelected call on that
 * field. As a result, Count, positional get, IndexOf and CopyTo each scan all options. An
 * enumerator remembers the underlying array's version and fails once that version changes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Forms
{
	internal sealed class PdfChoiceFieldSelectedIndexCollection : PdfCollection<int>
	{
		/// <summary>
		/// There is no backing PdfBasicCollection, so the constructor passes null to the base and
		/// this property throws.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal override PdfBasicCollection Source => throw new System.NotSupportedException();

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfChoiceFieldItemCollection baseCollection;

		/// <summary>
		/// Counts by a full enumeration, so each call costs one pass over all options. GetItem
		/// calls it twice.
		/// </summary>
		private protected override int ItemCount
		{
			get
			{
				int count = 0;

				foreach (int _ in this)
				{
					count++;
				}

				return count;
			}
		}

		/// <summary>
		/// Enumerators compare against this value. A missing array reports 0.
		/// </summary>
		private protected override int ItemsVersion => baseCollection.ArrayProvider.Array?.Version ?? 0;

		internal PdfChoiceFieldSelectedIndexCollection(PdfChoiceFieldItemCollection baseCollection) : base(null)
		{
			this.baseCollection = baseCollection;
		}

		private protected override PdfBasicObject ConvertBackItem(int item)
		{
			throw new System.NotSupportedException();
		}

		private protected override int ConvertItem(PdfBasicObject value)
		{
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// Maps a position in the selected list to an option index. With five options and options 1
		/// and 3 selected, position 1 yields 3 and position 2 is out of range.
		/// </summary>
		private protected override int GetItem(int index)
		{
			if (index < 0 || index >= ItemCount)
			{
				throw new System.ArgumentOutOfRangeException(nameof(index), index, Messages.ArgumentOutOfRange(0, ItemCount - 1));
			}

			int currentIndex = 0;
			foreach (int res in this)
			{
				if (currentIndex == index)
				{
					return res;
				}
				currentIndex++;
			}
			return -1;
		}

		private protected override void SetItem(int index, int item)
		{
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// Validates against the option count, not the selected count, then marks that option
		/// selected.
		/// </summary>
		private protected override void AddItem(int item)
		{
			if (item < 0 || item >= baseCollection.Count)
			{
				throw new System.ArgumentOutOfRangeException(nameof(item), item, Messages.ArgumentOutOfRange(0, baseCollection.Count - 1));
			}

			baseCollection.ParentField.SetSelected(item, true);
		}

		/// <summary>
		/// Only appending is accepted (index must equal the current count). The resulting position
		/// is fixed by option order anyway, not by where it was inserted.
		/// </summary>
		private protected override void InsertItem(int index, int item)
		{
			if (index != ItemCount)
			{
				throw new System.ArgumentOutOfRangeException(nameof(index), index, Messages.ArgumentOutOfRange(ItemCount, ItemCount));
			}

			AddItem(item);
		}

		/// <summary>
		/// Turns the list position into an option index first, then deselects that option.
		/// </summary>
		private protected override void RemoveItem(int index)
		{
			RemoveElementItem(GetItem(index));
		}

		/// <summary>
		/// Returns true without checking whether the option was selected beforehand.
		/// </summary>
		private protected override bool RemoveElementItem(int item)
		{
			if (item < 0 || item > baseCollection.Count)
			{
				throw new System.ArgumentOutOfRangeException(nameof(item), item, Messages.ArgumentOutOfRange(0, baseCollection.Count));
			}

			baseCollection.ParentField.SetSelected(item, false);

			return true;
		}

		private protected override void ClearItems()
		{
			baseCollection.ParentField.ClearSelected();
		}

		private protected override int IndexOfItem(int item)
		{
			int index = 0;
			foreach (int res in this)
			{
				if (res == item)
				{
					return index;
				}
				index++;
			}
			return -1;
		}

		private protected override IEnumerator<int> GetItemsEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Fills the array in ascending option order, starting at arrayIndex.
		/// </summary>
		private protected override void CopyItemsTo(int[] array, int arrayIndex)
		{
			PdfCollection.VerifyCopyToArray(array, arrayIndex, Count);
			int i = 0;
			foreach (int item in this)
			{
				array[arrayIndex + i] = item;
				i++;
			}
		}

		/// <summary>
		/// A struct enumerator, so a foreach over this type binds to it directly.
		/// </summary>
		public Enumerator GetEnumerator() => new Enumerator(this);

		/// <summary>
		/// index is the next option to test. It is 0 before the first MoveNext and options.Count +
		/// 1 once finished; the non-generic Current relies on both markers.
		/// </summary>
		public struct Enumerator : IEnumerator<int>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly PdfChoiceFieldSelectedIndexCollection collection;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly int version;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private int index;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private int current;

			internal Enumerator(PdfChoiceFieldSelectedIndexCollection collection)
			{
				this.collection = collection;
				version = collection.ItemsVersion;
				index = 0;
				current = -1;
			}

			public int Current => current;

			/// <summary>
			/// Resumes scanning at index and stops at the next selected option. With options 1 and
			/// 3 selected, successive calls yield 1 and then 3, after which the next call returns
			/// false.
			/// </summary>
			public bool MoveNext()
			{
				if (version != collection.ItemsVersion)
				{
					throw new InvalidOperationException("The collection was modified after the enumerator was created.");
				}
				var options = collection.baseCollection;
				while (index < options.Count)
				{
					if (options.ParentField.GetSelected(index))
					{
						current = index;
						index++;
						return true;
					}
					index++;
				}

				// Past-the-end marker, distinct from any index reached during a scan.
				index = options.Count + 1;
				current = -1;

				return false;
			}

			public void Dispose()
			{
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			object System.Collections.IEnumerator.Current {
				get {
					// After a successful MoveNext, index is at least 1, so 0 can only mean "not
					// started".
					if (index == 0 || index == collection.baseCollection.Count + 1)
					{
						throw new InvalidOperationException("The enumerator is positioned before the first element of the collection or after the last element.");
					}

					return Current;
				}
			}

			/// <summary>
			/// Refuses to restart once the underlying array version has moved on.
			/// </summary>
			void System.Collections.IEnumerator.Reset()
			{
				if (version != collection.ItemsVersion)
				{
					throw new InvalidOperationException("The collection was modified after the enumerator was created.");
				}

				index = 0;
				current = -1;
			}
		}
	}
}
