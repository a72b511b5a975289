/*
 * Non-generic IList base for PDF collections, in which each explicit interface member forwards to
 * a private protected abstract method that derived classes implement. State such as count,
 * version, read-only and synchronization is read from Items, which defaults to Source cast to
 * PdfArray. Derived classes may override any of these. Removal and clearing go through the virtual
 * RemoveItem, and the helper checks validate indices and CopyTo targets before derived code
 * touches the array.
 */
using GemBox.Pdf.Objects;
using System;
using System.Collections;
using System.Diagnostics;

namespace GemBox.Pdf
{
	/// <summary>
	/// Represents a collection of strongly-typed objects that can be accessed by index.
	/// </summary>
	[DebuggerDisplay("Count = {Count}")]
	internal abstract class PdfCollection : PdfObject, IList
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		bool ICollection.IsSynchronized => IsItemsSynchronized;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		object ICollection.SyncRoot => ItemsSyncRoot;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		bool IList.IsFixedSize => IsItemsFixedSize;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		bool IList.IsReadOnly => IsItemsReadOnly;

		object IList.this[int index]
		{
			get => GetObject(index);
			set => SetObject(index, value);
		}

		int IList.Add(object value)
		{
			return AddObject(value);
		}

		void IList.Insert(int index, object value)
		{
			InsertObject(index, value);
		}

		void IList.Remove(object value)
		{
			RemoveObject(value);
		}

		bool IList.Contains(object value)
		{
			return ContainsObject(value);
		}

		int IList.IndexOf(object value)
		{
			return IndexOfObject(value);
		}

		void ICollection.CopyTo(Array array, int index)
		{
			CopyToObject(array, index);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumeratorObject();
		}

		private protected abstract object GetObject(int index);

		private protected abstract void SetObject(int index, object value);

		private protected abstract int AddObject(object value);

		private protected abstract void InsertObject(int index, object value);
		
		private protected abstract void RemoveObject(object value);

		private protected abstract bool ContainsObject(object value);

		private protected abstract int IndexOfObject(object value);

		private protected abstract void CopyToObject(Array array, int index);

		private protected abstract IEnumerator GetEnumeratorObject();

		private protected PdfCollection()
		{
		}

		#region Elements

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal virtual PdfArray Items => Source as PdfArray;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal virtual IPdfArrayProvider ArrayProvider => null;

		/// <summary>
		/// Unlike the members just below, this and ItemCount do not guard against a null Items. If
		/// Source is not a PdfArray and they are not overridden, they throw NullReferenceException.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private protected virtual int ItemsVersion => Items.Version;

		/// <summary>
		/// This and the next three members use null-conditional reads, so they fall back to null or
		/// false when there is no backing array.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private protected virtual object ItemsSyncRoot => ((ICollection) Items)?.SyncRoot;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private protected virtual bool IsItemsSynchronized => ((ICollection) Items)?.IsSynchronized ?? false;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private protected virtual bool IsItemsFixedSize => ((IList) Items)?.IsFixedSize ?? false;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal virtual bool IsItemsReadOnly => Items?.IsReadOnly ?? false;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private protected virtual int ItemCount => Items.Count;

		#endregion

		#region Properties

		/// <summary>
		/// Gets the total number of elements in a collection.
		/// </summary>
		/// <value>The total number of elements in a collection.</value>
		[System.Reflection.Obfuscation]
		public int Count => ItemCount;
		#endregion

		#region Methods

		private protected virtual void RemoveItem(int index)
		{
			Items.RemoveAt(index);
		}

		/// <summary>
		/// Removes the element at the specified index of the collection.
		/// </summary>
		/// <param name="index">The zero-based index of the element to remove.</param>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is greater or equal to the
		/// <see cref="Count"/> of this collection instance or less than zero.</exception>
		public void RemoveAt(int index)
		{
			RemoveItem(index);
		}

		/// <summary>
		/// Walks from the last index down so that the indices still to be removed stay valid after
		/// each removal. Every removal goes through RemoveItem, so overrides see each one; with
		/// Count 3 it removes indices 2, 1, 0.
		/// </summary>
		private protected virtual void ClearItems()
		{
			for (int i = Count - 1; i >= 0; i--)
				RemoveItem(i);
		}

		/// <summary>
		/// Removes all the elements from the collection.
		/// </summary>
		public void Clear()
		{
			ClearItems();
		}

		#endregion

		#region Helper methods

		private protected void VerifyIndex(int index)
		{
			// The unsigned cast folds both bounds into one check. For example, -1 becomes
			// 4294967295, which is never below Count, so negative indices and indices at or past
			// Count both throw.
			if ((uint) index >= (uint) Count)
			{
				throw new ArgumentOutOfRangeException("index", index,
					"Index is greater or equal to the count of this PDF collection instance or less than zero.");
			}
		}

		private protected void VerifyInsertIndex(int index)
		{
			// Allows index equal to Count, which means inserting at the end; with Count 4, indices
			// 0 to 4 pass and 5 throws.
			if ((uint) index > (uint) Count)
			{
				throw new ArgumentOutOfRangeException("index", index,
					"Index is greater or equal to the count of this PDF collection instance or less than zero.");
			}
		}

		/// <summary>
		/// Checks run in order: null, negative index, index past the end, then space. With array
		/// length 5, arrayIndex 3 and count 3, only 2 slots remain, so ArgumentException is thrown.
		/// An arrayIndex equal to the length passes when count is 0.
		/// </summary>
		internal static void VerifyCopyToArray(Array array, int arrayIndex, int count)
		{
			if (array == null)
				throw new ArgumentNullException("array");
			if (arrayIndex < 0)
				throw new ArgumentOutOfRangeException("arrayIndex", arrayIndex, "Argument is less than zero.");
			if (arrayIndex > array.Length)
				throw new ArgumentOutOfRangeException("arrayIndex", arrayIndex, "Index is greater than the length of the destination array.");
			if (array.Length - arrayIndex < count)
				throw new ArgumentException("The number of elements in the source collection is greater than the available space from index to the end of the destination array.", "array");
		}

		/// <summary>
		/// Adds the rules a plain Array needs beyond the generic case: one dimension and a zero
		/// lower bound, since a System.Array can be multidimensional or start at another index.
		/// </summary>
		internal static void VerifyCopyToObject(Array array, int arrayIndex, int count)
		{
			VerifyCopyToArray(array, arrayIndex, count);

			if (array.Rank != 1)
				throw new ArgumentException("Multidimensional array is not supported for the current operation.", "array");
			if (array.GetLowerBound(0) != 0)
				throw new ArgumentException("Array must have zero-based indexing to be supported for the current operation.", "array");
		}
		#endregion
	}
}
