/*
 * Stores PDF dictionary entries, keyed by PdfName, in a chained hash table kept in two parallel
 * arrays. The buckets array holds the first entry index of each chain. The entries array holds the
 * entries themselves, and slots freed by removal are linked into a free list for reuse. Public
 * IDictionary members work on the raw table, while the internal Get and Set overloads that take a
 * PdfKey also check read or write flags and allowed types. Those typed overloads wrap values in
 * indirect objects, or unwrap them, as the key requires, and can repair mistyped entries read from
 * a parsed document. Every change calls Modified, and the enumerators and key and value views
 * compare the version they captured at creation against GetVersion to detect edits made during
 * iteration.
 */
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.ColorSpaces;
using GemBox.Pdf.Content.Xobjects;
using GemBox.Pdf.Content.Xobjects.Forms;
using GemBox.Pdf.ContentRendering.Renderers;
using GemBox.Pdf.Cryptography;
using GemBox.Pdf.Forms;
using GemBox.Pdf.Internal;
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace GemBox.Pdf.Objects
{
	[DebuggerTypeProxy(typeof(PdfDictionaryDebugView))]
	public sealed partial class PdfDictionary : PdfBasicCollection,
		IEnumerable<PdfDictionaryEntry>, IDictionary<PdfName, PdfBasicObject>,
		IReadOnlyDictionary<PdfName, PdfBasicObject>, IDictionary
	{
		/// <summary>
		/// Head entry index for each bucket chain; -1 marks an empty bucket. An entry's bucket is
		/// its non-negative hash modulo this array's length.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int[] buckets = null!;
		/// <summary>
		/// Entry storage. Slots below count are either live (hashCode &gt;= 0) or free (hashCode ==
		/// -1), and free slots are linked through next.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Entry[] entries = null!;
		/// <summary>
		/// Number of slots ever used, counting freed ones, so it works as a high-water mark into
		/// entries; the live count is count - freeCount.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int count;
		/// <summary>
		/// Index of the most recently freed slot, or -1 when no slot is free; Set takes slots from
		/// here before it appends.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int freeList;
		/// <summary>
		/// Number of slots currently on the free list.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int freeCount;
		/// <summary>
		/// Views created on first access and then reused; both read the dictionary live rather than
		/// copying it.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private KeyCollection? keys;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ValueCollection? values;

		private PdfDictionary() : this(0)
		{
		}

		/// <summary>
		/// Allocates the table at once, so buckets and entries are non-null from construction
		/// onward.
		/// </summary>
		private PdfDictionary(int capacity)
		{
			Initialize(capacity);
		}

		#region Static members

		/// <summary>
		/// A shared dictionary whose content source is set to itself.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfDictionary Empty = CreateEmpty();
		/// <summary>
		/// Key descriptors used by ToString to label the Type, Subtype and AS entries; each is
		/// declared Optional and Name-typed.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfKey KeyType = new PdfKey("Type", PdfValueTypes.Name, 27, PdfVersion.PDF_1_0, PdfObjectFlags.Optional, null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfKey KeySubtype = new PdfKey("Subtype", PdfValueTypes.Name, 27, PdfVersion.PDF_1_0, PdfObjectFlags.Optional, null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfKey KeyAS = new PdfKey("AS", PdfValueTypes.Name, 27, PdfVersion.PDF_1_0, PdfObjectFlags.Optional, null);
		/// <summary>
		/// Equality and hashing delegate to PdfName itself.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly NameComparer equalityComparer = NameComparer.Instance;

		private static PdfDictionary CreateEmpty()
		{
			var dictionary = new PdfDictionary();
			dictionary.SetContentSourceToSelf();

			return dictionary;
		}

		public static PdfDictionary Create()
		{
			return new PdfDictionary();
		}

		/// <summary>
		/// Wraps the new dictionary in an indirect object but returns the dictionary, which can
		/// still reach its wrapper through its indirect link.
		/// </summary>
		internal static PdfDictionary CreateWithIndirect(int capacity)
		{
			var dictionary = Create(capacity);
			PdfIndirectObject.Create(dictionary);

			return dictionary;
		}

		public static PdfDictionary Create(int capacity)
		{
			// A capacity of 0 is accepted and still gets a table sized by HashHelpers.GetPrime(0).
			if (capacity < 0)
				throw new ArgumentOutOfRangeException(nameof(capacity), capacity, "Value is less than 0.");

			return new PdfDictionary(capacity);
		}

		public static PdfDictionary Create(IEnumerable<PdfDictionaryEntry> collection)
		{
			Guard.NotNull(collection, nameof(collection));

			PdfDictionary dictionary;
			// A source PdfDictionary is read straight from its slots, skipping free ones; the new
			// table is sized by the source's live Count, not its high-water count.
			if (collection is PdfDictionary dict)
			{
				dictionary = new PdfDictionary(dict.Count);

				for (int i = 0; i < dict.count; ++i)
				{
					ref var entry = ref dict.entries[i];
					if (entry.hashCode >= 0)
						dictionary.Add(entry.key, entry.value);
				}
			}
			else if (collection is ICollection<PdfDictionaryEntry> collectionInterface)
			{
				// Any other ICollection presizes from its Count; a plain enumerable starts at the
				// default capacity and grows through Resize.
				dictionary = new PdfDictionary(collectionInterface.Count);

				foreach (var entry in collectionInterface)
					dictionary.Add(entry.Key, entry.Value);
			}
			else
			{
				dictionary = new PdfDictionary();

				foreach (var entry in collection)
					dictionary.Add(entry.Key, entry.Value);
			}

			// Values are attached to this dictionary only after every entry is in. Because Add
			// throws on a duplicate key, a source that repeats a key raises ArgumentException.
			dictionary.SetContentSourceForValues();

			return dictionary;
		}

		public static PdfDictionary Create(params PdfDictionaryEntry[] collection)
		{
			return Create((IEnumerable<PdfDictionaryEntry>)collection);
		}

		#endregion



		public override PdfBasicObjectType ObjectType => PdfBasicObjectType.Dictionary;

		/// <summary>
		/// A dictionary that belongs to a stream has that stream as its indirectObject; otherwise
		/// this returns null.
		/// </summary>
		public PdfStream? Stream => this.indirectObject switch
		{
			{ ObjectType: PdfBasicObjectType.Stream } o => (PdfStream)o,
			_ => null,
		};

		// Non-null forgiving.
		internal PdfStream StreamNonNull() => (PdfStream)this.indirectObject;

		/// <summary>
		/// Returns the owning stream when there is one, so callers treat the stream and not the
		/// bare dictionary as the container.
		/// </summary>
		internal PdfBasicContainer GetInDictionary()
		{
			return this.indirectObject switch
			{
				{ ObjectType: PdfBasicObjectType.Stream } o => o,
				_ => this,
			};
		}

		internal bool IsStream() => this.indirectObject switch
		{
			{ ObjectType: PdfBasicObjectType.Stream } => true,
			_ => false,
		};



		/// <summary>
		/// Example: five slots used and two removed gives count 5, freeCount 2 and Count 3.
		/// </summary>
		public int Count => count - freeCount;

		[SpecialName]
		private protected override int CountCore() => Count;



		internal void SetType(PdfName type)
		{
			Set(KeyType, type);
		}



		#region IDictionary, IReadOnlyDictionary

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public KeyCollection Keys => keys ??= new(this);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public ValueCollection Values => values ??= new(this);

		public PdfBasicObject this[PdfName key]
		{
			// A missing key yields PdfBasicObject.Null rather than a C# null. A null key throws
			// through Find's guard.
			get => Find(key) is int i and >= 0 ? entries[i].value : PdfBasicObject.Null;
			// Goes through the untyped Set with OverwriteExisting, so it adds or replaces without
			// any PdfKey flag checks.
			set => Set(key ?? throw new ArgumentNullException(nameof(key)), value, SetOptions.OverwriteExisting, -1);
		}



		private void Initialize(int capacity)
		{
			// Buckets and entries share one length. Every bucket starts at -1 (empty), and
			// freeList -1 means no free slot.
			int size = HashHelpers.GetPrime(capacity);

			this.buckets = new int[size];
			for (int i = 0; i < this.buckets.Length; i++)
				this.buckets[i] = -1;

			this.entries = new Entry[size];
			this.freeList = -1;
		}

		/// <summary>
		/// Grows from the high-water count, not Count, because freed slots still take up positions
		/// in entries.
		/// </summary>
		private void Resize()
		{
			Resize(HashHelpers.ExpandPrime(this.count), false);
		}

		private void Resize(int newSize, bool forceNewHashCodes)
		{
			var newBuckets = new int[newSize];
			for (int i = 0; i < newBuckets.Length; i++)
				newBuckets[i] = -1;

			var newEntries = new Entry[newSize];
			// Entries keep their indexes in the copy, so free-list links through next stay valid.
			// Only live entries are rehashed into the new buckets.
			Array.Copy(this.entries, 0, newEntries, 0, this.count);

			if (forceNewHashCodes)
			{
				for (int i = 0; i < this.count; i++)
				{
					// Recomputing hashes keeps the sign bit cleared, so a live entry never looks
					// free (-1).
					if (newEntries[i].hashCode != -1)
						newEntries[i].hashCode = equalityComparer.GetHashCode(newEntries[i].key) & int.MaxValue;
				}
			}

			for (int i = 0; i < this.count; i++)
			{
				if (newEntries[i].hashCode >= 0)
				{
					// Each live entry is pushed onto the head of its new chain, so entries in a
					// chain end up in reverse index order.
					int bucket = newEntries[i].hashCode % newSize;
					newEntries[i].next = newBuckets[bucket];
					newBuckets[bucket] = i;
				}
			}

			this.buckets = newBuckets;
			this.entries = newEntries;
		}

		private int Find(PdfName key)
		{
			Guard.NotNull(key, nameof(key));

			return this.FindEntry(key, out _, out _);
		}

		/// <summary>
		/// Also reports the bucket and the predecessor in the chain (-1 when the match is the chain
		/// head), which the callers in Remove and Set(PdfKey, ...) need to unlink an entry without
		/// searching again. All outputs are -1 when nothing is found.
		/// </summary>
		private int FindEntry(PdfName key, out int bucket, out int previous)
		{
			if (this.buckets != null)
			{
				// Masking with int.MaxValue clears the sign bit. For example, a hash of -5 becomes
				// 2147483643, so the modulo always gives a valid bucket and a live entry's stored
				// hashCode never equals the free marker -1.
				int hashCode = equalityComparer.GetHashCode(key) & int.MaxValue;
				previous = -1;
				bucket = hashCode % this.buckets.Length;
				for (int i = this.buckets[bucket]; i >= 0; i = this.entries[i].next)
				{
					ref var entry = ref this.entries[i];
					if (entry.hashCode == hashCode && equalityComparer.Equals(entry.key, key))
						return i;

					previous = i;
				}
			}

			bucket = -1;
			previous = -1;
			return -1;
		}

		/// <summary>
		/// With entry &gt;= 0 the caller has already found the slot, and the value is replaced in
		/// place. Otherwise the key is looked up, and option decides what happens on an existing
		/// key: overwrite, throw, or return false (None). Both checks run before anything changes,
		/// so a rejected value leaves the table untouched.
		/// </summary>
		private bool Set(PdfName key, PdfBasicObject value, SetOptions option, int entry)
		{
			AssertModifiable();
			AssertMember(value);

			if (entry >= 0)
			{
				ref var en = ref this.entries[entry];
				// If the stored key has no name and the incoming key does, the incoming key
				// replaces it. Lookups compare through the comparer, so the slot stays in its
				// bucket.
				if (!en.key.HasName() && key.HasName())
					this.entries[entry].key = key;

				this.Set(entry, en.value, value);
				return true;
			}

			if (this.buckets == null)
				Initialize(0);

			int hashCode = equalityComparer.GetHashCode(key) & int.MaxValue;
			int targetBucket = hashCode % this.buckets.Length;

			for (int i = this.buckets[targetBucket]; i >= 0; i = this.entries[i].next)
			{
				ref var en = ref this.entries[i];
				if (en.hashCode == hashCode && equalityComparer.Equals(en.key, key))
				{
					switch (option)
					{
						case SetOptions.OverwriteExisting:
							this.Set(i, en.value, value);
							return true;
						case SetOptions.ThrowOnExisting:
							throw new ArgumentException("Key with the same name already exists in the dictionary.", "key");
						default:
							return false;
					}
				}
			}

			// A freed slot is reused first. Example: removing index 2 while freeList is -1 sets
			// freeList to 2, and the next insert takes slot 2 and restores freeList to the stored
			// next, -1.
			int index;
			if (this.freeCount > 0)
			{
				index = this.freeList;
				this.freeList = this.entries[index].next;
				--this.freeCount;
			}
			else
			{
				if (this.count == this.entries.Length)
				{
					// The bucket is recomputed after growing because the modulus changed. For
					// example, hash 10 goes to bucket 1 of 3 but to 10 % newLength after Resize.
					this.Resize();
					targetBucket = hashCode % this.buckets.Length;
				}
				index = this.count;
				++this.count;
			}

			// The new entry becomes the head of its bucket chain, linking to the previous head.
			this.entries[index] = new Entry()
			{
				hashCode = hashCode,
				next = this.buckets[targetBucket],
				key = key,
				value = value
			};

			this.buckets[targetBucket] = index;

			// The new value is attached to this dictionary as its content source before Modified
			// is raised.
			SetContentSource(value);
			this.Modified();

			return true;
		}

		/// <summary>
		/// Replaces the value of a live slot without touching the hash or chain. The old value must
		/// pass AssertModifiable before it is dropped.
		/// </summary>
		private void Set(int entry, PdfBasicObject oldValue, PdfBasicObject newValue)
		{
			this.AssertModifiable(oldValue);
			this.entries[entry].value = newValue;

			SetContentSource(newValue);
			this.Modified();
		}



		private protected override IEnumerator<PdfBasicObject> AllObjects_Enumerator(bool skipModifiable) => GetEnumerator();

		public PdfDictionary Clone(Func<PdfIndirectObject, PdfBasicObject> indirectObjectClone)
		{
			return CloneCore(indirectObjectClone, null);
		}

		internal PdfDictionary CloneCore(Func<PdfIndirectObject, PdfBasicObject> indirectObjectClone,
			Func<PdfName, bool>? copyPredicate)
		{
			// Without a filter the result will hold exactly Count entries, so it is presized; with
			// a filter the final size is unknown.
			var dict = copyPredicate == null
				? new PdfDictionary(Count) // NOTE: PdfDictionary size usually doesn't change when cloning.
				: new PdfDictionary();

			for (int i = 0; i < this.count; i++)
			{
				ref var entry = ref this.entries[i];
				if (entry.hashCode >= 0)
				{
					if (copyPredicate == null || copyPredicate(entry.key))
						dict.Add(entry.key, dict.CloneObjectValue(entry.value, indirectObjectClone));
				}
			}

			dict.SetContentSourceForValues();

			return dict;
		}

		public PdfDictionary Clone(bool shallowIndirect)
		{
			// shallowIndirect keeps the same indirect objects; otherwise
			// CreateIndirectObjectCloneMapping supplies the mapping for them.
			Func<PdfIndirectObject, PdfBasicObject> indirectObjectMapping = shallowIndirect
				? (o) => o
				: CreateIndirectObjectCloneMapping();

			return Clone(indirectObjectMapping);
		}

		private protected override PdfBasicContainer CloneCore(Func<PdfIndirectObject, PdfBasicObject> indirectObjectMapping)
		{
			return Clone(indirectObjectMapping);
		}

		private protected override void CopyFromCore([NotNull] PdfBasicObject original)
		{
			base.CopyFromCore(original);

			// The base copy runs first; a stream original is then rejected, since a bare
			// dictionary cannot hold a stream's state.
			if (original.ObjectType == PdfBasicObjectType.Stream)
				throw new ArgumentException("Object type is incompatible.", nameof(original));
		}

		public bool TryGetValue(PdfName key, out PdfBasicObject value)
		{
			if (this.Find(key) is int i and >= 0)
			{
				value = this.entries[i].value;
				return true;
			}

			// On a miss, value is PdfBasicObject.Null rather than null, matching the indexer.
			value = PdfBasicObject.Null;
			return false;
		}

		internal void Add(PdfDictionaryEntry entry)
		{
			Add(entry.Key, entry.Value);
		}

		/// <summary>
		/// Throws ArgumentException if the key already exists, and ArgumentNullException for a null
		/// key.
		/// </summary>
		public void Add(PdfName key, PdfBasicObject value)
		{
			Set(key ?? throw new ArgumentNullException(nameof(key)), value, SetOptions.ThrowOnExisting, -1);
		}

		/// <summary>
		/// Walks the bucket chain itself so that the matching entry's predecessor is known for
		/// unlinking.
		/// </summary>
		public bool Remove(PdfName key)
		{
			Guard.NotNull(key, nameof(key));

			if (this.buckets != null)
			{
				int hashCode = equalityComparer.GetHashCode(key) & int.MaxValue;
				int bucket = hashCode % this.buckets.Length;
				int previous = -1;
				for (int i = this.buckets[bucket]; i >= 0; i = this.entries[i].next)
				{
					ref var entry = ref this.entries[i];
					if (entry.hashCode == hashCode && equalityComparer.Equals(entry.key, key))
					{
						this.Remove(ref entry, bucket, i, previous);
						return true;
					}

					previous = i;
				}
			}

			return false;
		}

		/// <summary>
		/// Both the dictionary and the outgoing value must be modifiable. The slot is unlinked from
		/// its chain, marked free with hashCode -1, cleared so the key and value can be collected,
		/// and pushed onto the free list. Its index does not move, so loops over entries by index
		/// stay valid.
		/// </summary>
		private void Remove(ref Entry entry, int bucket, int index, int previous)
		{
			AssertModifiable();
			AssertModifiable(entry.value);

			if (previous < 0)
				this.buckets[bucket] = entry.next;
			else
				this.entries[previous].next = entry.next;

			entry.hashCode = -1;
			entry.next = this.freeList;
			entry.key = null!;
			entry.value = null!;
			this.freeList = index;
			++this.freeCount;

			this.Modified();
		}

		/// <summary>
		/// Every live value is checked before anything is cleared, so a failing assertion leaves
		/// the dictionary unchanged. An already empty dictionary raises no Modified.
		/// </summary>
		public void Clear()
		{
			AssertModifiable();

			if (this.count > 0)
			{
				for (int i = 0; i < this.count; ++i)
				{
					ref var entry = ref this.entries[i];
					if (entry.hashCode >= 0)
						AssertModifiable(entry.value);
				}

				for (int i = 0; i < this.buckets.Length; ++i)
					this.buckets[i] = -1;

				// Only the used range is cleared, and the arrays keep their size for later
				// inserts.
				Array.Clear(this.entries, 0, this.count);
				this.freeList = -1;
				this.count = 0;
				this.freeCount = 0;

				this.Modified();
			}
		}

		public bool ContainsKey(PdfName key)
		{
			return Find(key) is >= 0;
		}

		/// <summary>
		/// A null argument returns false. Otherwise it scans live slots linearly and compares
		/// values with the default equality comparer.
		/// </summary>
		private bool ContainsValue(PdfBasicObject value)
		{
			if (value == null)
				return false;

			var c = EqualityComparer<PdfBasicObject>.Default;
			for (int i = 0; i < this.count; i++)
			{
				ref var entry = ref this.entries[i];
				if (entry.hashCode >= 0 && c.Equals(entry.value, value))
					return true;
			}

			return false;
		}

		/// <summary>
		/// onEntry turns each live key and value into the target element type, which lets
		/// PdfDictionaryEntry, KeyValuePair, DictionaryEntry, key-only and value-only copies share
		/// this loop. Example: an array of length 5 with index 3 and Count 3 leaves room for 2, so
		/// it throws.
		/// </summary>
		internal void CopyTo<T>(T[] array, int index, Func<PdfName, PdfBasicObject, T> onEntry)
		{
			Guard.NotNull(array, nameof(array));

			if (index < 0 || index > array.Length)
				throw new ArgumentOutOfRangeException(nameof(index), index, "Value is less than 0.");

			if (array.Length - index < this.Count)
				throw new ArgumentException("Destination array is too small.", nameof(array));

			for (int i = 0; i < this.count; ++i)
			{
				ref var entry = ref this.entries[i];
				if (entry.hashCode >= 0)
					array[index++] = onEntry(entry.key, entry.value);
			}
		}

		/// <summary>
		/// Returns the struct enumerator, which avoids boxing in foreach; the projection is used
		/// only by the non-generic IEnumerator.Current.
		/// </summary>
		public Enumerator GetEnumerator() => new(this, (key, value) => new PdfDictionaryEntry(key, value));

		public override string ToString()
		{
			// The output has the form {Dictionary...}. When a Type name exists it adds Type=, then
			// Subtype= or, if there is no subtype, AS=. Without a type it adds only the count, so
			// three untyped entries give "{Dictionary3}".
			var sb = new StringBuilder("{Dictionary");

			PdfName? type = GetTypeName();
			if (type != null)
			{
				sb.Append(KeyType.Name).Append('=').Append(type);

				PdfName? subtype = GetSubtype();
				if (subtype != null)
				{
					sb.Append(' ').Append(KeySubtype.Name).Append('=').Append(subtype);
				}
				else
				{
					PdfName? key = GetAppearanceState(); // AS key
					if (key != null)
						sb.Append(' ').Append(KeyAS.Name).Append('=').Append(key);
				}
			}
			else
			{
				sb.Append(Count);
			}

			sb.Append('}');

			return sb.ToString();
		}

		/// <summary>
		/// Checks rank and lower bound first. The element type then picks the projection, and any
		/// other array is cast to object[] and filled with PdfDictionaryEntry values.
		/// </summary>
		private protected override void CopyToCore(Array array, int index)
		{
			if (array != null)
			{
				if (array.Rank != 1)
					throw new ArgumentException("Multidimensional arrays are not supported.", nameof(array));

				if (array.GetLowerBound(0) != 0)
					throw new ArgumentException("Arrays with non-zero lower bound are not supported.", nameof(array));
			}

			if (array is PdfDictionaryEntry[] entriesArray)
				CopyTo(entriesArray, index, (key, value) => new PdfDictionaryEntry(key, value));
			else if (array is KeyValuePair<PdfName, PdfBasicObject>[] kvpArray)
				CopyTo(kvpArray, index, (key, value) => new KeyValuePair<PdfName, PdfBasicObject>(key, value));
			else if (array is DictionaryEntry[] dictEntryArray)
				CopyTo(dictEntryArray, index, (key, value) => new DictionaryEntry(key, value));
			else
				CopyTo((object[])array!, index, (key, value) => new PdfDictionaryEntry(key, value));
		}

		private protected override IEnumerator CollectionEnumerator() => GetEnumerator();

		/// <summary>
		/// Typed read driven by key.ReadFlags. A missing or null entry returns null unless
		/// Required, in which case it throws. An indirect value is unwrapped, with Direct
		/// forbidding it and Indirect requiring it. The result must match key.TypeCheck; if it does
		/// not, the repair below may run.
		/// </summary>
		internal PdfBasicObject? Get(PdfKey key)
		{
			var itemKey = key.Name;
			var flags = key.ReadFlags;

			int entryIndex = FindEntry(itemKey, out _, out _);
			if (entryIndex >= 0)
			{
				// A copy of the slot, so writes meant to persist go through
				// this.entries[entryIndex].
				var entry = this.entries[entryIndex];

				// Normalize name.
				if (!entry.key.HasName())
					this.entries[entryIndex].key = itemKey;

				PdfBasicObject? value = entry.value;
				if (value.IsNull())
				{
					if ((flags & PdfObjectFlags.Required) == PdfObjectFlags.Required)
						throw new InvalidPdfDictionaryEntryException("Required entry is null.", key, this, value);

					return null;
				}

				if (value.IsIndirect())
				{
					if ((flags & PdfObjectFlags.Direct) == PdfObjectFlags.Direct)
						throw new InvalidPdfDictionaryEntryException("Entry must be a direct object.", key, this, value);

					// A reference to an indirect object holding null counts the same as a missing
					// value.
					var indirectValue = ((PdfIndirectObject)value).Value;
					if (indirectValue.IsNull())
					{
						if ((flags & PdfObjectFlags.Required) == PdfObjectFlags.Required)
							throw new InvalidPdfDictionaryEntryException("Required entry is null.", key, this, value);

						return null;
					}

					value = indirectValue;
				}
				else if ((flags & PdfObjectFlags.Indirect) == PdfObjectFlags.Indirect)
				{
					throw new InvalidPdfDictionaryEntryException("Entry must be an indirect object.", key, this, value);
				}

				if (!key.TypeCheck.IsFlagSet(value.ObjectType))
				{
					bool throwInvalidType = true;

					// Fix the invalid PDF if possible.
					var source = ((PdfBasicCollection)this.contentSource)?.Document?.Parser?.Reader.GetDataSource();
					if (source != null && source.IsArrayRange() && source.GetArrayRange().GetOptions().RepairInvalidEntries)
					{
						// A stream found where a dictionary is allowed is turned into a copy of
						// the stream's dictionary without its Length entry. The copy keeps the
						// same indirect objects.
						if (value.ObjectType == PdfBasicObjectType.Stream && key.TypeCheck.IsFlagSet(PdfBasicObjectType.Dictionary))
						{
							var stream = (PdfStream)value;
							var entryLen = stream.Dictionary.CloneCore(o => o, e => e != PdfStream.KeyLength);

							value = entryLen;
							// If nothing remains and the key is optional, the entry is removed
							// inside an EnterCompatibilityMode scope and null is returned.
							if (entryLen.Count == 0 && !flags.IsFlagSet(PdfObjectFlags.Required))
							{
								using (EnterCompatibilityMode())
								{
									value = null;
									Remove(entry.key);
								}
							}
							else if (flags.IsFlagSet(PdfObjectFlags.Indirect))
							{
								// For a key that must be indirect, the stored value is already an
								// indirect object (the Indirect check above ensures it). Its
								// contents are swapped from the stream to the new dictionary, so
								// every reference to that indirect object sees the change.
								var parentIndirect = stream.GetIndirect();

								using (parentIndirect.EnterCompatibilityMode())
								{
									parentIndirect.Value = value;
								}
							}
							else
							{
								// Convert value to indirect non-stream object since we can't write a non-stream object as an indirect stream.
								this.entries[entryIndex].value = PdfIndirectObject.Create(value);
							}

							throwInvalidType = false;
						}
						else if (!flags.IsFlagSet(PdfObjectFlags.Required))
						{
							using (EnterCompatibilityMode())
							{
								value = null;
								Remove(entry.key);
								throwInvalidType = false;
							}
						}
					}

					if (throwInvalidType)
						throw new InvalidPdfDictionaryEntryException(ErrorMessages.InvalidEntryType(key.TypeCheck.ToTypeNames()), key, this, value);
				}

				return value;
			}

			if ((flags & PdfObjectFlags.Required) == PdfObjectFlags.Required)
				throw new InvalidPdfDictionaryEntryException("Required entry is missing.", key, this, null);

			return null;
		}

		/// <summary>
		/// Typed write driven by key.WriteFlags. A null value, or an indirect object holding null,
		/// removes the entry unless the key is Required, which throws. Type checks use the indirect
		/// object's contents for indirect values. The lookup is done once, and its slot, bucket and
		/// predecessor are reused by the removal or overwrite below.
		/// </summary>
		internal void Set(PdfKey key, PdfBasicObject? value)
		{
			var itemKey = key.Name;
			var flags = key.WriteFlags;

			int entryIndex = FindEntry(itemKey, out int bucket, out int previous);

			if (value == null || value.IsNull())
			{
				if ((flags & PdfObjectFlags.Required) == PdfObjectFlags.Required)
					throw new InvalidPdfDictionaryEntryException("Required entry can't be null.", key, this, value);
				else if (entryIndex >= 0)
					this.Remove(ref this.entries[entryIndex], bucket, entryIndex, previous);
			}
			else if (value.IsIndirect())
			{
				if ((flags & PdfObjectFlags.Direct) == PdfObjectFlags.Direct)
					throw new InvalidPdfDictionaryEntryException("Entry must be a direct object.", key, this, value);

				var indirectValue = ((PdfIndirectObject)value).Value;
				if (indirectValue.IsNull())
				{
					if ((flags & PdfObjectFlags.Required) == PdfObjectFlags.Required)
						throw new InvalidPdfDictionaryEntryException("Required entry can't be null.", key, this, value);
					else if (entryIndex >= 0)
						this.Remove(ref this.entries[entryIndex], bucket, entryIndex, previous);
				}
				else
				{
					if (!key.TypeCheck.IsFlagSet(indirectValue.ObjectType))
						throw new InvalidPdfDictionaryEntryException(ErrorMessages.InvalidIndirectEntryType(key.TypeCheck.ToTypeNames()), key, this, value);

					Set(itemKey, value, SetOptions.OverwriteExisting, entryIndex);
				}
			}
			else
			{
				if (!key.TypeCheck.IsFlagSet(value.ObjectType))
					throw new InvalidPdfDictionaryEntryException(ErrorMessages.InvalidDirectEntryType(key.TypeCheck.ToTypeNames()), key, this, value);

				// Streams are always stored indirectly, as are values whose key carries the
				// Indirect flag.
				if ((flags & PdfObjectFlags.Indirect) == PdfObjectFlags.Indirect || value.ObjectType == PdfBasicObjectType.Stream)
				{
					// The stream is converted to indirect because the stream can only be written as indirect object.
					if (value.IsContainer() && ((PdfBasicContainer)value).indirectObject is { } containerParentIndirect && containerParentIndirect.IsIndirect())
					{
						Set(itemKey, containerParentIndirect, SetOptions.OverwriteExisting, entryIndex);
					}
					else if (entryIndex >= 0 && (flags & PdfObjectFlags.SetExistingIndirect) == PdfObjectFlags.SetExistingIndirect)
					{
						var existingValue = this.entries[entryIndex].value;
						if (existingValue.IsIndirect())
						{
							((PdfIndirectObject)existingValue).Value = value;
						}
						else
						{
							Set(itemKey, PdfIndirectObject.Create(value), SetOptions.OverwriteExisting, entryIndex);
						}
					}
					else
					{
						Set(itemKey, PdfIndirectObject.Create(value), SetOptions.OverwriteExisting, entryIndex);
					}
				}
				else
				{
					Set(itemKey, value, SetOptions.OverwriteExisting, entryIndex);
				}
			}
		}



		/// <summary>
		/// Returns the entry's indirect object, creating one and storing it in place if the value
		/// was direct. The key is expected to be present, because the found index is used without a
		/// check.
		/// </summary>
		internal PdfIndirectObject? GetIndirect(PdfName key)
		{
			Debug.Assert(key != null);

			int entryIndex = this.FindEntry(key, out _, out _);
			var entry = this.entries[entryIndex].value;

			if (entry.IsIndirect())
				return (PdfIndirectObject)entry;

			var indirect = PdfIndirectObject.Create();

			// The empty wrapper is stored first and filled afterwards.
			Set(key, indirect, SetOptions.OverwriteExisting, entryIndex);
			indirect.Value = entry;
			return indirect;
		}



		/// <summary>
		/// Finds the first live entry that holds exactly this container by reference and replaces
		/// it with a new indirect object wrapping it. The content source is set on both the
		/// indirect-as-container and the indirect-as-object. Returns null if no entry holds the
		/// container.
		/// </summary>
		internal override PdfIndirectObject? SetIndirect(PdfBasicContainer container)
		{
			PdfIndirectObject? indirect = null;

			for (int i = 0; i < this.count; i++)
			{
				ref var entry = ref this.entries[i];
				if (entry.hashCode >= 0 && ReferenceEquals(entry.value, container))
				{
					AssertModifiable(container);

					indirect = PdfIndirectObject.Create(container);
					SetContentSource((PdfBasicContainer)indirect);

					this.entries[i].value = indirect;
					SetContentSource((PdfBasicObject)indirect);

					this.Modified();

					break;
				}
			}

			return indirect;
		}

		/// <summary>
		/// Reads each key through the indexer, so missing keys yield Null and are skipped; each
		/// container found becomes its own content source.
		/// </summary>
		internal void EnsureTransferredIfIndirect(IEnumerable<PdfName> keys)
		{
			foreach (var key in keys)
			{
				if (this[key] is PdfBasicContainer container)
					container.SetContentSourceToSelf();
			}
		}

		/// <summary>
		/// Safe to call while looping by index, because Remove only marks a slot free and never
		/// moves entries. Returns how many entries were removed.
		/// </summary>
		private protected override int RemoveAll(Predicate<PdfBasicObject> predicate)
		{
			int count = 0;

			for (int i = 0; i < this.count; ++i)
			{
				ref var entry = ref this.entries[i];
				if (entry.hashCode >= 0 && predicate(entry.value))
				{
					this.Remove(entry.key);
					++count;
				}
			}

			return count;
		}



		/// <summary>
		/// Applies func to each live value. A returned value that differs by reference replaces the
		/// entry and is not descended into. An unchanged collection is recursed into and its change
		/// count is added. The total counts both direct and nested replacements.
		/// </summary>
		internal override int ForEachRecursive(Func<PdfBasicObject, PdfBasicObject> func, bool modifyIfModifiable)
		{
			int thisChangedCount = 0;
			int childrenChangedCount = 0;

			for (int i = 0; i < this.count; ++i)
			{
				ref var entry = ref this.entries[i];
				if (entry.hashCode >= 0)
				{
					PdfBasicObject oldValue, newValue;

					oldValue = entry.value;
					newValue = func(oldValue);

					if (!ReferenceEquals(newValue, oldValue))
					{
						this.entries[i].value = newValue;
						++thisChangedCount;

						continue;
					}

					if (oldValue is PdfBasicCollection collection)
						childrenChangedCount += collection.ForEachRecursive(func, modifyIfModifiable);
				}
			}

			// Replaced values are attached to this dictionary only when modifyIfModifiable is set
			// and something here changed.
			if (modifyIfModifiable && thisChangedCount > 0)
				this.SetContentSourceForValues();

			return thisChangedCount + childrenChangedCount;
		}



		/// <summary>
		/// Replaces indirect values with direct copies of their values,
		/// or, if a target is given, adds direct copies of all values to the target.
		/// </summary>
		internal void InlineIndirectValues(PdfDictionary? target)
		{
			for (int i = 0; i < this.count; ++i)
			{
				var entry = this.entries[i];

				if (entry.hashCode >= 0)
				{
					var item = entry.value;

					if (item.IsIndirect())
					{
						// A container is cloned with shallow indirect handling, so any indirect
						// objects nested inside it remain references.
						item = ((PdfIndirectObject)item).Value;

						if (item.IsContainer())
							item = ((PdfBasicContainer)item).Clone(true);

						if (item.ObjectType == PdfBasicObjectType.Stream)
							item = PdfIndirectObject.Create(item); // NOTE: Stream can't be set as direct value.

						// With no target, the entry is replaced in place through the slot
						// overload; with a target, the copy is added there, and Add throws if the
						// target already has the key.
						if (target == null)
							Set(i, entry.value, item);
						else
							target.Add(entry.key, item);
					}
					else if (target != null)
					{
						target.Add(entry.key, item.IsContainer() ? ((PdfBasicContainer)item).Clone(true) : item);
					}
				}
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		bool IDictionary.IsFixedSize => IsReadOnly;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		ICollection<PdfName> IDictionary<PdfName, PdfBasicObject>.Keys => Keys;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		ICollection<PdfBasicObject> IDictionary<PdfName, PdfBasicObject>.Values => Values;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		ICollection IDictionary.Keys => Keys;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		ICollection IDictionary.Values => Values;

		/// <summary>
		/// Keys and values are cast, so a key that is not a PdfName or a value that is not a
		/// PdfBasicObject throws InvalidCastException.
		/// </summary>
		object? IDictionary.this[object key]
		{
			get => this[(PdfName)key];
			set => this[(PdfName)key] = (PdfBasicObject)value!;
		}

		IEnumerator<PdfDictionaryEntry> IEnumerable<PdfDictionaryEntry>.GetEnumerator() => GetEnumerator();

		void ICollection<KeyValuePair<PdfName, PdfBasicObject>>.Add(KeyValuePair<PdfName, PdfBasicObject> item)
		{
			Add(new PdfDictionaryEntry(item.Key, item.Value));
		}

		/// <summary>
		/// Removes only when the stored value equals item.Value under default equality; a value
		/// mismatch leaves the entry and returns false.
		/// </summary>
		bool ICollection<KeyValuePair<PdfName, PdfBasicObject>>.Remove(KeyValuePair<PdfName, PdfBasicObject> item)
		{
			int i = Find(item.Key);
			if (i < 0 || !EqualityComparer<PdfBasicObject>.Default.Equals(this.entries[i].value, item.Value))
				return false;

			return Remove(item.Key);
		}

		bool ICollection<KeyValuePair<PdfName, PdfBasicObject>>.Contains(KeyValuePair<PdfName, PdfBasicObject> item)
		{
			int i = Find(item.Key);
			return i >= 0 && EqualityComparer<PdfBasicObject>.Default.Equals(this.entries[i].value, item.Value);
		}

		void ICollection<KeyValuePair<PdfName, PdfBasicObject>>.CopyTo(KeyValuePair<PdfName, PdfBasicObject>[] array, int arrayIndex)
		{
			CopyTo(array, arrayIndex, (key, value) => new KeyValuePair<PdfName, PdfBasicObject>(key, value));
		}

		IEnumerator<KeyValuePair<PdfName, PdfBasicObject>> IEnumerable<KeyValuePair<PdfName, PdfBasicObject>>.GetEnumerator()
		{
			return new Enumerator(this, (key, value) => new KeyValuePair<PdfName, PdfBasicObject>(key, value));
		}

		void IDictionary.Add(object key, object? value)
		{
			Add((PdfName)key, (PdfBasicObject)value!);
		}

		void IDictionary.Remove(object key)
		{
			Remove((PdfName)key);
		}

		/// <summary>
		/// Non-PdfName keys return false instead of throwing.
		/// </summary>
		bool IDictionary.Contains(object key)
		{
			if (key is not PdfName name)
				return false;

			return ContainsKey(name);
		}

		IDictionaryEnumerator IDictionary.GetEnumerator()
		{
			return new Enumerator(this, (key, value) => new DictionaryEntry(key, value));
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		IEnumerable<PdfName> IReadOnlyDictionary<PdfName, PdfBasicObject>.Keys => Keys;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		IEnumerable<PdfBasicObject> IReadOnlyDictionary<PdfName, PdfBasicObject>.Values => Values;

		#endregion

		/// <summary>
		/// Gives the table the same equality and hash as PdfName's own.
		/// </summary>
		private sealed class NameComparer : IEqualityComparer<PdfName>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public static readonly NameComparer Instance = new NameComparer();

			private NameComparer()
			{
			}

			public bool Equals(PdfName? x, PdfName? y) => x!.Equals(y);

			public int GetHashCode(PdfName obj) => obj.GetHashCode();
		}

		/// <summary>
		/// One enumerator serves several interfaces. The typed Current properties build the pair
		/// from the cached key and value, while the non-generic Current uses the projection
		/// supplied by whoever created it.
		/// </summary>
		public struct Enumerator : IEnumerator<PdfDictionaryEntry>, IEnumerator<KeyValuePair<PdfName, PdfBasicObject>>,
			IDictionaryEnumerator, IEnumerator<PdfBasicObject>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly PdfDictionary dictionary;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly Func<PdfName, PdfBasicObject, object> projection;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly int version;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private int index;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private PdfName key;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private PdfBasicObject value;

			internal Enumerator(PdfDictionary dictionary, Func<PdfName, PdfBasicObject, object> projection)
			{
				this.dictionary = dictionary;
				this.projection = projection;
				// Captured so that MoveNext and Reset can detect a change made after the
				// enumerator was created.
				this.version = dictionary.GetVersion();
				this.index = 0;
				this.key = null!;
				this.value = null!;
			}

			public PdfDictionaryEntry Current => new PdfDictionaryEntry(this.key, this.value);

			public bool MoveNext()
			{
				if (this.version != this.dictionary.GetVersion())
					throw new InvalidOperationException("The dictionary was modified during enumeration.");

				// Comparing as unsigned lets one test cover the finished state, where index is
				// count + 1. Free slots are skipped.
				while ((uint)this.index < (uint)this.dictionary.count)
				{
					ref var entry = ref this.dictionary.entries[this.index++];
					if (entry.hashCode >= 0)
					{
						this.key = entry.key;
						this.value = entry.value;
						return true;
					}
				}

				// count + 1 marks a finished enumeration, which AssertInRange uses to tell it
				// apart from the not-started state at 0.
				this.index = this.dictionary.count + 1;
				this.key = null!;
				this.value = null!;
				return false;
			}

			public void Dispose()
			{
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			KeyValuePair<PdfName, PdfBasicObject> IEnumerator<KeyValuePair<PdfName, PdfBasicObject>>.Current => new KeyValuePair<PdfName, PdfBasicObject>(this.key, this.value);

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			DictionaryEntry IDictionaryEnumerator.Entry
			{
				get
				{
					AssertInRange();
					return new DictionaryEntry(this.key, this.value);
				}
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			object IDictionaryEnumerator.Key
			{
				get
				{
					AssertInRange();
					return this.key;
				}
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			object? IDictionaryEnumerator.Value
			{
				get
				{
					AssertInRange();
					return this.value;
				}
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			object IEnumerator.Current
			{
				get
				{
					AssertInRange();
					return this.projection(this.key, this.value);
				}
			}

			/// <summary>
			/// Unlike the non-generic members, this Current does not check whether enumeration is
			/// in range.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			PdfBasicObject IEnumerator<PdfBasicObject>.Current => this.value;

			private void AssertInRange()
			{
				if (this.index == 0 || this.index == this.dictionary.count + 1)
					throw new InvalidOperationException("Enumeration has either not started or has already finished.");
			}

			/// <summary>
			/// Throws if the dictionary changed since creation, because the captured version is not
			/// refreshed; otherwise it returns to the not-started state.
			/// </summary>
			internal void Reset()
			{
				if (this.version != this.dictionary.GetVersion())
					throw new InvalidOperationException("The dictionary was modified during enumeration.");

				this.index = 0;
				this.key = null!;
				this.value = null!;
			}

			void IEnumerator.Reset()
			{
				Reset();
			}
		}

		/// <summary>
		/// A live read-only view over the dictionary's keys. Count and enumeration go through the
		/// dictionary, and every mutator throws NotSupportedException.
		/// </summary>
		[DebuggerDisplay("Count = {Count}")]
		public sealed class KeyCollection : ICollection<PdfName>, ICollection, IReadOnlyCollection<PdfName>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly PdfDictionary dictionary;

			internal KeyCollection(PdfDictionary dictionary)
			{
				this.dictionary = dictionary;
			}

			public int Count => this.dictionary.Count;

			public void CopyTo(PdfName[] array, int arrayIndex)
			{
				this.dictionary.CopyTo(array, arrayIndex, (key, value) => key);
			}

			public Enumerator GetEnumerator() => new Enumerator(this.dictionary);

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			bool ICollection<PdfName>.IsReadOnly => this.dictionary.IsReadOnly;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			bool ICollection.IsSynchronized => false;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			object ICollection.SyncRoot => ((ICollection)this.dictionary).SyncRoot;

			bool ICollection<PdfName>.Contains(PdfName item) => this.dictionary.ContainsKey(item);

			void ICollection.CopyTo(Array array, int arrayIndex)
			{
				if (array != null)
				{
					if (array.Rank != 1)
						throw new ArgumentException("Multidimensional arrays are not supported.", nameof(array));

					if (array.GetLowerBound(0) != 0)
						throw new ArgumentException("Arrays with non-zero lower bound are not supported.", nameof(array));
				}

				// A PdfName[] is filled directly; any other array must be castable to object[].
				if (array is PdfName[] names)
				{
					this.dictionary.CopyTo(names, arrayIndex, (key, value) => key);
					return;
				}

				this.dictionary.CopyTo((object[])array!, arrayIndex, (key, value) => key);
			}

			IEnumerator<PdfName> IEnumerable<PdfName>.GetEnumerator() => GetEnumerator();

			IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

			void ICollection<PdfName>.Add(PdfName item) => throw new NotSupportedException("The collection is read-only.");

			bool ICollection<PdfName>.Remove(PdfName item) => throw new NotSupportedException("The collection is read-only.");

			void ICollection<PdfName>.Clear() => throw new NotSupportedException("The collection is read-only.");

			/// <summary>
			/// Same slot walk and version check as the dictionary enumerator, but it yields only
			/// keys.
			/// </summary>
			public struct Enumerator : IEnumerator<PdfName>
			{
				[DebuggerBrowsable(DebuggerBrowsableState.Never)]
				private readonly PdfDictionary dictionary;
				[DebuggerBrowsable(DebuggerBrowsableState.Never)]
				private readonly int version;
				[DebuggerBrowsable(DebuggerBrowsableState.Never)]
				private int index;
				[DebuggerBrowsable(DebuggerBrowsableState.Never)]
				private PdfName current;

				internal Enumerator(PdfDictionary dictionary)
				{
					this.dictionary = dictionary;
					this.version = dictionary.GetVersion();
					this.index = 0;
					this.current = null!;
				}

				public PdfName Current => this.current;

				public bool MoveNext()
				{
					if (this.version != this.dictionary.GetVersion())
						throw new InvalidOperationException("The dictionary was modified during enumeration.");

					while ((uint)this.index < (uint)this.dictionary.count)
					{
						ref var entry = ref this.dictionary.entries[this.index++];
						if (entry.hashCode >= 0)
						{
							this.current = entry.key;
							return true;
						}
					}

					// Past the end, index is set to count + 1 so the non-generic Current can tell
					// finished from not started.
					this.index = this.dictionary.count + 1;
					this.current = null!;
					return false;
				}

				public void Dispose()
				{
				}

				[DebuggerBrowsable(DebuggerBrowsableState.Never)]
				object IEnumerator.Current
				{
					get
					{
						if (this.index == 0 || this.index == this.dictionary.count + 1)
							throw new InvalidOperationException("Enumeration has either not started or has already finished.");

						return this.current;
					}
				}

				void IEnumerator.Reset()
				{
					if (this.version != this.dictionary.GetVersion())
						throw new InvalidOperationException("The dictionary was modified during enumeration.");

					this.index = 0;
					this.current = null!;
				}
			}
		}

		/// <summary>
		/// A live read-only view over the values. Contains compares with default equality by a
		/// linear scan, and mutators throw NotSupportedException.
		/// </summary>
		[DebuggerDisplay("Count = {Count}")]
		public sealed class ValueCollection : ICollection<PdfBasicObject>, ICollection, IReadOnlyCollection<PdfBasicObject>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly PdfDictionary dictionary;

			internal ValueCollection(PdfDictionary dictionary)
			{
				this.dictionary = dictionary;
			}

			public int Count => this.dictionary.Count;

			public void CopyTo(PdfBasicObject[] array, int arrayIndex)
			{
				this.dictionary.CopyTo(array, arrayIndex, (key, value) => value);
			}

			public Enumerator GetEnumerator() => new Enumerator(this.dictionary);

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			bool ICollection<PdfBasicObject>.IsReadOnly => this.dictionary.IsReadOnly;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			bool ICollection.IsSynchronized => false;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			object ICollection.SyncRoot => ((ICollection)this.dictionary).SyncRoot;

			bool ICollection<PdfBasicObject>.Contains(PdfBasicObject item) => this.dictionary.ContainsValue(item);

			void ICollection.CopyTo(Array array, int arrayIndex)
			{
				if (array != null)
				{
					if (array.Rank != 1)
						throw new ArgumentException("Multidimensional arrays are not supported.", nameof(array));

					if (array.GetLowerBound(0) != 0)
						throw new ArgumentException("Arrays with non-zero lower bound are not supported.", nameof(array));
				}

				// A PdfBasicObject[] is filled directly; any other array must be castable to
				// object[].
				if (array is PdfBasicObject[] objects)
				{
					this.dictionary.CopyTo(objects, arrayIndex, (key, value) => value);
					return;
				}

				this.dictionary.CopyTo((object[])array!, arrayIndex, (key, value) => value);
			}

			IEnumerator<PdfBasicObject> IEnumerable<PdfBasicObject>.GetEnumerator() => GetEnumerator();

			IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

			void ICollection<PdfBasicObject>.Add(PdfBasicObject item) => throw new NotSupportedException("The collection is read-only.");

			bool ICollection<PdfBasicObject>.Remove(PdfBasicObject item) => throw new NotSupportedException("The collection is read-only.");

			void ICollection<PdfBasicObject>.Clear() => throw new NotSupportedException("The collection is read-only.");

			/// <summary>
			/// Yields only values, with the same version check and end marker as the key
			/// enumerator.
			/// </summary>
			public struct Enumerator : IEnumerator<PdfBasicObject>
			{
				[DebuggerBrowsable(DebuggerBrowsableState.Never)]
				private readonly PdfDictionary dictionary;
				[DebuggerBrowsable(DebuggerBrowsableState.Never)]
				private readonly int version;
				[DebuggerBrowsable(DebuggerBrowsableState.Never)]
				private int index;
				[DebuggerBrowsable(DebuggerBrowsableState.Never)]
				private PdfBasicObject current;

				internal Enumerator(PdfDictionary dictionary)
				{
					this.dictionary = dictionary;
					this.version = dictionary.GetVersion();
					this.index = 0;
					this.current = null!;
				}

				public PdfBasicObject Current => this.current;

				public bool MoveNext()
				{
					if (this.version != this.dictionary.GetVersion())
						throw new InvalidOperationException("The dictionary was modified during enumeration.");

					while ((uint)this.index < (uint)this.dictionary.count)
					{
						ref var entry = ref this.dictionary.entries[this.index++];
						if (entry.hashCode >= 0)
						{
							this.current = entry.value;
							return true;
						}
					}

					this.index = this.dictionary.count + 1;
					this.current = null!;
					return false;
				}

				public void Dispose()
				{
				}

				[DebuggerBrowsable(DebuggerBrowsableState.Never)]
				object IEnumerator.Current
				{
					get
					{
						if (this.index == 0 || this.index == this.dictionary.count + 1)
							throw new InvalidOperationException("Enumeration has either not started or has already finished.");

						return this.current;
					}
				}

				void IEnumerator.Reset()
				{
					if (this.version != this.dictionary.GetVersion())
						throw new InvalidOperationException("The dictionary was modified during enumeration.");

					this.index = 0;
					this.current = null!;
				}
			}
		}

		/// <summary>
		/// Tells Set what to do when the key already exists: None returns false, OverwriteExisting
		/// replaces the value, ThrowOnExisting throws.
		/// </summary>
		private enum SetOptions : byte
		{
			None = 0,
			OverwriteExisting = 1,
			ThrowOnExisting = 2,
		}

		/// <summary>
		/// hashCode is the masked hash for a live slot, or -1 for a free one. next links a live
		/// slot to the next entry in its bucket chain, or a free slot to the next free slot, with
		/// -1 ending either list.
		/// </summary>
		private struct Entry
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public int hashCode;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public int next;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public PdfName key;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public PdfBasicObject value;
		}
	}
}
