/*
 * Exposes a PDF name or number tree, stored in a dictionary supplied by an IPdfDictionaryProvider,
 * as an ordered key/value collection. Lookups descend from the root through Kids arrays by binary
 * search on each kid's Limits, then binary search the reached node's flat entries array of
 * alternating keys and values. Every add or removal of an entry first flattens the whole tree into
 * one root node holding all entries, so edits only touch a single sorted array. An empty tree is
 * stored as a null dictionary. A version counter, bumped by each mutation, makes outstanding
 * enumerators throw, and the count is cached and rebuilt by enumeration when unknown.
 */
using GemBox.Pdf.Objects;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace GemBox.Pdf;

/// <summary>
///   Represents a PDF tree.
/// </summary>
[DebuggerDisplay("Count = {" + nameof(Count) + "}")]
internal abstract class PdfTree<TKey, TValue> : PdfCollection<KeyValuePair<TKey, TValue>>
    where TKey : PdfBasicValue
{
    /// <summary>
    /// Owns the root node; it is read on every access, so replacing the provider's dictionary from
    /// outside is seen at once, and setting it to null is how this class empties the tree.
    /// </summary>
    private readonly IPdfDictionaryProvider dictionaryProvider;

    /// <summary>
    /// Incremented by every add, set, remove and clear; enumerators capture it and refuse to
    /// continue once it differs.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int version;

    private protected PdfTree(IPdfDictionaryProvider dictionaryProvider) : base(null)
    {
        this.dictionaryProvider = dictionaryProvider;
    }

    internal sealed override PdfBasicCollection Source => dictionaryProvider.Dictionary;

    internal override PdfDictionary Dictionary => dictionaryProvider.Dictionary;

    /// <summary>
    /// The entries are not one flat array of items, so the array-based plumbing of the base
    /// collection is disabled and every operation is overridden below.
    /// </summary>
    internal sealed override PdfArray Items => throw new NotSupportedException();

    internal sealed override IPdfDictionaryProvider DictionaryProvider => throw new NotSupportedException();

    internal sealed override IPdfArrayProvider ArrayProvider => throw new NotSupportedException();

    internal sealed override bool IsItemsReadOnly => false;

    /// <summary>
    /// Turns the direct object stored after a key into the public value type; used by lookups and
    /// by the enumerator's Current.
    /// </summary>
    private protected abstract TValue ConvertValue(PdfBasicObject value);

    private protected abstract PdfBasicObject ConvertBackValue(TValue? value);

    private protected sealed override bool IsItemsFixedSize => false;

    private protected sealed override bool IsItemsSynchronized => false;

    private protected sealed override object? ItemsSyncRoot => null;

    private protected sealed override int ItemsVersion => version;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal int Version => version;

    /// <summary>
    /// -1 means the count is unknown; it is then computed on first read and afterwards adjusted in
    /// place by adds and removes.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int count = -1;

    private protected sealed override int ItemCount => CountCore;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int CountCore
    {
        get
        {
            if (count == -1)
            {
                // Counting walks every leaf entry pair, so the first Count on a large unflattened
                // tree costs a full traversal.
                int count = 0;

                using var enumerator = GetEnumerator();

                while (enumerator.MoveNext())
                    count++;

                this.count = count;
            }

            return count;
        }
        set => count = value;
    }

    /// <summary>
    /// The getter returns default instead of throwing when the key is absent; the setter overwrites
    /// an existing entry or inserts a new one in sorted position.
    /// </summary>
    public TValue? this[TKey key]
    {
        get
        {
            if (!TryGetValue(key, out var value))
                return default;

            return value;
        }
        [param: DisallowNull]
        set => AddOrSet(key, value, true);
    }

    public bool ContainsKey(TKey key)
    {
        if (key is null)
            throw new ArgumentNullException("key");

        // No root, a cycle in Kids, or a key outside every kid's Limits all end here as "not
        // present".
        if (FindEntries(key) is not { } entries)
            return false;

        return BinarySearchEntries(entries, key, out _);
    }

    public bool TryGetValue(TKey key, [MaybeNullWhen(false)] out TValue value)
    {
        if (key is null)
            throw new ArgumentNullException("key");

        if (FindEntries(key) is { } entries && BinarySearchEntries(entries, key, out int index))
        {
            // Entries alternate key, value, so the value sits just after the key found at the even
            // index.
            value = ConvertValue(entries[index + 1].Direct);

            return true;
        }

        value = default;

        return false;
    }

    private protected sealed override KeyValuePair<TKey, TValue> ConvertItem(PdfBasicObject value)
    {
        throw new NotSupportedException();
    }

    private protected sealed override PdfBasicObject ConvertBackItem(KeyValuePair<TKey, TValue> item)
    {
        throw new NotSupportedException();
    }

    private PdfBasicObject ConvertBack(TValue? value)
    {
        // A null result becomes the PDF null object, so a tree never stores a C# null.
        var convertedValue = ConvertBackValue(value);

        if (convertedValue is not null)
        {
            // Simple values and references are stored as they are; only direct containers need
            // wrapping.
            if (convertedValue.IsValue || convertedValue.IsIndirect)
                return convertedValue;

            var container = (PdfBasicContainer)convertedValue;

            // For a dictionary that backs a stream, the stream itself is what gets referenced.
            if (container.ObjectType == PdfBasicObjectType.Dictionary)
                container = ((PdfDictionary)container).StreamOrSelf;

            // Reuses the container's existing indirect object when it has one, so the tree does
            // not create a second reference to the same object.
            convertedValue = container.Indirect ?? PdfIndirectObject.Create(container);
        }
        else
        {
            convertedValue = PdfBasicObject.Null;
        }

        return convertedValue;
    }

    /// <summary>
    /// Positional access walks the entries in order from the start, so it takes time proportional
    /// to index.
    /// </summary>
    private protected sealed override KeyValuePair<TKey, TValue> GetItem(int index)
    {
        if (index < 0 || index >= CountCore)
            throw new ArgumentOutOfRangeException(nameof(index), index, Messages.ArgumentOutOfRange(0, CountCore - 1));

        int currentIndex = 0;

        using var enumerator = GetEnumerator();

        while (enumerator.MoveNext())
        {
            if (currentIndex == index)
                return enumerator.Current;

            currentIndex++;
        }

        return default;
    }

    private protected sealed override void SetItem(int index, KeyValuePair<TKey, TValue> item)
    {
        throw new NotSupportedException("Collection is ordered so index based set or insert operations are not supported.");
    }

    public void Add(TKey key, TValue value)
    {
        AddOrSet(key, value, false);
    }

    private protected override void AddItem(KeyValuePair<TKey, TValue> item)
    {
        AddOrSet(item.Key, item.Value, false);
    }

    /// <summary>
    /// Only appending at index Count is accepted, and even then the entry lands at its sorted
    /// position, not necessarily last.
    /// </summary>
    private protected sealed override void InsertItem(int index, KeyValuePair<TKey, TValue> item)
    {
        if (index != CountCore)
            throw new NotSupportedException("Collection is ordered so index based set or insert operations are not supported.");

        AddOrSet(item.Key, item.Value, false);
    }

    /// <summary>
    /// overwriteExisting distinguishes the indexer setter (replace) from Add (duplicate key is an
    /// error).
    /// </summary>
    private void AddOrSet(TKey key, TValue? value, bool overwriteExisting)
    {
        if (key is null)
            throw new ArgumentNullException("key");

        VerifyValue(value);

        // Flattens the tree first, so the binary search and insertion below work on the single
        // root array.
        var entries = GetOrCreateRootEntries();
        // Converted before the search so a conversion failure leaves the entries unchanged.
        var convertedValue = ConvertBack(value);

        // On a miss, index is the even insertion position; e.g. keys 1, 5, 9 and key 6 give index
        // 4, so 6 is inserted before 9.
        if (BinarySearchEntries(entries, key, out int index))
        {
            if (overwriteExisting)
            {
                // Replaces only the value slot; the key object stays.
                entries[index + 1] = convertedValue;
            }
            else
            {
                throw new ArgumentException(Messages.CollectionDuplicateKey(key), "key");
            }
        }
        else
        {
            entries.Insert(index, key);
            entries.Insert(index + 1, convertedValue);

            // The count is only adjusted when already cached; an unknown count stays -1 and is
            // recomputed later.
            if (count >= 0)
                CountCore++;
        }

        version++;
    }

    /// <summary>
    /// Derived trees can override this to accept null or reject other values before anything is
    /// changed.
    /// </summary>
    private protected virtual void VerifyValue(TValue? value)
    {
        if (value is null)
            throw new ArgumentNullException("value");
    }

    private protected sealed override void RemoveItem(int index)
    {
        if (index < 0 || index >= CountCore)
            throw new ArgumentOutOfRangeException(nameof(index), index, Messages.ArgumentOutOfRange(0, CountCore - 1));

        // Flattening keeps the enumeration order, so the public index maps straight onto the
        // flattened array.
        var entries = GetOrCreateRootEntries();

        // Converts the pair index to the array position of its key; e.g. item 3 has its key at 6
        // and value at 7.
        index *= 2;

        entries.RemoveAt(index); // PdfKey
        entries.RemoveAt(index); // PdfValue

        // Reading CountCore here computes the count if unknown, so the decrement always starts
        // from a real value.
        CountCore--;
        version++;

        if (CountCore == 0)
        {
            // Empty trees cannot exist since they must have at least one entry in the root node,
            // so let's represent them as null.
            dictionaryProvider.Dictionary = null;
        }
    }

    /// <summary>
    /// The lookup runs on the unflattened tree and avoids flattening when the key is absent;
    /// RemoveCore then searches again after flattening.
    /// </summary>
    public bool Remove(TKey key)
    {
        if (TryGetValue(key, out _))
        {
            RemoveCore(key);

            return true;
        }

        return false;
    }

    /// <summary>
    /// The pair is removed only when both the key and the value (by default equality of TValue)
    /// match.
    /// </summary>
    private protected sealed override bool RemoveElementItem(KeyValuePair<TKey, TValue> item)
    {
        if (TryGetValue(item.Key, out var value) && EqualityComparer<TValue>.Default.Equals(item.Value, value))
        {
            RemoveCore(item.Key);

            return true;
        }

        return false;
    }

    private void RemoveCore(TKey key)
    {
        var entries = GetOrCreateRootEntries();

        if (BinarySearchEntries(entries, key, out int index))
        {
            entries.RemoveAt(index); // PdfKey
            entries.RemoveAt(index); // PdfValue
        }

        // Unlike RemoveItem, an unknown count stays unknown and is recomputed by the CountCore
        // check just below.
        if (count >= 0)
            count--;
        version++;

        if (CountCore == 0)
        {
            // Empty trees cannot exist since they must have at least one entry in the root node,
            // so let's represent them as null.
            dictionaryProvider.Dictionary = null;
        }
    }

    /// <summary>
    /// Clearing needs no traversal: dropping the root detaches the whole tree.
    /// </summary>
    private protected sealed override void ClearItems()
    {
        // Empty trees cannot exist since they must have at least one entry in the root node,
        // so let's represent them as null.
        dictionaryProvider.Dictionary = null;

        CountCore = 0;
        version++;
    }

    /// <summary>
    /// A linear scan: keys are matched with the tree's comparer and values with default equality,
    /// returning the first matching position or -1.
    /// </summary>
    private protected sealed override int IndexOfItem(KeyValuePair<TKey, TValue> item)
    {
        if (item.Key is null)
            throw new ArgumentNullException("item");

        var comparer = PdfTreeNode<TKey>.Comparer;
        var valueComparer = EqualityComparer<TValue>.Default;
        int index = 0;

        foreach (var currentItem in this)
        {
            if (comparer.Compare(item.Key, currentItem.Key) == 0 && valueComparer.Equals(item.Value, currentItem.Value))
                return index;

            index++;
        }

        return -1;
    }

    private protected sealed override bool ContainsItem(KeyValuePair<TKey, TValue> item)
    {
        return TryGetValue(item.Key, out var value) && EqualityComparer<TValue>.Default.Equals(item.Value, value);
    }

    private protected sealed override void CopyItemsTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
    {
        // Validation uses Count, which may trigger a full count before copying.
        PdfCollection.VerifyCopyToArray(array, arrayIndex, Count);

        foreach (var item in this)
            array[arrayIndex++] = item;
    }

    public Enumerator GetEnumerator()
    {
        return new Enumerator(this);
    }

    private protected sealed override IEnumerator<KeyValuePair<TKey, TValue>> GetItemsEnumerator()
    {
        return GetEnumerator();
    }

    /// <summary>
    /// Returns the root's entries array, creating a root when none exists or merging all leaf
    /// entries into the root when the root only has Kids.
    /// </summary>
    private PdfArray GetOrCreateRootEntries()
    {
        PdfArray entries;

        if (dictionaryProvider.Dictionary is not { } root)
        {
            // A new root is an indirect dictionary with an empty entries array; the caller then
            // adds the first pair.
            dictionaryProvider.Dictionary = root = PdfDictionary.CreateIndirect();
            PdfTreeNode<TKey>.SetEntries(root, entries = PdfArray.Create());
        }
        else if ((entries = PdfTreeNode<TKey>.GetEntries(root)!) is null)
        {
            // Collect all entries from the leaf nodes and add them to the root node.
            entries = PdfArray.Create(CountCore);
            // One list is reused as a copy buffer for every leaf that holds direct containers.
            List<PdfBasicObject>? clonedLeafNodeEntries = null;

            using (var enumerator = new LeafNodeEnumerator(PdfTreeNode.GetKids(root)))
            {
                while (enumerator.MoveNext())
                {
                    IList<PdfBasicObject> leafNodeEntries = PdfTreeNode<TKey>.GetEntries(enumerator.Current)!;

                    // Avoid collection modification in enumeration.
                    // This is needed if a referenced object (PdfValue) exists in multiple places in the original tree.
                    if (!leafNodeEntries.All(obj => obj.IsValue || obj.IsIndirect))
                    {
                        // Direct containers are held by their parent array, so they are copied out
                        // and the leaf array cleared before they are added to the new root array.
                        if (clonedLeafNodeEntries is null)
                            clonedLeafNodeEntries = new List<PdfBasicObject>(leafNodeEntries);
                        else
                        {
                            clonedLeafNodeEntries.Clear();
                            clonedLeafNodeEntries.AddRange(leafNodeEntries);
                        }

                        // Clear original to dereference objects shared by multiple dictionaries and thus avoid unwanted state modifications.
                        leafNodeEntries.Clear();

                        leafNodeEntries = clonedLeafNodeEntries;
                    }

                    // Leaves are visited left to right, so appending keeps the keys sorted as long
                    // as the source tree was sorted.
                    entries.AddRange(leafNodeEntries);
                }
            }

            // Make it flat.
            PdfTreeNode.SetKids(root, null);
            // The root now holds every entry and no kids, so later lookups reach its entries
            // without descending.
            PdfTreeNode<TKey>.SetEntries(root, entries);
        }

        return entries;
    }

    /// <summary>
    /// Finds the node whose entries could hold the key, by descending Kids until a node without
    /// Kids is reached.
    /// </summary>
    private PdfArray? FindEntries(TKey key)
    {
        var node = dictionaryProvider.Dictionary;

        if (node is null)
            return null;

        var kids = PdfTreeNode.GetKids(node);
        HashSet<PdfDictionary>? visitedNodes = null;

        // Each visited node is recorded by reference, so a Kids cycle ends the search with null
        // instead of looping.
        while (kids is not null)
        {
            (visitedNodes ??= new HashSet<PdfDictionary>(ReferenceEqualityComparer.Instance)).Add(node);

            node = BinarySearchKids(kids, key);

            if (node is null || visitedNodes.Contains(node))
                return null;

            kids = PdfTreeNode.GetKids(node);
        }

        return PdfTreeNode<TKey>.GetEntries(node);
    }

    /// <summary>
    /// Binary search over kids ordered by range; a kid matches when its Limits pair [low, high]
    /// contains the key, both ends included.
    /// </summary>
    private static PdfDictionary? BinarySearchKids(PdfArray kids, TKey key)
    {
        var comparer = PdfTreeNode<TKey>.Comparer;
        int index = 0;
        int high = kids.Count - 1;

        while (index <= high)
        {
            int mid = index + ((high - index) >> 1);

            var node = (PdfDictionary)kids[mid].Direct;
            var limits = PdfTreeNode.GetLimits(node)!;

            // Low limit below the key: the key is inside only if the high limit is not below it;
            // otherwise search to the right.
            int comparison = comparer.Compare((TKey)limits[0].Direct, key);

            if (comparison < 0)
            {
                comparison = comparer.Compare((TKey)limits[1].Direct, key);

                if (comparison > 0)
                    comparison = 0; // The searched key is within the limits in this node.
            }

            // Reached when the key equals the low limit or lies within the range; e.g. limits [10,
            // 20] with key 20 give low < key, high == key, so comparison 0.
            if (comparison == 0)
                return node; // Node found.

            if (comparison < 0)
                index = mid + 1;
            else
                high = mid - 1;
        }

        return null; // Key not found.
    }

    /// <summary>
    /// Searches pair positions 0..n/2-1 and reports the key's even array index, or on a miss the
    /// even index where it should be inserted.
    /// </summary>
    private static bool BinarySearchEntries(PdfArray entries, TKey key, out int index)
    {
        var comparer = PdfTreeNode<TKey>.Comparer;
        int low = 0;
        int high = (entries.Count / 2) - 1;

        while (low <= high)
        {
            int mid = low + ((high - low) >> 1);
            index = mid * 2;

            int comparison = comparer.Compare((TKey)entries[index], key);

            if (comparison == 0)
                return true; // Entry found.

            if (comparison < 0)
                low = mid + 1;
            else
                high = mid - 1;
        }

        // After a miss, low is the first pair whose key is larger, so low * 2 is the insertion
        // point that keeps the array sorted.
        index = low * 2;

        return false; // Key not found.
    }

    /// <summary>
    /// Enumerates pairs leaf by leaf, reading each leaf's entries two at a time; creating it
    /// snapshots the tree's version.
    /// </summary>
    public struct Enumerator : IEnumerator<KeyValuePair<TKey, TValue>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PdfTree<TKey, TValue> tree;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int version;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private LeafNodeEnumerator leafNodeEnumerator;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfArray.Enumerator currentLeafNodeEntriesEnumerator;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfBasicObject? currentKey;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfBasicObject? currentValue;

        internal Enumerator(PdfTree<TKey, TValue> tree)
        {
            this.tree = tree;
            version = tree.version;
            leafNodeEnumerator = default;
            currentLeafNodeEntriesEnumerator = default;
            currentKey = null;
            currentValue = null;

            ResetEnumerators();
        }

        /// <summary>
        /// Before the first MoveNext and after the end, currentKey is null and Current is a default
        /// pair.
        /// </summary>
        public KeyValuePair<TKey, TValue> Current =>
            currentKey is null
            ? default
            : new KeyValuePair<TKey, TValue>((TKey)currentKey.Direct, tree.ConvertValue(currentValue!.Direct));


        public bool MoveNext()
        {
            // Any mutation after creation makes both MoveNext and Reset throw.
            if (version == tree.version)
            {
                while (true)
                {
                    // Get next entry in the current Node.
                    if (currentLeafNodeEntriesEnumerator.MoveNext())
                    {
                        currentKey = currentLeafNodeEntriesEnumerator.Current;
                        // The element after a key is its value; if the array ends first, the value
                        // is left null.
                        currentValue = currentLeafNodeEntriesEnumerator.MoveNext() ? currentLeafNodeEntriesEnumerator.Current : null;

                        return true;
                    }

                    // Once the current leaf is used up, moves to the next leaf; no more leaves
                    // ends the enumeration.
                    if (!leafNodeEnumerator.MoveNext())
                        break;

                    // Get next Node.
                    currentLeafNodeEntriesEnumerator = PdfTreeNode<TKey>.GetEntries(leafNodeEnumerator.Current)!.GetEnumerator();
                }
            }
            else
            {
                throw new InvalidOperationException("The collection was modified after the enumerator was created.");
            }

            currentKey = null;
            currentValue = null;

            return false;
        }

        public void Dispose()
        {
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        object? IEnumerator.Current => Current;

        void IEnumerator.Reset()
        {
            if (version != tree.version)
            {
                throw new InvalidOperationException("The collection was modified after the enumerator was created.");
            }

            currentKey = null;
            currentValue = null;

            ResetEnumerators();
        }

        private void ResetEnumerators()
        {
            // A null root is an empty tree, so enumeration ends on the first MoveNext.
            if (tree.dictionaryProvider.Dictionary is not { } root)
            {
                leafNodeEnumerator = default;
                currentLeafNodeEntriesEnumerator = PdfArray.EmptyReadOnly.GetEnumerator();
            }
            else
            {
                var kids = PdfTreeNode.GetKids(root);
                leafNodeEnumerator = new LeafNodeEnumerator(kids);

                // A root without Kids holds its entries itself, which is also the shape left after
                // flattening.
                if (kids is null)
                {
                    currentLeafNodeEntriesEnumerator = PdfTreeNode<TKey>.GetEntries(root)!.GetEnumerator();
                }
                else
                {
                    // With Kids, the first leaf is loaded now, so MoveNext can start reading
                    // entries straight away.
                    if (leafNodeEnumerator.MoveNext())
                        currentLeafNodeEntriesEnumerator = PdfTreeNode<TKey>.GetEntries(leafNodeEnumerator.Current)!.GetEnumerator();
                    else
                        currentLeafNodeEntriesEnumerator = PdfArray.EmptyReadOnly.GetEnumerator();
                }
            }
        }
    }

    /// <summary>
    /// Depth-first walk yielding, in order, the nodes that have no Kids, starting from the root's
    /// Kids array.
    /// </summary>
    private struct LeafNodeEnumerator : IEnumerator<PdfDictionary>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PdfArray? rootKids;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IntermediateNode? intermediateNode;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfDictionary? current;

        /// <summary>
        /// Records intermediate nodes already entered, so a node reachable twice or a cycle is not
        /// descended into again; leaves are not recorded.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private HashSet<PdfDictionary>? visitedIntermediateNodes;

        internal LeafNodeEnumerator(PdfArray? rootKids)
        {
            this.rootKids = rootKids;
            // The bottom of the stack wraps the root's kids; a null array yields no leaves.
            intermediateNode = this.rootKids is null ? null : new(null, this.rootKids.GetEnumerator());
            current = null;
            visitedIntermediateNodes = null;
        }

        public PdfDictionary Current => current!;

        public bool MoveNext()
        {
            while (intermediateNode is not null)
            {
                while (intermediateNode.kidsEnumerator.MoveNext())
                {
                    // Each kid is expected to be a reference to a node dictionary.
                    var node = (PdfDictionary)((PdfIndirectObject)intermediateNode.kidsEnumerator.Current).Value;
                    var kids = PdfTreeNode.GetKids(node);

                    if (kids is null)
                    {
                        current = node;
                        return true;
                    }

                    visitedIntermediateNodes ??= new HashSet<PdfDictionary>(ReferenceEqualityComparer.Instance);

                    // A node already entered is skipped together with its subtree.
                    if (!visitedIntermediateNodes.Add(node))
                        continue;

                    // Pushes the child's kids; the outer loop then continues inside that child
                    // before its siblings.
                    intermediateNode = new IntermediateNode(intermediateNode, kids.GetEnumerator());
                }

                // The current kids array is finished, so pop back to the parent and continue with
                // its next kid.
                intermediateNode = intermediateNode.previous;
            }

            current = null;

            return false;
        }

        public void Dispose()
        {
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        object? IEnumerator.Current => current;

        void IEnumerator.Reset()
        {
            // Restarts from the root kids and forgets which nodes were visited.
            intermediateNode = rootKids is null ? null : new(null, rootKids.GetEnumerator());
            current = null;
            visitedIntermediateNodes?.Clear();
        }

        /// <summary>
        /// One frame of the walk's stack: an enumerator over a node's kids, linked to the parent
        /// frame.
        /// </summary>
        private sealed class IntermediateNode
        {
            internal readonly IntermediateNode? previous;
            internal PdfArray.Enumerator kidsEnumerator;

            internal IntermediateNode(IntermediateNode? previous, PdfArray.Enumerator kidsEnumerator)
            {
                this.previous = previous;
                this.kidsEnumerator = kidsEnumerator;
            }
        }
    }
}
