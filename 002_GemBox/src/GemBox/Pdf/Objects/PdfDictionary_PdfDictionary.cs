using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

// ReSharper disable once CheckNamespace
namespace GemBox.Pdf.Objects
{
    /// <summary>
    /// Represents a <b>dictionary</b> object as specified in <i>PDF 32000-1:2008, 7.3.7 Dictionary Objects</i>.
    /// <para>You can use the <see cref="M:PdfDictionary.Create">factory methods</see> (or their indirect equivalents) to create new instances,
    /// and use standard <see cref="T:PdfDictionary">dictionary properties and methods</see> to read/modify the object's content.</para>
    /// </summary>
    [DebuggerTypeProxy(typeof(PdfDictionaryDebugView))]
    public sealed partial class PdfDictionary : PdfBasicCollection, IEnumerable<PdfDictionaryEntry>, // Public.
        IDictionary<PdfName, PdfBasicObject>, ICollection<KeyValuePair<PdfName, PdfBasicObject>>, IEnumerable<KeyValuePair<PdfName, PdfBasicObject>>, IDictionary, ICollection, // Backwards compatibility.
        IReadOnlyDictionary<PdfName, PdfBasicObject>, IReadOnlyCollection<KeyValuePair<PdfName, PdfBasicObject>> // Internal.
    {
        private sealed partial class KeyComparer2 : IEqualityComparer<PdfName>
        {
            /// <summary>
            /// The single comparer instance is built once in the static constructor and shared
            /// through KeyComparer by every dictionary.
            /// </summary>
            static KeyComparer2()
            {
                Instance2 = new KeyComparer2();
            }

            private KeyComparer2()
            {
            }

            /// <summary>
            /// Equality and hashing defer to PdfName itself, so two names that compare equal must
            /// hash equal for lookups to find them.
            /// </summary>
            public bool Equals(PdfName x, PdfName y) => x.Equals(y);

            public int GetHashCode(PdfName name) => name.GetHashCode();
        }

        private PdfDictionary()
            : this(0)
        {
        }

        private PdfDictionary(int capacity)
        {
            Initialize(capacity);
        }

        static PdfDictionary()
        {
            // The shared empty dictionary is made deep at type initialization, before any caller
            // can reach it through Empty2.
            Empty2 = CreateEmpty();
            // These rules describe the Type, Subtype and alternate-name entries as optional names,
            // and ToString and SetTypeName read and write through them.
            TypeRule = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898305750), PdfObjectType.Name, 27, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional);
            SubtypeRule = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898128978), PdfObjectType.Name, 27, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional);
            AltNameRule = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898417265), PdfObjectType.Name, 27, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional);
            KeyComparer = PdfDictionary.KeyComparer2.Instance2;
        }

        /// <summary>
        /// MakeDeep runs before the instance is published, so the shared empty object is in its
        /// final state the first time anyone sees it.
        /// </summary>
        private static PdfDictionary CreateEmpty()
        {
            PdfDictionary dictionary = new PdfDictionary();
            dictionary.MakeDeep();
            return dictionary;
        }

        /// <summary>
        /// Creates a new empty <b>dictionary</b> object that is <b>serializable</b> and <b>initially direct</b>.
        /// </summary>
        /// <returns> A new empty <b>dictionary</b> object that is <b>serializable</b> and <b>initially direct</b>. </returns>
        public static PdfDictionary Create() => new PdfDictionary();

        /// <summary>
        /// The dictionary is created direct and then wrapped, so it comes back already owned by a
        /// new indirect object.
        /// </summary>
        internal static PdfDictionary CreateIndirect(int capacity)
        {
            PdfDictionary dictionary = Create(capacity);
            PdfIndirectObject.Create(dictionary);
            return dictionary;
        }

        /// <summary>
        /// Creates a new empty <b>dictionary</b> object that is <b>serializable</b> and <b>initially direct</b>,
        /// and that has the specified <paramref name="capacity"/>.
        /// </summary>
        /// <param name="capacity"> The number of entries that the dictionary can initially store. </param>
        /// <returns>
        /// A new empty <b>dictionary</b> object that is <b>serializable</b> and <b>initially direct</b>,
        /// and that has the specified <paramref name="capacity"/>.
        /// </returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// The value of <paramref name="capacity"/> is <b>less than 0</b>.
        /// </exception>
        public static PdfDictionary Create(int capacity)
        {
            // A negative capacity is rejected here, before any table is sized; zero is allowed and
            // gives the minimum table.
            if (capacity < 0)
                throw new ArgumentOutOfRangeException(PdfResourceStrings.ResolveString(1898128960), capacity, PdfResourceStrings.ResolveString(1898171492));

            return new PdfDictionary(capacity);
        }

        /// <summary>
        /// Creates a new <b>dictionary</b> object that is <b>serializable</b> and <b>initially direct</b>,
        /// and that contains entries from a specified collection.
        /// </summary>
        /// <param name="collection"> The collection of entries to add to the dictionary. </param>
        /// <returns>
        /// A new <b>dictionary</b> object that is <b>serializable</b> and <b>initially direct</b>,
        /// and that contains entries from a specified collection.
        /// </returns>
        /// <exception cref="ArgumentNullException"> <i>collection</i> is <b>null</b>. </exception>
        public static PdfDictionary Create(IEnumerable<PdfDictionaryEntry> collection)
        {
            PdfArgumentChecks.ThrowIfNull(collection, PdfResourceStrings.ResolveString(1898439882));

            PdfDictionary result;
            // When the source is another PdfDictionary, its slot array is walked directly and
            // slots whose hashCode is negative are skipped as freed.
            if (collection is PdfDictionary source)
            {
                result = new PdfDictionary(source.Count);

                for (int i = 0; i < source.usedSlots; i++)
                {
                    var entry = source.entries[i];
                    if (entry.hashCode >= 0)
                        result.Add(entry.key, entry.value);
                }
            }
            else if (collection is ICollection<PdfDictionaryEntry> sourceCollection)
            {
                // Knowing the source count lets the table be sized once up front instead of
                // growing while entries are added.
                result = new PdfDictionary(sourceCollection.Count);

                foreach (var item in sourceCollection)
                    result.Add(item.Key, item.Value);
            }
            else
            {
                result = new PdfDictionary();

                foreach (var item in collection)
                    result.Add(item.Key, item.Value);
            }

            // Every Add bumped the ref count; resetting it makes the new dictionary start from a
            // fresh version, as if it had been built untouched.
            result.ResetRefCount();
            return result;
        }

        /// <summary>
        /// Creates a new <b>dictionary</b> object that is <b>serializable</b> and <b>initially direct</b>,
        /// and that contains entries from a specified array of entries.
        /// </summary>
        /// <param name="collection"> The array of entries to add to the dictionary. </param>
        /// <returns>
        /// A new <b>dictionary</b> object that is <b>serializable</b> and <b>initially direct</b>,
        /// and that contains entries from a specified array of entries.
        /// </returns>
        /// <exception cref="ArgumentNullException"> <i>collection</i> is <b>null</b>. </exception>
        public static PdfDictionary Create(params PdfDictionaryEntry[] collection) => Create((IEnumerable<PdfDictionaryEntry>)collection);

        public override PdfBasicObjectType ObjectType => PdfBasicObjectType.Dictionary;

        /// <summary>
        /// Gets the <see cref="T:PdfStream">stream</see> object that contains this dictionary,
        /// or <b>null</b> when the dictionary does not belong to a stream.
        /// </summary>
        public PdfStream Stream
        {
            get
            {
                var parent = Parent;
                if (parent == null)
                    return null;

                if (parent.ObjectType == PdfBasicObjectType.Stream)
                    return (PdfStream)parent;

                return null;
            }
        }

        internal PdfStream AsStream()
        {
            return (PdfStream)Parent;
        }

        /// <summary>
        /// The stream is returned in place of the dictionary when the dictionary is a stream's own
        /// dictionary, since the stream is the object that owns it.
        /// </summary>
        internal PdfBasicContainer GetContainer()
        {
            var parent = Parent;
            if (parent == null)
                return this;

            if (parent.ObjectType == PdfBasicObjectType.Stream)
                return parent;

            return this;
        }

        internal bool IsStream()
        {
            var parent = Parent;
            if (parent == null)
                return false;

            if (parent.ObjectType == PdfBasicObjectType.Stream)
                return true;

            return false;
        }

        /// <summary>
        /// Gets the number of entries contained in this dictionary.
        /// </summary>
        public int Count => usedSlots - freeCount;

        private protected override int CountItems() => Count; // Backwards compatibility.

        internal void SetTypeName(PdfName name)
        {
            SetEntry(TypeRule, name);
        }

        /// <summary>
        /// Gets a collection containing the keys in this dictionary.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public KeyCollection Keys
        {
            // The key view is created lazily and cached; it reads the live table and holds no copy
            // of its own.
            get
            {
                if (keysView == null)
                    keysView = new KeyCollection(this);

                return keysView;
            }
        }

        /// <summary>
        /// Gets a collection containing the values in this dictionary.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ValueCollection Values
        {
            get
            {
                if (valuesView == null)
                    valuesView = new ValueCollection(this);

                return valuesView;
            }
        }

        /// <summary>
        /// Gets or sets the value associated with the <b>PDF name</b> key.
        /// </summary>
        /// <param name="key">
        /// The <b>PDF name</b> of the value to get or set.</param>
        /// <returns>
        /// The value associated with the specified <b>PDF name</b> key if the key is found;
        /// otherwise, <see cref="PdfBasicObject.Null">Null</see> value.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <i>key</i> is <b>null</b>.
        /// </exception>
        public PdfBasicObject this[PdfName key]
        {
            get
            {
                // A missing key gives PdfBasicObject.Null rather than an exception, so callers
                // cannot tell a missing key from one explicitly set to Null.
                int index = FindEntry(key);
                if (index < 0)
                    return PdfBasicObject.Null;

                return entries[index].value;
            }

            set
            {
                // The setter overwrites silently, unlike Add, which throws on a duplicate key.
                TryInsert(key ?? throw new ArgumentNullException(PdfResourceStrings.ResolveString(1898129019)), value, InsertMode.OverwriteExisting, -1);
            }
        }

        /// <summary>
        /// Buckets hold entry indices with -1 meaning empty; entries and buckets always share the
        /// same length.
        /// </summary>
        private void Initialize(int capacity)
        {
            int size = HashSizing.GetCapacity(capacity);
            buckets = new int[size];
            for (int i = 0; i < buckets.Length; i++)
                buckets[i] = -1;
            entries = new PdfDictionary.HashEntry[size];
            freeListHead = -1;
        }

        private void Resize()
        {
            // Growth is based on usedSlots, so freed slots still count; Resize is reached only
            // when the free list is empty and every slot is in use.
            Resize(HashSizing.GetExpandedCapacity(usedSlots), false);
        }

        private void Resize(int newSize, bool rehash)
        {
            var newBuckets = new int[newSize];
            for (int i = 0; i < newBuckets.Length; i++)
                newBuckets[i] = -1;

            PdfDictionary.HashEntry[] newEntries = new PdfDictionary.HashEntry[newSize];
            // Entries keep their slot indices when copied, so the free list and the chain links
            // stay valid; only the bucket heads are rebuilt.
            Array.Copy(entries, 0, newEntries, 0, usedSlots);

            if (rehash)
            {
                for (int i = 0; i < usedSlots; i++)
                {
                    // In rehash mode, freed slots (hashCode -1) keep their marker and are not
                    // given a hash code.
                    if (newEntries[i].hashCode != -1)
                        newEntries[i].hashCode = KeyComparer.GetHashCode(newEntries[i].key) & int.MaxValue;
                }
            }

            // Assign existing values from the old hashtable, and insert them into the respective buckets of the new hashtable.
            for (int i = 0; i < usedSlots; i++)
            {
                // Every live entry is threaded back onto the head of its new bucket, so chain
                // order within a bucket may reverse.
                if (newEntries[i].hashCode >= 0)
                {
                    // The hash code is already masked non-negative, so the modulo gives a valid
                    // bucket. For example, hash 23 with size 7 lands in bucket 2.
                    int bucket = newEntries[i].hashCode % newSize;
                    newEntries[i].next = newBuckets[bucket];
                    newBuckets[bucket] = i;
                }
            }

            buckets = newBuckets;
            entries = newEntries;
        }

        private int FindEntry(PdfName key)
        {
            PdfArgumentChecks.ThrowIfNull(key, PdfResourceStrings.ResolveString(1898127597));
            return FindEntry(key, out int _, out int _);
        }

        /// <param name="key">The key of the item to find.</param>
        /// <param name="bucket">The number of the bucket which would contain the item with this key (regardless of whether such an item actually exists or not).</param>
        /// <param name="previous">The number of the entry containing the next item in the bucket's linked list preceding the item with this key, or -1 if such doesn't exist.</param>
        /// <returns>The number of the entry containing the item with the specified key, or -1 if such doesn't exist.</returns>
        private int FindEntry(PdfName key, out int bucket, out int previous)
        {
            // A null bucket array means the table has never been initialized; the method then
            // reports not found with bucket and previous both -1.
            if (buckets != null)
            {
                // Masking with int.MaxValue clears the sign bit, so stored hash codes are always 0
                // or greater and -1 can safely mark a free slot.
                int hashCode = KeyComparer.GetHashCode(key) & int.MaxValue;
                previous = -1;

                for (int i = buckets[bucket = (hashCode % buckets.Length)]; i >= 0; i = entries[i].next)
                {
                    PdfDictionary.HashEntry entry = entries[i];
                    if (entry.hashCode == hashCode && KeyComparer.Equals(entry.key, key))
                        return i;

                    // The predecessor is tracked so that a removal can unlink the entry from a
                    // singly linked chain without searching again.
                    previous = i;
                }
            }

            bucket = -1;
            previous = -1;
            return -1;
        }

        /// <summary>
        /// An entryIndex of 0 or more means the caller already found the slot, so the hash search
        /// is skipped and the value is replaced in place.
        /// </summary>
        private bool TryInsert(PdfName key, PdfBasicObject value, PdfDictionary.InsertMode mode, int entryIndex)
        {
            // Writability is checked and the value is validated as a child before anything
            // changes, so a rejected value, such as a direct stream, leaves the table untouched.
            CheckWritable();
            AddChild(value);

            if (entryIndex >= 0)
            {
                var existing = entries[entryIndex];

                // A predefined key instance replaces a non-predefined one that compares equal, so
                // the stored key converges on the shared name object.
                if (!existing.key.IsPredefined() && key.IsPredefined())
                    entries[entryIndex].key = key;

                ReplaceValue(entryIndex, existing.value, value);
                return true;
            }

            if (buckets == null)
                Initialize(0);

            int hashCode = KeyComparer.GetHashCode(key) & int.MaxValue;
            int bucket = hashCode % buckets.Length;

            for (entryIndex = buckets[bucket]; entryIndex >= 0; entryIndex = entries[entryIndex].next)
            {
                var entry = entries[entryIndex];

                if (entry.hashCode == hashCode && KeyComparer.Equals(entry.key, key))
                {
                    switch (mode)
                    {
                        case InsertMode.OverwriteExisting:
                            ReplaceValue(entryIndex, entry.value, value);
                            return true;

                        case InsertMode.ThrowOnExisting:
                            throw new ArgumentException(PdfResourceStrings.ResolveString(1898129006), PdfResourceStrings.ResolveString(1898129061));

                        default:
                            return false;
                    }
                }
            }

            int index;
            // Freed slots are reused before the used area grows, so slot order does not follow
            // insertion order once something has been removed.
            if (freeCount > 0)
            {
                index = freeListHead;
                freeListHead = entries[index].next;

                --freeCount;
            }
            else
            {
                if (usedSlots == entries.Length)
                {
                    Resize();
                    // After a resize the bucket count has changed, so the bucket must be computed
                    // again from the same hash code before the entry is linked.
                    bucket = hashCode % buckets.Length;
                }
                index = usedSlots;
                ++usedSlots;
            }

            entries[index] = new PdfDictionary.HashEntry { hashCode = hashCode, next = buckets[bucket], key = key, value = value };
            buckets[bucket] = index;
            SetParentIfContainer(value);
            // Every structural change bumps the ref count, and the enumerators compare against it
            // to detect modification.
            IncrementRefCount();
            return true;
        }

        private void ReplaceValue(int index, PdfBasicObject oldValue, PdfBasicObject newValue)
        {
            // The old value is detached before the new one is attached, so a container moving
            // between entries never ends up with two parents.
            ClearParentIfContainer(oldValue);
            entries[index].value = newValue;
            SetParentIfContainer(newValue);
            IncrementRefCount();
        }

        private protected override IEnumerator<PdfBasicObject> GetObjectEnumerator(bool flag) => GetEnumerator();

        /// <summary>
        /// Creates a copy of this <b>dictionary</b> object.
        /// The copy is <b>clone</b> of the original.
        /// </summary>
        /// <param name="indirectObjectClone">
        /// An function for cloning the indirect objects.
        /// Return <c>x =&gt; x</c> for a <b>shallow</b> and <c>x =&gt; x.Clone()</c> for a <b>deep</b> clone.
        /// </param>
        /// <returns> A copy of this <b>dictionary</b> object. </returns>
        public PdfDictionary Clone(Func<PdfIndirectObject, PdfBasicObject> indirectObjectClone) => CloneInternal(indirectObjectClone, null);

        internal PdfDictionary CloneInternal(Func<PdfIndirectObject, PdfBasicObject> indirectObjectClone, Func<PdfName, bool> keyFilter)
        {
            // With a filter, the final count is unknown, so the clone starts at default capacity
            // instead of Count.
            PdfDictionary clone = keyFilter == null ? new PdfDictionary(Count) : new PdfDictionary();
            for (int i = 0; i < usedSlots; i++)
            {
                var entry = entries[i];
                if (entry.hashCode >= 0)
                {
                    if (keyFilter == null || keyFilter(entry.key))
                        clone.Add(entry.key, clone.CloneObject(entry.value, indirectObjectClone));
                }
            }

            clone.ResetRefCount();
            return clone;
        }

        /// <summary>
        /// Creates a copy of this <b>dictionary</b> object, and optionally uses the same <see cref="T:PdfIndirectObject">indirect objects</see> as the original.
        /// The copy is <b>clone</b> of the original.
        /// </summary>
        /// <param name="shallowIndirect"> Whether to use the same <see cref="T:PdfIndirectObject">indirect objects</see> as the original. </param>
        /// <returns>
        /// A copy of this <see cref="T:PdfDictionary">dictionary</see> object,
        /// and optionally uses the same <see cref="T:PdfIndirectObject">indirect objects</see> as the original.
        /// </returns>
        public PdfDictionary Clone(bool shallowIndirect) => Clone(!shallowIndirect ? PdfBasicContainer.CreateIndirectCloneFunc() : (PdfIndirectObject indirect) => indirect);

        private protected override PdfBasicContainer CloneCore(Func<PdfIndirectObject, PdfBasicObject> indirectObjectClone) => Clone(indirectObjectClone); // Covariant overload.

        private protected override void AddChild([System.Diagnostics.CodeAnalysis.NotNull] PdfBasicObject child)
        {
            // The base check runs first; a stream may never be a direct value, so streams must be
            // stored through an indirect object.
            base.AddChild(child);
            if (child.ObjectType == PdfBasicObjectType.Stream)
                throw new ArgumentException(PdfResourceStrings.ResolveString(1898127934), PdfResourceStrings.ResolveString(1898129112));
        }

        /// <summary>
        /// Gets the value associated with the <b>PDF name</b> key,
        /// or <see cref="PdfBasicObject.Null">Null</see> object if the operation failed.
        /// </summary>
        /// <param name="key"> The <b>PDF name</b> of the value to get. </param>
        /// <param name="value">
        /// When this method returns, contains the value associated with the specified <b>PDF name</b> key,
        /// if the key is found; otherwise, the <see cref="PdfBasicObject.Null">Null</see> object.
        /// </param>
        /// <returns> <b>true</b> when the dictionary contains a value associated to the specified key; otherwise, <b>false</b>. </returns>
        public bool TryGetValue(PdfName key, out PdfBasicObject value)
        {
            int index = FindEntry(key);
            if (index >= 0)
            {
                value = entries[index].value;
                return true;
            }
            else
            {
                value = PdfBasicObject.Null;
                return false;
            }
        }

        internal void AddEntry(PdfDictionaryEntry entry)
        {
            Add(entry.Key, entry.Value);
        }

        /// <summary>
        /// Adds the specified <b>PDF name</b> key and value to the dictionary.
        /// </summary>
        /// <param name="key"> The PDF key of the value to add. </param>
        /// <param name="value"> The value of the <b>PDF name</b> key to add. </param>
        /// <exception cref="ArgumentNullException"> The value of <paramref name="key"/> is <b>null</b>. </exception>
        public void Add(PdfName key, PdfBasicObject value)
        {
            TryInsert(key ?? throw new ArgumentNullException(PdfResourceStrings.ResolveString(1898129107)), value, InsertMode.ThrowOnExisting, -1);
        }

        /// <summary>
        /// Removes the value with the specified <b>PDF name</b> key from the dictionary.
        /// </summary>
        /// <param name="key"> The <b>PDF name</b> of the value that should be removed. </param>
        /// <returns>
        /// <b>true</b> when the value with the specified <see cref="PdfName">PDF name</see> key was found
        /// and successfully removed; otherwise, it returns <b>false</b>.
        /// </returns>
        /// <exception cref="ArgumentNullException"> <i>key</i> is <b>null</b>. </exception>
        public bool Remove(PdfName key)
        {
            PdfArgumentChecks.ThrowIfNull(key, PdfResourceStrings.ResolveString(1898127597));

            if (buckets != null)
            {
                int index;
                int hashCode = KeyComparer.GetHashCode(key) & int.MaxValue;
                int bucket = hashCode % buckets.Length;

                int previous = -1;
                index = buckets[bucket];
                while (index >= 0)
                {
                    ref PdfDictionary.HashEntry entry = ref entries[index];
                    if (entry.hashCode == hashCode && KeyComparer.Equals(entry.key, key))
                    {
                        RemoveEntry(ref entry, bucket, index, previous);
                        return true;
                    }

                    previous = index;
                    index = entry.next;
                }
            }

            return false;
        }

        private void RemoveEntry(ref PdfDictionary.HashEntry entry, int bucket, int index, int previous)
        {
            CheckWritable();

            var value = entry.value;
            ClearParentIfContainer(value);

            if (previous < 0)
            {
                buckets[bucket] = entry.next;
            }
            else
            {
                entries[previous].next = entry.next;
            }

            entry.hashCode = -1;
            entry.next = freeListHead;
            entry.key = null;
            entry.value = null;
            freeListHead = index;
            freeCount++;

            IncrementRefCount();
        }

        /// <summary>
        /// Removes all the entries from this dictionary.
        /// </summary>
        public void Clear()
        {
            CheckWritable();

            if (usedSlots > 0)
            {
                for (int i = 0; i < usedSlots; i++)
                {
                    var entry = entries[i];

                    if (entry.hashCode >= 0)
                        ClearParentIfContainer(entry.value);
                }

                for (int i = 0; i < buckets.Length; i++)
                    buckets[i] = -1;
                Array.Clear(entries, 0, usedSlots);
                freeListHead = -1;
                usedSlots = 0;
                freeCount = 0;
                IncrementRefCount();
            }
        }

        /// <summary>
        /// Determines whether the dictionary contains the specified <b>PDF name</b> key.
        /// </summary>
        /// <param name="key"> The <b>PDF name</b> key to locate in the dictionary. </param>
        /// <returns> <b>true</b> when the dictionary contains the specified <b>PDF name</b> key; otherwise, <b>false</b>. </returns>
        public bool ContainsKey(PdfName key) => FindEntry(key) >= 0;

        private bool ContainsValue(PdfBasicObject value)
        {
            if (value == null)
            {
                return false;
            }

            var comparer = System.Collections.Generic.EqualityComparer<PdfBasicObject>.Default;
            for (int i = 0; i < usedSlots; i++)
            {
                var entry = entries[i];
                if (entry.hashCode >= 0 && comparer.Equals(entry.value, value))
                    return true;
            }

            return false;
        }

        internal void CopyEntriesTo<T>(T[] array, int arrayIndex, Func<PdfName, PdfBasicObject, T> selector)
        {
            PdfArgumentChecks.ThrowIfNull(array, PdfResourceStrings.ResolveString(1898331848));
            // The unsigned cast rejects negative indices as well, and an index equal to the array
            // length is allowed when the dictionary is empty.
            if ((uint)arrayIndex > (uint)array.Length)
                throw new ArgumentOutOfRangeException(PdfResourceStrings.ResolveString(1898129094), 0, PdfResourceStrings.ResolveString(1898171492));
            if (array.Length - arrayIndex < Count)
                throw new ArgumentException(PdfResourceStrings.ResolveString(1898148224), PdfResourceStrings.ResolveString(1898129145));

            for (int i = 0; i < usedSlots; i++)
            {
                var entry = entries[i];
                if (entry.hashCode >= 0)
                {
                    array[arrayIndex++] = selector(entry.key, entry.value);
                }
            }
        }

        /// <summary>
        /// Returns an enumerator that iterates through the entries of this dictionary.
        /// </summary>
        /// <returns> An enumerator that iterates through the entries of a <see cref="PdfDictionary">dictionary</see> object. </returns>
        public Enumerator GetEnumerator() => new Enumerator(this, (key, value) => new PdfDictionaryEntry(key, value));

        /// <summary>
        /// Returns a <b>string</b> that represents the current object.
        /// </summary>
        /// <returns> A <b>string</b> that represents the current object. </returns>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder(PdfResourceStrings.ResolveString(1898129132));

            PdfName type = GetTypeName();
            if (type != null)
            {
                builder.Append(TypeRule.GetPdfName()).Append('=').Append(type);

                var subtype = GetSubtypeName();
                if (subtype != null)
                    builder.Append(' ').Append(SubtypeRule.GetPdfName()).Append('=').Append(subtype);
                else
                {
                    var altName = GetAltName();
                    if (altName != null)
                        builder.Append(' ').Append(AltNameRule.GetPdfName()).Append('=').Append(altName);
                }
            }
            else
                builder.Append(Count);

            builder.Append(PdfResourceStrings.ResolveString(1898129125));
            return builder.ToString();
        }

        private protected override void CopyItemsTo(Array array, int index) // Backwards compatibility.
        {
            if (array != null)
            {
                if (array.Rank != 1)
                    throw new ArgumentException(PdfResourceStrings.ResolveString(1898127591), PdfResourceStrings.ResolveString(1898129182));
                if (array.GetLowerBound(0) != 0)
                    throw new ArgumentException(PdfResourceStrings.ResolveString(1898127699), PdfResourceStrings.ResolveString(1898129169));
            }

            switch (array)
            {
                // Ordered from most specific to most generic.
                case PdfDictionaryEntry[] entryArray:
                    CopyEntriesTo(entryArray, index, (key, value) => new PdfDictionaryEntry(key, value));
                    break;

                case KeyValuePair<PdfName, PdfBasicObject>[] pairArray:
                    CopyEntriesTo(pairArray, index, (key, value) => new KeyValuePair<PdfName, PdfBasicObject>(key, value));
                    break;

                case DictionaryEntry[] dictionaryEntryArray:
                    CopyEntriesTo(dictionaryEntryArray, index, (key, value) => new DictionaryEntry(key, value));
                    break;

                default:
                    // Any other one-dimensional array is cast to object[]; an array of an
                    // unrelated element type makes that cast throw InvalidCastException.
                    CopyEntriesTo((object[])array, index, (key, value) => (object)new PdfDictionaryEntry(key, value));
                    break;
            }
        }

        private protected override IEnumerator GetItemEnumerator() => GetEnumerator(); // Backwards compatibility.

        internal PdfBasicObject GetEntry(PdfPropertyInfo info)
        {
            PdfName name = info.GetPdfName();
            PdfEntryRequirement requirement = info.GetFirst();

            int index = FindEntry(name, out int _, out int _);
            if (index >= 0)
            {
                var entry = entries[index];

                // A lookup with a rule's predefined name swaps the stored key for that name, so
                // later lookups compare against the shared instance.
                if (!entry.key.IsPredefined())
                    entries[index].key = name;

                var value = entry.value;

                // Entries with a null value are treated as missing.
                if (value.IsNull())
                {
                    // Mandatory entries are required.
                    if (PdfObjectExtensions3.HasFlag(requirement, PdfEntryRequirement.Required))
                        throw new InvalidPdfDictionaryEntryException(PdfResourceStrings.ResolveString(1898129156), info, this, value);

                    return null;
                }

                // An indirect value is checked against Direct and then replaced by its target, so
                // the type check below looks at the resolved object.
                if (value.IsIndirect())
                {
                    // Object should not be an indirect object.
                    if (PdfObjectExtensions3.HasFlag(requirement, PdfEntryRequirement.Direct))
                        throw new InvalidPdfDictionaryEntryException(PdfResourceStrings.ResolveString(1898129186), info, this, value);

                    var target = ((PdfIndirectObject)value).Value;
                    if (target.IsNull())
                    {
                        // Mandatory entries are required.
                        if (PdfObjectExtensions3.HasFlag(requirement, PdfEntryRequirement.Required))
                            throw new InvalidPdfDictionaryEntryException(PdfResourceStrings.ResolveString(1898129267), info, this, value);
                        else
                            return null;
                    }
                    else
                        value = target;
                }
                else if (PdfObjectExtensions3.HasFlag(requirement, PdfEntryRequirement.Indirect))
                    throw new InvalidPdfDictionaryEntryException(PdfResourceStrings.ResolveString(1898129324), info, this, value);

                // Check object type.
                if (!PdfObjectExtensions3.HasType(info.GetSource(), value.ObjectType))
                {
                    bool invalid = true;

                    // Type mismatches are forgiven only when the owning document was loaded with
                    // RelaxedParsing; otherwise the mismatch throws below.
                    var context = ContainingDictionary?.State?.Owner?.Document.GetDocumentContext();
                    if (context != null && context.HasContext() && context.GetContext().GetLoadOptions().RelaxedParsing)
                    {
                        // Under relaxed parsing, a stream where a dictionary is expected is turned
                        // into a copy of its dictionary without the stream-specific entries.
                        if (value.ObjectType == PdfBasicObjectType.Stream && PdfObjectExtensions3.HasType(info.GetSource(), PdfBasicObjectType.Dictionary))
                        {
                            var stream = (PdfStream)value;
                            PdfDictionary dictionary = stream.Dictionary.CloneInternal(
                                obj => obj,
                                key => !PdfStream.GetStreamEntryInfos().Any(streamEntry => streamEntry.GetPdfName().Equals(key)));
                            value = dictionary;

                            // An empty result on an optional entry removes the entry altogether
                            // and returns null.
                            if (dictionary.Count == 0 && !PdfObjectExtensions3.HasFlag(requirement, PdfEntryRequirement.Required))
                            {
                                // BeginUpdate wraps the removal so that the change made during a
                                // read is grouped as one update.
                                using (BeginUpdate())
                                {
                                    value = null;
                                    Remove(entry.key);
                                }
                            }
                            else if (PdfObjectExtensions3.HasFlag(requirement, PdfEntryRequirement.Indirect))
                            {
                                // For an entry that must be indirect, the stream's existing
                                // indirect object is made to point at the new dictionary, so other
                                // references to it see the change.
                                var indirectObject = stream.GetIndirect();
                                using (indirectObject.BeginUpdate())
                                    indirectObject.Value = value;
                            }
                            else
                                entries[index].value = PdfIndirectObject.Create(value);

                            invalid = false;
                        }
                        else if (!PdfObjectExtensions3.HasFlag(requirement, PdfEntryRequirement.Required))
                        {
                            using (BeginUpdate())
                            {
                                // Optional entries of a wrong type are removed in relaxed mode.
                                value = null;
                                // Optional entries of the wrong type are dropped instead of
                                // failing the read.
                                Remove(entry.key);
                                invalid = false;
                            }
                        }
                    }

                    if (invalid)
                        throw new InvalidPdfDictionaryEntryException(PdfExceptionMessages.FormatItem2(PdfObjectExtensions3.GetTypeName(info.GetSource())), info, this, value);
                }

                return value;
            }
            else if (PdfObjectExtensions3.HasFlag(requirement, PdfEntryRequirement.Required))
                throw new InvalidPdfDictionaryEntryException(PdfResourceStrings.ResolveString(1898129401), info, this, null);

            return null; // Optional, and not found.
        }

        internal void SetEntry(PdfPropertyInfo info, PdfBasicObject value)
        {
            var name = info.GetPdfName();
            PdfEntryRequirement requirement = info.GetSecond();

            int index = FindEntry(name, out int bucket, out int previous);

            // Setting null or Null removes the entry, and that is forbidden for Required rules.
            if (value == null || value.IsNull())
            {
                if (PdfObjectExtensions3.HasFlag(requirement, PdfEntryRequirement.Required))
                {
                    throw new InvalidPdfDictionaryEntryException(PdfResourceStrings.ResolveString(1898128404), info, this, value);
                }

                if (index >= 0)
                {
                    RemoveEntry(ref entries[index], bucket, index, previous);
                }
            }
            else if (value.IsIndirect())
            {
                if (PdfObjectExtensions3.HasFlag(requirement, PdfEntryRequirement.Direct))
                {
                    throw new InvalidPdfDictionaryEntryException(PdfResourceStrings.ResolveString(1898128477), info, this, value);
                }

                // An indirect reference to Null is treated as a removal; otherwise the type check
                // applies to the target and not to the wrapper.
                var target = ((PdfIndirectObject)value).Value;
                if (target.IsNull())
                {
                    if (PdfObjectExtensions3.HasFlag(requirement, PdfEntryRequirement.Required))
                    {
                        throw new InvalidPdfDictionaryEntryException(PdfResourceStrings.ResolveString(1898128485), info, this, value);
                    }

                    if (index >= 0)
                    {
                        RemoveEntry(ref entries[index], bucket, index, previous);
                    }

                    return;
                }

                if (!PdfObjectExtensions3.HasType(info.GetSource(), target.ObjectType))
                {
                    throw new InvalidPdfDictionaryEntryException(PdfExceptionMessages.FormatNode(PdfObjectExtensions3.GetTypeName(info.GetSource())), info, this, value);
                }

                TryInsert(name, value, PdfDictionary.InsertMode.OverwriteExisting, index);
            }
            else
            {
                if (!PdfObjectExtensions3.HasType(info.GetSource(), value.ObjectType))
                {
                    throw new InvalidPdfDictionaryEntryException(PdfExceptionMessages.FormatTarget(PdfObjectExtensions3.GetTypeName(info.GetSource())), info, this, value);
                }

                // Streams are always stored indirectly, whatever the rule says, because AddChild
                // rejects a direct stream.
                if (PdfObjectExtensions3.HasFlag(requirement, PdfEntryRequirement.Indirect) || value.ObjectType == PdfBasicObjectType.Stream)
                {
                    if (value.IsContainer())
                    {
                        var parent = ((PdfBasicContainer)value).Parent;
                        // A container that already has an indirect parent is stored through that
                        // parent, so it is not wrapped a second time.
                        if (parent != null && parent.IsIndirect())
                        {
                            TryInsert(name, parent, PdfDictionary.InsertMode.OverwriteExisting, index);
                            return;
                        }
                    }

                    // With SetExistingIndirect, the existing indirect object is retargeted in
                    // place, which keeps its identity for other referrers.
                    if (index >= 0 && PdfObjectExtensions3.HasFlag(requirement, PdfEntryRequirement.SetExistingIndirect))
                    {
                        var existing = entries[index].value;
                        if (existing.IsIndirect())
                        {
                            ((PdfIndirectObject)existing).Value = value;
                            return;
                        }
                    }

                    TryInsert(name, PdfIndirectObject.Create(value), PdfDictionary.InsertMode.OverwriteExisting, index);
                }
                else
                {
                    TryInsert(name, value, PdfDictionary.InsertMode.OverwriteExisting, index);
                }
            }
        }

        internal PdfIndirectObject GetOrCreateIndirect(PdfName name)
        {
            int index = FindEntry(name, out int _, out int _);
            // The key must already exist: a missing key gives index -1, and indexing entries with
            // it throws.
            var owner = entries[index].value.GetOwningContainer();
            if (owner.IsIndirect())
            {
                return (PdfIndirectObject)owner;
            }

            // The indirect object is inserted first and given its value afterwards, so the owner
            // is detached from this dictionary before being attached to the indirect object.
            var indirect = PdfIndirectObject.Create();
            TryInsert(name, indirect, PdfDictionary.InsertMode.OverwriteExisting, index);
            indirect.Value = owner;
            return indirect;
        }

        internal override PdfIndirectObject MakeIndirect(PdfBasicContainer container)
        {
            PdfIndirectObject indirect = null;
            for (int i = 0; i < usedSlots; i++)
            {
                var entry = entries[i];
                // Only the first slot holding this exact container is converted; it is matched by
                // reference, not by equality.
                if (entry.hashCode >= 0 && ReferenceEquals(entry.value, container))
                {
                    ClearParentIfContainer(container);

                    indirect = PdfIndirectObject.Create(container);
                    PropagateDictionary(indirect);
                    entries[i].value = indirect;
                    SetParentIfContainer(indirect);
                    IncrementRefCount();

                    break;
                }
            }

            return indirect;
        }

        internal void ResetEntries(IEnumerable<PdfName> names)
        {
            foreach (PdfName name in names)
                (this[name] as PdfBasicContainer)?.MakeDeep();
        }

        private protected override int RemoveWhereCore(Predicate<PdfBasicObject> match)
        {
            int removed = 0;
            for (int i = 0; i < usedSlots; i++)
            {
                var entry = entries[i];
                if (entry.hashCode >= 0 && match(entry.value))
                {
                    // Remove only frees the slot and leaves later slots where they are, so the
                    // loop over usedSlots still visits each remaining entry once.
                    Remove(entry.key);
                    removed++;
                }
            }

            return removed;
        }

        internal override int ReplaceObjectsCore(Func<PdfBasicObject, PdfBasicObject> replace, bool resetRefCount) // Backwards compatible.
        {
            int i;
            int replaced = 0;
            int nestedReplaced = 0;

            for (i = 0; i < usedSlots; i++)
            {
                var entry = entries[i];
                if (entry.hashCode >= 0)
                {
                    var oldValue = entry.value;
                    var newValue = replace(oldValue);

                    if (!ReferenceEquals(newValue, oldValue))
                    {
                        // Replacements here write straight into the slot, without changing parents
                        // and without bumping the ref count; the count is reset only when asked.
                        entries[i].value = newValue;
                        replaced++;
                    }
                    else if (oldValue is PdfBasicCollection collection)
                        nestedReplaced += collection.ReplaceObjectsCore(replace, resetRefCount);
                }
            }

            if (resetRefCount && replaced > 0)
                ResetRefCount();

            return replaced + nestedReplaced;
        }

        /// <summary>
        /// A null target means this dictionary inlines its own indirect values in place; otherwise
        /// every entry is copied into the target.
        /// </summary>
        internal void CopyInto(PdfDictionary target)
        {
            for (int i = 0; i < usedSlots; i++)
            {
                var entry = entries[i];
                if (entry.hashCode >= 0)
                {
                    PdfBasicObject value = entry.value;
                    if (value.IsIndirect())
                    {
                        value = ((PdfIndirectObject)value).Value;

                        // Inlined containers are cloned, sharing indirect objects, so the target
                        // does not take over the parent of the original.
                        if (value.IsContainer())
                            value = ((PdfBasicContainer)value).Clone(true);
                        // A stream still has to be indirect, so after unwrapping it is wrapped
                        // again in a new indirect object.
                        if (value.ObjectType == PdfBasicObjectType.Stream)
                            value = PdfIndirectObject.Create(value);

                        if (target == null)
                            ReplaceValue(i, entry.value, value);
                        else
                            target.Add(entry.key, value);
                    }
                    else if (target != null)
                        target.Add(entry.key, value.IsContainer() ? ((PdfBasicContainer)value).Clone(true) : value);
                }
            }
        }

        #region Backwards compatibility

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

        object IDictionary.this[object key]
        {
            get => this[(PdfName)key];
            set => this[(PdfName)key] = (PdfBasicObject)value;
        }

        IEnumerator<PdfDictionaryEntry> IEnumerable<PdfDictionaryEntry>.GetEnumerator() => GetEnumerator();

        void ICollection<KeyValuePair<PdfName, PdfBasicObject>>.Add(KeyValuePair<PdfName, PdfBasicObject> item) => AddEntry(new PdfDictionaryEntry(item.Key, item.Value));

        bool ICollection<KeyValuePair<PdfName, PdfBasicObject>>.Remove(KeyValuePair<PdfName, PdfBasicObject> item)
        {
            int index = FindEntry(item.Key);
            // A pair is removed only when the key and the value both match, following the
            // ICollection contract.
            if (index < 0 || !System.Collections.Generic.EqualityComparer<PdfBasicObject>.Default.Equals(entries[index].value, item.Value))
                return false;

            return Remove(item.Key);
        }

        bool ICollection<KeyValuePair<PdfName, PdfBasicObject>>.Contains(KeyValuePair<PdfName, PdfBasicObject> item)
        {
            int index = FindEntry(item.Key);
            return index >= 0 && System.Collections.Generic.EqualityComparer<PdfBasicObject>.Default.Equals(entries[index].value, item.Value);
        }

        void ICollection<KeyValuePair<PdfName, PdfBasicObject>>.CopyTo(KeyValuePair<PdfName, PdfBasicObject>[] array, int arrayIndex)
            => CopyEntriesTo(array, arrayIndex, (PdfName key, PdfBasicObject value) => new KeyValuePair<PdfName, PdfBasicObject>(key, value));

        IEnumerator<KeyValuePair<PdfName, PdfBasicObject>> IEnumerable<KeyValuePair<PdfName, PdfBasicObject>>.GetEnumerator() => new Enumerator(this, (PdfName key, PdfBasicObject value) => new KeyValuePair<PdfName, PdfBasicObject>(key, value));

        void IDictionary.Add(object key, object value) => Add((PdfName)key, (PdfBasicObject)value);

        void IDictionary.Remove(object key) => Remove((PdfName)key);

        bool IDictionary.Contains(object key)
        {
            if (!(key is PdfName name))
                return false;

            return ContainsKey(name);
        }

        IDictionaryEnumerator IDictionary.GetEnumerator() => new Enumerator(this, (key, value) => new DictionaryEntry(key, value));

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        IEnumerable<PdfName> IReadOnlyDictionary<PdfName, PdfBasicObject>.Keys => Keys;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        IEnumerable<PdfBasicObject> IReadOnlyDictionary<PdfName, PdfBasicObject>.Values => Values;

    #endregion
    }
}
