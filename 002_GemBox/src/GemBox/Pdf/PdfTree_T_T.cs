/*
 * Stores key/value pairs in a tree of PDF dictionaries whose root dictionary comes from a
 * CollectionStorage, with key and value objects alternating in flat arrays. Reads descend from the
 * root through child-node arrays (FindLeafArray, FindChildNode) to one leaf array and
 * binary-search it there. Writes and key removals first call GetOrCreateNames, which merges every
 * leaf into one sorted flat array on the root and drops the child array; they then insert, replace
 * or remove pairs in place. The entry count is cached lazily, and modificationCount rises on each
 * change. Subclasses convert values through ReadValue and WriteValue.
 */
namespace GemBox.Pdf
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Diagnostics.CodeAnalysis;
	using System.Linq;
	using GemBox.Pdf.Objects;

	/// <summary>
	/// Represents a collection/tree of key-value pairs of <see cref="PdfBasicObject"/>.
	/// </summary>
	/// <typeparam name="TKey">
	/// The type of the keys that can be used in <see cref="PdfTree{TKey, TValue}"/>.
	/// </typeparam>
	/// <typeparam name="TValue">
	/// The type of the values that can be used in <see cref="PdfTree{TKey, TValue}"/>.
	/// </typeparam>
	public abstract partial class PdfTree<TKey, TValue>
		: PdfCollection<KeyValuePair<TKey, TValue>>
		where TKey : PdfBasicValue
	{
		/// <summary>
		/// Source of the root dictionary, which can be null when the tree is empty; the tree is
		/// dropped or replaced through the storage's __necf8a0971ae1b4887eb176a8 setter.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly CollectionStorage treeRoot;

		#region Constructor

		private protected PdfTree(CollectionStorage resources)
			: base(null)
		{
			this.treeRoot = resources;
		}

		#endregion

		#region Properties

		internal sealed override PdfBasicCollection Source
		{
			get { return this.treeRoot.__nfc50e34704e42f359d6ac449(); }
		}

		internal override PdfDictionary GetRootDictionary()
		{
			return this.treeRoot.__nfc50e34704e42f359d6ac449();
		}

		/// <summary>
		/// Incremented by every insert, replace, removal and clear, and reported both to the base
		/// class and through ModificationCount.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		int modificationCount;

		/// <summary>
		/// The tree has no single array, root node or backing store to hand out, so these base
		/// hooks refuse.
		/// </summary>
		internal sealed override PdfArray GetArray()
		{
			throw new NotSupportedException();
		}

		internal sealed override CollectionStorage GetRootNode()
		{
			throw new NotSupportedException();
		}

		internal sealed override AnnotationHost GetBackingStore()
		{
			throw new NotSupportedException();
		}

		internal sealed override bool IsFixedSize()
		{
			return false;
		}

		private protected sealed override bool IsReadOnly()
		{
			return false;
		}

		private protected sealed override bool IsFixedCount()
		{
			return false;
		}

		private protected sealed override object GetSyncRoot()
		{
			return null;
		}

		private protected sealed override int __nbcf65becd9c363ca6d9ca608()
		{
			return this.modificationCount;
		}

		internal int ModificationCount()
		{
			return this.modificationCount;
		}

		/// <summary>
		/// -1 means the count is unknown; CountEntries then fills it by enumerating the whole tree
		/// once.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		int cachedCount = -1;

		private protected sealed override int GetCount()
		{
			return this.CountEntries();
		}

		/// <summary>
		/// Example: with the cache at -1 and three pairs in the tree, the enumerator advances three
		/// times, the cache becomes 3, and later calls return 3 without enumerating.
		/// </summary>
		int CountEntries()
		{
			if (this.cachedCount == -1)
			{
				int count = 0;

				using (Enumerator enumerator = this.GetEnumerator())
					while (enumerator.MoveNext())
						count++;

				this.cachedCount = count;
			}

			return this.cachedCount;
		}

		void SetCachedCount(int count)
		{
			this.cachedCount = count;
		}

		#endregion

		#region Methods

		public TValue this[TKey key]
		{
			get
			{
				// A missing key yields default(TValue) instead of an exception; the setter
				// replaces the value of an existing key.
				if (!this.TryGetValue(key, out TValue? result))
					return default!;

				return result;
			}
			[param: DisallowNull]
			set { this.SetEntry(key, value, true); }
		}

		public bool ContainsKey(TKey key)
		{
			Guard.ThrowIfNull(key, ResourceStrings.ResolveString(1898127597));

			// Null when the tree is empty or when no child node's limits span the key, so the key
			// is absent without searching a leaf.
			PdfArray? array = this.FindLeafArray(key);

			return
				array != null &&
				PdfTree<TKey, TValue>.BinarySearchKey(array, key, out _);
		}

		public bool TryGetValue(TKey key, out TValue value)
		{
			Guard.ThrowIfNull(key, ResourceStrings.ResolveString(1898127597));

			PdfArray? array = this.FindLeafArray(key);

			int index;
			if (
				array != null &&
				PdfTree<TKey, TValue>.BinarySearchKey(array, key, out index))
			{
				// Values sit right after their key in the flat array, so the value slot is index +
				// 1; ResolveDirect follows an indirect reference before ReadValue converts it.
				value = this.ReadValue(array[index + 1].ResolveDirect()!);

				return true;
			}

			value = default!;

			return false;
		}

		private protected abstract TValue ReadValue(PdfBasicObject obj);

		private protected sealed override KeyValuePair<TKey, TValue> ToKeyValuePair(PdfBasicObject obj)
		{
			throw new NotSupportedException();
		}

		private protected sealed override PdfBasicObject FromKeyValuePair(KeyValuePair<TKey, TValue> item)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Plain values and objects that are already indirect are stored as they are. Other
		/// containers are stored by indirect reference, reusing an existing one, and a dictionary
		/// is first swapped for its GetContainer() result. A null result from WriteValue is stored
		/// as the PDF null object.
		/// </summary>
		PdfBasicObject WrapValue(TValue value)
		{
			PdfBasicObject @object = this.WriteValue(value);

			if (@object != null)
			{
				if (@object.IsValue() || @object.IsIndirect())
				{
					// Don't create indirect object reference.
				}
				else
				{
					PdfBasicContainer container = (PdfBasicContainer)@object;

					if (container.ObjectType == PdfBasicObjectType.Dictionary)
						container = ((PdfDictionary)container).GetContainer();

					@object = container.Indirect ?? PdfIndirectObject.Create(container);
				}
			}
			else
			{
				@object = PdfBasicObject.Null;
			}

			return @object;
		}

		private protected abstract PdfBasicObject WriteValue(TValue value);

		/// <summary>
		/// Positional access walks the enumerator, so GetItemAt(2) costs three MoveNext calls and
		/// returns the third pair.
		/// </summary>
		private protected sealed override KeyValuePair<TKey, TValue> GetItemAt(int index)
		{
			if (index < 0 || index >= this.CountEntries())
				throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898104958), index, FormatHelpers.FormatPairValues(0, this.CountEntries() - 1));

			int i = 0;

			using (Enumerator enumerator = this.GetEnumerator())
				while (enumerator.MoveNext())
				{
					KeyValuePair<TKey, TValue> item = enumerator.Current;

					if (i == index)
						return item;

					i++;
				}

			return default;
		}

		private protected sealed override void SetItemAt(int index, KeyValuePair<TKey, TValue> item)
		{
			throw new NotSupportedException(ResourceStrings.ResolveString(1898148827));
		}

		public void Add(TKey key, TValue value)
		{
			this.SetEntry(key, value, false);
		}

		private protected override void AddItem(KeyValuePair<TKey, TValue> item)
		{
			this.SetEntry(item.Key, item.Value, false);
		}

		/// <summary>
		/// Pair order is fixed by key order, so only an insert at the end is accepted, and it then
		/// behaves like Add.
		/// </summary>
		private protected sealed override void InsertItem(int index, KeyValuePair<TKey, TValue> item)
		{
			if (index != this.CountEntries())
				throw new NotSupportedException(ResourceStrings.ResolveString(1898148827));

			this.SetEntry(item.Key, item.Value, false);
		}

		/// <summary>
		/// The update flag separates the indexer, which replaces the value of an existing key, from
		/// Add, which throws ArgumentException on a duplicate. A new key goes into the merged root
		/// array at the even slot that BinarySearchKey reports, so keys stay sorted. Example: keys
		/// 1, 3, 5 and new key 4 give slot 4, and the key and its value fill slots 4 and 5.
		/// </summary>
		void SetEntry(TKey key, TValue value, bool update)
		{
			Guard.ThrowIfNull(key, ResourceStrings.ResolveString(1898127597));

			this.ValidateValue(value);

			PdfArray array = this.GetOrCreateNames();

			PdfBasicObject @object = this.WrapValue(value);

			int index;
			if (PdfTree<TKey, TValue>.BinarySearchKey(array, key, out index))
			{
				if (update)
				{
					array[index + 1] = @object;
				}
				else
				{
					throw new ArgumentException(FormatHelpers.FormatObjectValue(key), ResourceStrings.ResolveString(1898104945));
				}
			}
			else
			{
				array.Insert(index, key);
				array.Insert(index + 1, @object);

				// CountEntries only reads the cache here because it is already known; an unknown
				// count stays at -1.
				if (this.cachedCount >= 0)
					this.cachedCount = this.CountEntries() + 1;
			}

			this.modificationCount++;
		}

		private protected virtual void ValidateValue(TValue value)
		{
			if (default(TValue) == null && value == null)
				throw new ArgumentNullException(ResourceStrings.ResolveString(1898104932));
		}

		private protected sealed override void RemoveAtIndex(int index)
		{
			if (index < 0 || index >= this.CountEntries())
				throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898104991), index, FormatHelpers.FormatPairValues(0, this.CountEntries() - 1));

			PdfArray array = this.GetOrCreateNames();

			// Pair index i covers slots 2i and 2i+1 of the merged array. Removing at the same slot
			// twice takes the key first and then the value, which has shifted into that slot; for
			// example, index 1 removes slots 2 and 3.
			index *= 2;

			array.RemoveAt(index);
			array.RemoveAt(index);

			// The count was computed by the range check above, so this is the known count minus
			// one.
			this.SetCachedCount(this.CountEntries() - 1);

			this.modificationCount++;

			// When the last pair goes, the root dictionary is dropped, and the next write creates
			// a new one.
			if (this.CountEntries() == 0)
				this.treeRoot.__necf8a0971ae1b4887eb176a8(null);
		}

		public bool Remove(TKey key)
		{
			// The key is looked up first by walking the nodes; RemoveKey then merges the tree and
			// removes the pair.
			if (this.TryGetValue(key, out TValue _))
			{
				this.RemoveKey(key);

				return true;
			}

			return false;
		}

		private protected sealed override bool RemoveItem(KeyValuePair<TKey, TValue> item)
		{
			// The pair is removed only when the stored value equals item.Value under the default
			// equality comparer.
			if (
				this.TryGetValue(item.Key, out TValue valueFound) &&
				EqualityComparer<TValue>.Default.Equals(item.Value, valueFound))
			{
				this.RemoveKey(item.Key);

				return true;
			}

			return false;
		}

		void RemoveKey(TKey key)
		{
			PdfArray array = this.GetOrCreateNames();

			int index;
			if (PdfTree<TKey, TValue>.BinarySearchKey(array, key, out index))
			{
				array.RemoveAt(index);
				array.RemoveAt(index);
			}

			// The count, when known, is lowered even when the key is missing; the callers shown only get here
			// after TryGetValue has found the key.
			if (this.cachedCount >= 0)
				this.SetCachedCount(this.cachedCount - 1);

			this.modificationCount++;

			if (this.CountEntries() == 0)
				this.treeRoot.__necf8a0971ae1b4887eb176a8(null);
		}

		private protected sealed override void ClearItems()
		{
			this.treeRoot.__necf8a0971ae1b4887eb176a8(null);
			this.SetCachedCount(0);
			this.modificationCount++;
		}

		/// <summary>
		/// This is a linear scan: keys are compared with the tree's key comparer and values with
		/// default equality, and -1 is returned when no pair matches.
		/// </summary>
		private protected sealed override int IndexOfItem(KeyValuePair<TKey, TValue> item)
		{
			if (item.Key == null)
				throw new ArgumentNullException(ResourceStrings.ResolveString(1898104978));

			IComparer<TKey> keyComparer = PdfArrayAccessor<TKey>.comparer;
			EqualityComparer<TValue> valueComparer = EqualityComparer<TValue>.Default;

			int index = 0;

			foreach (KeyValuePair<TKey, TValue> val in this)
			{
				if (
					keyComparer.Compare(item.Key, val.Key) == 0 &&
					valueComparer.Equals(item.Value, val.Value))
				{
					return index;
				}

				index++;
			}

			return -1;
		}

		private protected sealed override bool ContainsItem(KeyValuePair<TKey, TValue> item)
		{
			return
				this.TryGetValue(item.Key, out TValue valueFound) &&
				EqualityComparer<TValue>.Default.Equals(item.Value, valueFound);
		}

		private protected sealed override void CopyItemsTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
		{
			PdfCollection.boxb(array, arrayIndex, this.Count);

			foreach (KeyValuePair<TKey, TValue> item in this)
				array[arrayIndex++] = item;
		}

		public Enumerator GetEnumerator()
		{
			return new Enumerator(this);
		}

		private protected sealed override IEnumerator<KeyValuePair<TKey, TValue>> GetTypedEnumerator()
		{
			return this.GetEnumerator();
		}

		#endregion

		#region Utilities

		/// <summary>
		/// Without a root, a new indirect dictionary is attached with an empty flat array. A root
		/// that already has a flat array is returned as it is. Otherwise every leaf reached by
		/// NodeEnumerator from the child array is appended in enumeration order, and the child
		/// array is then removed, so the tree becomes a single flat root.
		/// </summary>
		PdfArray GetOrCreateNames()
		{
			PdfDictionary? dictionary = this.treeRoot.__nfc50e34704e42f359d6ac449();

			PdfArray array;

			if (dictionary == null)
			{
				this.treeRoot.__necf8a0971ae1b4887eb176a8(dictionary = PdfDictionary.CreateIndirect(0));

				PdfArrayAccessor<TKey>.SetArray(dictionary, array = PdfArray.Create());
			}
			else
			{
				array = PdfArrayAccessor<TKey>.GetArray(dictionary);

				if (array == null)
				{
					// The capacity comes from CountEntries, which enumerates the tree if the count
					// is not yet cached.
					array = PdfArray.Create(this.CountEntries());

					IList<PdfBasicObject> objects;
					List<PdfBasicObject>? cacheObjects = null;

					using (NodeEnumerator enumerator = new NodeEnumerator(PdfArrayAccess.GetPrimaryArray(dictionary)))
						while (enumerator.MoveNext())
						{
							objects = PdfArrayAccessor<TKey>.GetArray(enumerator.Current);

							// When a leaf holds direct containers, its entries are copied into the
							// reused cacheObjects list and the leaf array is emptied before they
							// are appended.
							if (!objects.All(a => a.IsValue() || a.IsIndirect()))
							{
								if (cacheObjects == null)
									cacheObjects = new List<PdfBasicObject>(objects);
								else
								{
									cacheObjects.Clear();
									cacheObjects.AddRange(objects);
								}

								objects.Clear();
								objects = cacheObjects;
							}

							array.AddRange(objects);
						}

					PdfArrayAccess.SetPrimaryArray(dictionary, null);

					PdfArrayAccessor<TKey>.SetArray(dictionary, array);
				}
			}

			return array;
		}

		/// <summary>
		/// The descent continues while the current node has a child array and stops at a node
		/// without one, whose leaf array is returned.
		/// </summary>
		PdfArray? FindLeafArray(TKey key)
		{
			PdfDictionary? dictionary = this.treeRoot.__nfc50e34704e42f359d6ac449();

			if (dictionary == null)
				return null;

			PdfArray? parts = PdfArrayAccess.GetPrimaryArray(dictionary);

			while (parts != null)
			{
				dictionary = PdfTree<TKey, TValue>.FindChildNode(parts, key);

				if (dictionary == null)
					return null;

				parts = PdfArrayAccess.GetPrimaryArray(dictionary);
			}

			return PdfArrayAccessor<TKey>.GetArray(dictionary);
		}

		/// <summary>
		/// Binary search over child nodes ordered by their limits; a child matches when its first
		/// limit is at most the key and its last limit is at least the key. Example: limits b..f
		/// and key d give comparison 0; key g moves right; key a moves left.
		/// </summary>
		static PdfDictionary? FindChildNode(PdfArray parts, TKey key)
		{
			IComparer<TKey> keyComparer = PdfArrayAccessor<TKey>.comparer;

			int left = 0;
			int right = parts.Count - 1;
			int comparison;

			while (left <= right)
			{
				int mid = left + ((right - left) >> 1);

				PdfDictionary child = (PdfDictionary)parts[mid].ResolveDirect()!;
				PdfArray limits = PdfArrayAccess.GetSecondaryArray(child);

				comparison = keyComparer.Compare((TKey)limits[0].ResolveDirect()!, key);

				if (comparison < 0)
				{
					comparison = keyComparer.Compare((TKey)limits[1].ResolveDirect()!, key);

					if (comparison > 0)
						comparison = 0;
				}

				if (comparison == 0)
					return child;

				if (comparison < 0)
					left = mid + 1;
				else
					right = mid - 1;
			}

			return null;
		}

		/// <summary>
		/// The search runs over pair indices 0 to Count/2 - 1, and the key of pair mid is read from
		/// slot mid*2. On a miss, index is left*2, the slot where the key belongs. Example: keys 1,
		/// 3, 5 and search 4: mid 1 gives 3, so left becomes 2; mid 2 gives 5, so right becomes 1;
		/// the result is index 4.
		/// </summary>
		static bool BinarySearchKey(PdfArray array, TKey key, out int index)
		{
			IComparer<TKey> keyComparer = PdfArrayAccessor<TKey>.comparer;

			int left = 0;
			int right = array.Count / 2 - 1;
			int mid, comparison;

			while (left <= right)
			{
				mid = left + ((right - left) >> 1);

				index = mid * 2;

				comparison = keyComparer.Compare(
					(TKey)array[index],
					key);

				if (comparison == 0)
					return true;

				if (comparison < 0)
					left = mid + 1;
				else
					right = mid - 1;
			}

			index = left * 2;

			return false;
		}

		#endregion
	}
}
