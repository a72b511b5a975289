/*
 * Presents the Items store inherited from the base as a typed IList<T>: reads pass each stored
 * object through ConvertItem, and writes pass each T through ConvertBackItem and then
 * IndirectOrSelf. The public IList<T> members and the sealed object-based overrides all route into
 * the same private protected virtual methods (GetItem, SetItem, InsertItem, IndexOfItem,
 * RemoveElementItem, CopyItemsTo, GetItemsEnumerator), so a subclass overriding one of them
 * changes typed and untyped access together. When itemInfo is set it is handed to every Items
 * read, write and insert. Enumerators record ItemsVersion when created and throw if it changes
 * before MoveNext or Reset.
 */
using GemBox.Pdf.Objects;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace GemBox.Pdf
{
	using GemBox.Pdf.ComponentModel;

	[DebuggerTypeProxy(typeof(PdfCollectionDebugView<>))]
	internal abstract class PdfCollection<T> : PdfCollection, IList<T>, IReadOnlyList<T>
	{
		/// <summary>
		/// When null, elements are read and written through the plain Items indexer and Insert;
		/// otherwise this descriptor goes with each access.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private protected readonly PdfArrayItemInfo? itemInfo;

		private protected PdfCollection(PdfArrayItemInfo? itemInfo = null)
		{
			this.itemInfo = itemInfo;
		}

		private protected abstract T ConvertItem(PdfBasicObject value);

		private protected abstract PdfBasicObject ConvertBackItem(T item);

		/// <summary>
		/// Stores and searches use the IndirectOrSelf form, so IndexOfItem compares the same form
		/// that SetItem and InsertItem wrote.
		/// </summary>
		private protected PdfBasicObject ConvertBack(T item)
		{
			return this.ConvertBackItem(item).IndirectOrSelf;
		}

		private protected virtual T GetItem(int index)
		{
			if (this.itemInfo == null)
				return this.ConvertItem(this.Items[index]);
			return this.ConvertItem(this.Items[index, this.itemInfo]);
		}

		private protected virtual void SetItem(int index, T item)
		{
			PdfBasicObject? value = this.ConvertBack(item);
			if (this.itemInfo == null)
				this.Items[index] = value;
			else
				this.Items[index, this.itemInfo] = value;
		}

		private protected virtual void AddItem(T item)
		{
			// Appends by inserting at ItemCount, so a subclass that overrides only InsertItem also
			// changes Add.
			this.InsertItem(this.ItemCount, item);
		}

		private protected virtual void InsertItem(int index, T item)
		{
			PdfBasicObject? value = this.ConvertBack(item);
			if (this.itemInfo == null)
				this.Items.Insert(index, value);
			else
				this.Items.InsertValue(index, this.itemInfo, value);
		}

		private protected virtual int IndexOfItem(T item)
		{
			// With Items present, the converted item is searched among the stored objects; only
			// when Items is null does it scan element by element with the default comparer.
			return this.Items?.IndexOf(this.ConvertBack(item)) ?? this.IndexOfElement(item, EqualityComparer<T>.Default);
		}

		private int IndexOfElement(T item, IEqualityComparer<T> comparer)
		{
			// Count is read once, before the loop starts.
			for (int i = 0, c = this.Count; i < c; ++i)
			{
				if (comparer.Equals(item, this[i]))
					return i;
			}

			return -1;
		}

		private protected virtual bool ContainsItem(T item)
		{
			return this.IndexOfItem(item) >= 0;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		bool ICollection<T>.IsReadOnly => this.IsItemsReadOnly;

		private protected virtual void CopyItemsTo(T[] array, int arrayIndex)
		{
			// Arguments are checked against Count before any element is written.
			VerifyCopyToArray(array, arrayIndex, this.Count);
			for (int i = 0, c = this.Count; i < c; ++i)
				array![arrayIndex + i] = this.GetItem(i);
		}

		private protected virtual IEnumerator<T> GetItemsEnumerator()
		{
			return new Enumerator(this);
		}

		IEnumerator<T> IEnumerable<T>.GetEnumerator()
		{
			return this.GetItemsEnumerator();
		}

		public T this[int index]
		{
			get => this.GetItem(index);
			set => this.SetItem(index, value);
		}

		public void Add(T item)
		{
			this.AddItem(item);
		}

		public void Insert(int index, T item)
		{
			this.InsertItem(index, item);
		}

		private protected virtual bool RemoveElementItem(T item)
		{
			// RemoveItem comes from the base and takes the position found here; an item that is
			// not present leaves the collection unchanged and returns false.
			int index = this.IndexOfItem(item);
			if (index >= 0)
			{
				this.RemoveItem(index);
				return true;
			}

			return false;
		}

		public bool Remove(T item)
		{
			return this.RemoveElementItem(item);
		}

		public int IndexOf(T item)
		{
			return this.IndexOfItem(item);
		}

		public bool Contains(T item)
		{
			return this.ContainsItem(item);
		}

		public void CopyTo(T[] array, int arrayIndex)
		{
			this.CopyItemsTo(array, arrayIndex);
		}

		/// <summary>
		/// index is one past the element returned last: 0 means before the first element and Count
		/// + 1 means past the end.
		/// </summary>
		public struct Enumerator : IEnumerator<T>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly PdfCollection<T> collection;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly int version;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private int index;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private T current;

			internal Enumerator(PdfCollection<T> collection)
			{
				this.collection = collection;
				this.version = collection.ItemsVersion;
				this.index = 0;
				// The typed Current returns this default value before MoveNext and after the end,
				// without throwing.
				this.current = default(T)!;
			}

			public T Current => this.current;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			object IEnumerator.Current
			{
				get
				{
					// Only the untyped Current checks position; index 0 means MoveNext has not run
					// yet, and Count + 1 is set by MoveNextRare.
					if (this.index == 0 || this.index == this.collection.Count + 1)
						throw new InvalidOperationException("The enumerator is positioned before the first element of the collection or after the last element.");

					return this.Current!;
				}
			}

			public bool MoveNext()
			{
				var collection = this.collection;
				// The unsigned cast lets a single comparison check that index is within
				// 0..Count-1.
				if (this.version == collection.ItemsVersion && (uint)this.index < (uint)collection.Count)
				{
					this.current = collection.GetItem(this.index);
					this.index++;
					return true;
				}

				// Reached on a version change or at the end; MoveNextRare tells the two apart.
				return this.MoveNextRare();
			}

			private bool MoveNextRare()
			{
				if (this.version != this.collection.ItemsVersion)
					throw new InvalidOperationException("The collection was modified after the enumerator was created.");

				// Moving index to Count + 1 makes the untyped Current throw from now on.
				this.index = this.collection.Count + 1;
				this.current = default(T)!;
				return false;
			}

			void IEnumerator.Reset()
			{
				if (this.version != this.collection.ItemsVersion)
					throw new InvalidOperationException("The collection was modified after the enumerator was created.");

				this.index = 0;
				this.current = default(T)!;
			}

			public void Dispose() { }
		}

		/// <summary>
		/// foreach binds to this struct-returning method ahead of the interface versions, so typed
		/// loops do not box the enumerator.
		/// </summary>
		public Enumerator GetEnumerator()
		{
			return new Enumerator(this);
		}

		private protected sealed override object GetObject(int index)
		{
			return this.GetItem(index);
		}

		private protected sealed override void SetObject(int index, object value)
		{
			// A value that is not a T fails the cast with InvalidCastException before any change.
			this.SetItem(index, (T)value);
		}

		private protected sealed override int AddObject(object value)
		{
			this.AddItem((T)value);
			// The new element's index, taken from ItemCount after AddItem; this matches only when
			// AddItem appends at the end.
			return this.ItemCount - 1;
		}

		private protected sealed override void InsertObject(int index, object value)
		{
			this.InsertItem(index, (T)value);
		}

		private protected sealed override void RemoveObject(object value)
		{
			// The bool result is discarded, so removing an object that is not present does
			// nothing.
			this.RemoveElementItem((T)value);
		}

		private protected sealed override int IndexOfObject(object value)
		{
			return this.IndexOfItem((T)value);
		}

		private protected sealed override bool ContainsObject(object value)
		{
			return this.ContainsItem((T)value);
		}

		private protected sealed override void CopyToObject(Array array, int index)
		{
			VerifyCopyToArray(array, index, this.Count);
			for (int i = 0, c = this.Count; i < c; ++i)
				array.SetValue(this.GetItem(i), index + i);
		}

		private protected sealed override IEnumerator GetEnumeratorObject()
		{
			return this.GetItemsEnumerator();
		}
	}
}
