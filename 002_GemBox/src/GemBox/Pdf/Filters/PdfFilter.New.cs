/*
 * Manages the filter list of a PDF stream, kept in FilterObject as a single name, an array of
 * names or nothing, with decode parameters in DecodeParmsObject kept by index as a single
 * dictionary, an array or nothing. The IList members turn each index into matching edits of both
 * objects. They clone read-only arrays before changing them and, after removals, turn one-item
 * arrays back into bare values. Filter objects handed out are built from this collection and an
 * index. ApplyFilters chains each filter's CreateStream over the previous stream, and the Flate
 * and JBIG2 classes store their settings in their parameters dictionary and build the streams that
 * encode or decode data.
 */
namespace GemBox.Pdf.Filters;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

using GemBox.Pdf.Objects;



[ComVisible(false)]
[DebuggerDisplay("Count = {Count}")]
[DebuggerTypeProxy(typeof(GemBox.Collections.EnumerableDebugView<>))]
public abstract partial class PdfFilterCollection : IList<PdfFilter>
{
    /// <summary>
    /// Holds the Filter value: a PdfName for one filter, a PdfArray of names for several, or null
    /// for none. Count and every edit below switch on which of these it is.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private protected abstract PdfBasicObject FilterObject { get; set; }

    /// <summary>
    /// Holds decode parameters aligned by index with FilterObject: one dictionary for position 0,
    /// an array whose entries may be empty, or null when no filter has parameters.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private protected abstract PdfBasicObject DecodeParmsObject { get; set; }



	/// <summary>
	/// private protected limits subclasses to this assembly, where FilterObject and
	/// DecodeParmsObject are implemented.
	/// </summary>
	private protected PdfFilterCollection()
    {
    }



    #region Predefined Internal Elements

    /// <summary>
    /// Element descriptor passed to the PdfArray resolved-item methods whenever a filter name is
    /// stored; it marks each element as a required name.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ArrayElementInfo FilterElementInfo = new(PdfObjectType2.Name, 28, PdfRequirement.Required, null);

    /// <summary>
    /// Descriptor used for decode parameter elements, which may be arrays or dictionaries and are
    /// optional.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ArrayElementInfo DecodeParmsElementInfo = new(PdfObjectType2.Array | PdfObjectType2.Dictionary, 28, PdfRequirement.Optional, null);

    #endregion



    #region Predefined Properties and Methods

    /// <summary>
    /// Only the first position is checked, so a Crypt filter placed later is not returned; null
    /// when the list is empty or starts with another filter type.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfCryptFilter CryptFilter
    {
        get
        {
            if (Count > 0)
            {
                PdfFilter filter0 = this[0];

                if (filter0.FilterType == PdfFilterType.Crypt)
                    return (PdfCryptFilter)filter0;
            }

            return null;
        }
    }



    /// <summary>
    /// True for an empty list as well, since All returns true when there are no items.
    /// </summary>
    internal bool AreAllReadable()
    {
        return this.All((PdfFilter filter) => filter.SupportsDataMode(PdfStreamDataMode.Read));
    }



    internal Stream ApplyFilters(Stream encodedStream, PdfStreamDataMode mode, PdfStream stream, Predicate<PdfFilter>? filter)
    {
        // A given stream's FilterCount sets how many leading filters are considered; without a
        // stream the whole list is used.
        int count = stream?.FilterCount ?? Count;

        for (int i = 0; i < count; i++)
        {
            PdfFilter fil = this[i];

            // Filters rejected by the predicate are skipped and the chain continues with the next
            // one.
            if (filter != null && !filter(fil))
                continue;

            // Each filter wraps the result of the previous one, so with [Crypt, FlateDecode] in
            // Read mode the Flate stream reads from the Crypt stream, which reads the encoded
            // bytes.
            encodedStream = fil.CreateStream(mode, encodedStream, stream);
        }

        // A MemoryStream result is returned as it is; any other result gets a BufferedStream on
        // top of the chain.
        return encodedStream is MemoryStream ? encodedStream : new BufferedStream(encodedStream);
    }



    /// <summary>
    /// Appends only the filter name; no decode parameters are inserted, so the new position has
    /// none until the indexer setter or GetOrCreateDecodeParms stores them. The result is read back
    /// through the indexer at the old Count.
    /// </summary>
    public PdfFilter AddFilter(PdfFilterType filterType)
    {
        int index = Count;

        InsertFilterName(index, EnumHelper.ToPdfName<PdfFilterType>(filterType));

        return this[index];
    }



    /// <summary>
    /// Maps the generic type to its filter type and casts the result, so TPdfFilter must match the
    /// class built for that type or the cast throws InvalidCastException.
    /// </summary>
    public TPdfFilter AddFilter<TPdfFilter>() where TPdfFilter : PdfFilter
    {
        return (TPdfFilter)AddFilter(PdfFilter.GetFilterType(typeof(TPdfFilter)));
    }



    /// <summary>
    /// Worked out from FilterObject on every call: a bare name counts as 1, an array as its length,
    /// and null or any other object as 0.
    /// </summary>
    public int Count
    {
        get
        {
            switch (FilterObject)
            {
                case PdfName name:
                    return 1;

                case PdfArray array:
                    return array.Count;

                case null:
                    return 0;

                default:
                    return 0;
            }
        }
    }

    #endregion



    #region Public Indexer, Insert, Add, RemoveAt, IndexOf, Remove, Clear, Contains, CopyTo and GetEnumerator methods

    /// <summary>
    /// Reading builds a filter object from the type at that index plus this collection and the
    /// index. Writing copies the source's name and stores a clone of its dictionary rather than the
    /// dictionary itself.
    /// </summary>
    public PdfFilter this[int index]
    {
        get
        {
            CheckIndex(index);

            return PdfFilter.Create(GetFilterType(index), this, index);
        }
        set
        {
            CheckIndex(index);
            Guard.ThrowIfNull(value, ResourceStrings.ResolveString(1898425893));

            SetFilterName(index, value.GetName());
            // A source without a dictionary clears any parameters at this position.
            SetDecodeParms(index, value.GetDictionary()?.Clone(true));
        }
    }



    /// <summary>
    /// index may equal Count to append. Name and parameters go in at the same position, so later
    /// entries in both objects shift together.
    /// </summary>
    public void Insert(int index, PdfFilter filter)
    {
        CheckInsertIndex(index);
        Guard.ThrowIfNull(filter, ResourceStrings.ResolveString(1898322772));

        InsertFilterName(index, filter.GetName());
        InsertDecodeParms(index, filter.GetDictionary()?.Clone(true));
    }



    public void Add(PdfFilter filter)
    {
        Insert(Count, filter);
    }



    /// <summary>
    /// Name and parameters are removed at the same index to keep the two objects aligned.
    /// </summary>
    public void RemoveAt(int index)
    {
        CheckIndex(index);

        RemoveFilterName(index);
        RemoveDecodeParms(index);
    }



    /// <summary>
    /// Identity comes from the filter's own collection and stored index, not from its type; a
    /// filter of another collection gives -1 even if its type matches.
    /// </summary>
    public int IndexOf(PdfFilter filter)
    {
        if (filter == null || filter.GetCollection() != this)
            return -1;

        return filter.GetIndex();
    }



    public bool Remove(PdfFilter filter)
    {
        int index = IndexOf(filter);

        if (index >= 0)
        {
            RemoveAt(index);

            return true;
        }

        return false;
    }



    /// <summary>
    /// Dropping both objects empties the list; Count then reads 0 from the null FilterObject.
    /// </summary>
    public void Clear()
    {
        FilterObject = null;
        DecodeParmsObject = null;
    }



    /// <summary>
    /// Checks only that the filter belongs to this collection; its stored index is not compared
    /// with Count.
    /// </summary>
    public bool Contains(PdfFilter filter)
    {
        return filter != null && filter.GetCollection() == this;
    }



    /// <summary>
    /// arrayIndex may equal array.Length only when the list is empty; e.g. length 5, arrayIndex 3
    /// and Count 3 fail the space check because 5 - 3 = 2 is less than 3.
    /// </summary>
    public void CopyTo(PdfFilter[] array, int arrayIndex)
    {
        Guard.ThrowIfNull(array, ResourceStrings.ResolveString(1898331848));

        if (arrayIndex < 0 || arrayIndex > array.Length)
            throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898148237), 0, ResourceStrings.ResolveString(1898171492));

        if (array.Length - arrayIndex < Count)
            throw new ArgumentException(ResourceStrings.ResolveString(1898148224), ResourceStrings.ResolveString(1898149434));

        for (int i = 0, count = Count; i < count; i++)
            array[arrayIndex + i] = this[i];
    }



    /// <summary>
    /// Returns the struct enumerator so foreach over the concrete type needs no boxing; the
    /// interface versions below box it.
    /// </summary>
    public Enumerator GetEnumerator()
    {
        return new Enumerator(this);
    }

    #endregion



    #region Internal members

    /// <summary>
    /// Gives the last filter with its index, or null with index -1 when the list is empty.
    /// </summary>
    internal PdfFilter GetLastFilter(out int index)
    {
        int count = Count;

        if (count > 0)
        {
            index = count - 1;

            return this[index];
        }

        index = -1;

        return null;
    }
    

    
    /// <summary>
    /// Casting to uint turns a negative index into a value above any Count, so one comparison
    /// rejects both ends; e.g. -1 becomes 4294967295.
    /// </summary>
    private void CheckIndex(int index)
    {
        if ((uint)index >= (uint)Count)
            throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898149421), index, ResourceStrings.ResolveString(1898149408));
    }



    /// <summary>
    /// Same check as CheckIndex but allows index == Count for appending.
    /// </summary>
    private void CheckInsertIndex(int index)
    {
        if ((uint)index > (uint)Count)
            throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898149567), index, ResourceStrings.ResolveString(1898149408));
    }



    /// <summary>
    /// Gives the enumerator a value to compare: -1 for a single name, the array's GetRefCount() for
    /// an array, -2 otherwise. Switching between a name, an array and null changes the value.
    /// </summary>
    private int GetVersion()
    {
        switch (FilterObject)
        {
            case PdfName name:
                return -1;

            case PdfArray array:
                return array.GetRefCount();

            default:
                return -2;
        }
    }



    private void SetFilterName(int index, PdfName name)
    {
        switch (FilterObject)
        {
            case PdfName currentName:
            {
                // Only index 0 can replace a bare name; any other index turns it into an array
                // that starts with the current name.
                if (index == 0)
                    FilterObject = name;
                else
                {
                    PdfArray array = PdfArray.Create();

                    array.Add(currentName);
                    array.SetResolvedItem(index, FilterElementInfo, name);

                    FilterObject = array;
                }
                break;
            }

            case PdfArray currentArray:
            {
                // Writing index 0 of an array with zero or one items turns the list back into a
                // bare name.
                if (index == 0 && (currentArray.Count == 0 || currentArray.Count == 1))
                    FilterObject = name;
                else if (currentArray.IsReadOnly)
                {
                    // A read-only array is cloned, and the clone holding the new name replaces
                    // FilterObject, leaving the original array unchanged.
                    currentArray = currentArray.Clone(true);

                    currentArray.SetResolvedItem(index, FilterElementInfo, name);
                    FilterObject = currentArray;
                }
                else
                    currentArray.SetResolvedItem(index, FilterElementInfo, name);

                break;
            }

            case null:
            {
                // With no filters only index 0 is stored; any other index reaches CheckIndex,
                // which throws because Count is 0.
                if (index == 0)
                    FilterObject = name;
                else
                    CheckIndex(index);
                break;
            }
        }
    }



    private void InsertFilterName(int index, PdfName name)
    {
        switch (FilterObject)
        {
            case PdfName currentName:
            {
                // Turns the single name into a one-item array and inserts at 0 or 1; e.g.
                // /FlateDecode with /Crypt inserted at 0 becomes [/Crypt /FlateDecode].
                PdfArray array = PdfArray.Create();

                array.Add(currentName);
                array.InsertResolvedItem(index, FilterElementInfo, name);

                FilterObject = array;
                break;
            }

            case PdfArray currentArray:
            {
                // Read-only arrays are cloned before inserting, as in SetFilterName.
                if (currentArray.IsReadOnly)
                {
                    currentArray = currentArray.Clone(true);

                    currentArray.InsertResolvedItem(index, FilterElementInfo, name);
                    FilterObject = currentArray;
                }
                else
                    currentArray.InsertResolvedItem(index, FilterElementInfo, name);

                break;
            }

            case null:
            {
                // With no filters only index 0 is stored; other indexes go to CheckInsertIndex,
                // which throws because Count is 0.
                if (index == 0)
                    FilterObject = name;
                else
                    CheckInsertIndex(index);
                break;
            }
        }
    }



    private void RemoveFilterName(int index)
    {
        switch (FilterObject)
        {
            case PdfName name:
            {
                // Index 0 empties the list; any other index goes to CheckIndex, which throws since
                // Count is 1.
                if (index == 0)
                    FilterObject = null;
                else
                    CheckIndex(index);
                break;
            }

            case PdfArray array:
            {
                // Read-only arrays are cloned before removing, and the clone replaces
                // FilterObject.
                if (array.IsReadOnly)
                {
                    array = array.Clone(true);

                    array.RemoveResolvedItem(index, FilterElementInfo);
                    FilterObject = array;
                }
                else
                    array.RemoveResolvedItem(index, FilterElementInfo);

                // After removal an empty array becomes null and a one-item array is replaced by
                // its only name, keeping the bare-name form for a single filter.
                if (array.Count == 0)
                    FilterObject = null;
                else if (array.Count == 1)
                    FilterObject = array[0];

                break;
            }

            case null:
            {
                // With no filters CheckIndex throws for every index.
                CheckIndex(index);
                break;
            }
        }
    }



    /// <summary>
    /// Returns a dictionary that can be edited in place: a writable one is returned as it is, a
    /// missing one is created and a read-only one is cloned, and a new or cloned dictionary is
    /// stored at the index before it is returned.
    /// </summary>
    internal PdfDictionary GetOrCreateDecodeParms(int index)
    {
        PdfDictionary decodeParms = GetDecodeParms(index);

        if (decodeParms != null && !decodeParms.IsReadOnly)
            return decodeParms;

        decodeParms = decodeParms == null ? PdfDictionary.Create() : decodeParms.Clone(true);

        SetDecodeParms(index, decodeParms);

        return decodeParms;
    }



    /// <summary>
    /// Passing null removes the parameters at the index. Storage past the end is only created when
    /// a dictionary is given, so clearing a position that holds nothing changes nothing.
    /// </summary>
    private void SetDecodeParms(int index, PdfDictionary dict)
    {
        switch (DecodeParmsObject)
        {
            case PdfDictionary currentDict:
            {
                // A bare dictionary belongs to index 0, so index 0 replaces it or, with null,
                // removes it.
                if (index == 0)
                    DecodeParmsObject = dict;
                else
                {
                    if (dict != null)
                    {
                        // For a higher index the bare dictionary becomes element 0 of a new array
                        // sized index + 1, and the new dictionary is set at the index.
                        PdfArray array = PdfArray.Create(index + 1);

                        DecodeParmsObject = null;

                        array.Add(currentDict);
                        DecodeParmsObject = array;

                        array.SetResolvedItem(index, DecodeParmsElementInfo, dict);
                    }
                }
                break;
            }

            case PdfArray currentArray:
            {
                // Index 0 of an array with at most one item turns into a bare dictionary, or into
                // null.
                if (index == 0 && (currentArray.Count == 0 || currentArray.Count == 1))
                    DecodeParmsObject = dict;
                else if (dict != null || index < currentArray.Count)
                {
                    // Read-only arrays are cloned and the clone is assigned back before the item
                    // is set.
                    if (currentArray.IsReadOnly)
                        DecodeParmsObject = currentArray = currentArray.Clone(true);

                    currentArray.SetResolvedItem(index, DecodeParmsElementInfo, dict);

                    // After a null is stored, an array left empty becomes null and one left with a
                    // single item is emptied and replaced by that item, keeping a lone entry in
                    // bare form.
                    if (dict == null)
                    {
                        if (currentArray.Count == 0)
                            DecodeParmsObject = null;
                        else if (currentArray.Count == 1)
                        {
                            PdfBasicObject object0 = currentArray[0];

                            currentArray.RemoveAt(0);
                            DecodeParmsObject = object0;
                        }
                    }        
                }
                break;
            }

            case null:
            {
                // Only a non-null dictionary creates storage; at index 2, for example, an array
                // sized 3 is created and the dictionary set at position 2.
                if (dict != null)
                {
                    if (index == 0)
                        DecodeParmsObject = dict;
                    else
                    {
                        PdfArray array = PdfArray.Create(index + 1);

                        DecodeParmsObject = array;

                        array.SetResolvedItem(index, DecodeParmsElementInfo, dict);
                    }
                }
                break;
            }
        }
    }



    /// <summary>
    /// Inserts at the same position as InsertFilterName so parameters stay with their filters when
    /// later entries shift.
    /// </summary>
    private void InsertDecodeParms(int index, PdfDictionary dict)
    {
        switch (DecodeParmsObject)
        {
            case PdfDictionary currentDict:
            {
                // Inserting at 0 must shift the bare dictionary even when dict is null: with
                // [/FlateDecode] and its dictionary, inserting /Crypt at 0 without parameters
                // gives [null, dict], so dict stays at index 1 with FlateDecode. A null inserted
                // after index 0 shifts nothing and is skipped.
                if (index == 0 || dict != null)
                {
                    PdfArray array = PdfArray.Create(index + 1);

                    DecodeParmsObject = null;

                    array.Add(currentDict);
                    DecodeParmsObject = array;

                    array.InsertResolvedItem(index, DecodeParmsElementInfo, dict);
                }
                break;
            }

            case PdfArray currentArray:
            {
                // An empty array at index 0 is simply replaced by the dictionary or by null.
                if (index == 0 && currentArray.Count == 0)
                    DecodeParmsObject = dict;
                else if (dict != null || index < currentArray.Count)
                {
                    if (currentArray.IsReadOnly)
                        DecodeParmsObject = currentArray = currentArray.Clone(true);

                    currentArray.InsertResolvedItem(index, DecodeParmsElementInfo, dict);
                }
                break;
            }

            case null:
            {
                // A null insert leaves missing parameters missing.
                if (dict != null)
                {
                    if (index == 0)
                        DecodeParmsObject = dict;
                    else
                    {
                        PdfArray array = PdfArray.Create(index + 1);

                        DecodeParmsObject = array;

                        array.InsertResolvedItem(index, DecodeParmsElementInfo, dict);
                    }
                }
                break;
            }
        }
    }



    /// <summary>
    /// Indexes with no stored entry are ignored rather than rejected, because the parameters can be
    /// shorter than the filter list.
    /// </summary>
    private void RemoveDecodeParms(int index)
    {
        switch (DecodeParmsObject)
        {
            case PdfDictionary dict:
            {
                // A bare dictionary only occupies index 0; removing a later index leaves it in
                // place.
                if (index == 0)
                    DecodeParmsObject = null;
                break;
            }

            case PdfArray array:
            {
                if (index >= 0 && index < array.Count)
                {
                    if (array.IsReadOnly)
                        DecodeParmsObject = array = array.Clone(true);

                    array.RemoveResolvedItem(index, DecodeParmsElementInfo);

                    // An emptied array becomes null and a one-item array is replaced by its only
                    // item, as in SetDecodeParms.
                    if (array.Count == 0)
                        DecodeParmsObject = null;
                    else if (array.Count == 1)
                    {
                        PdfBasicObject object0 = array[0];

                        array.RemoveAt(0);
                        DecodeParmsObject = object0;
                    }
                }
                break;
            }
        }
    }



    /// <summary>
    /// Number of stored parameter entries, which can differ from Count.
    /// </summary>
    private int GetDecodeParmsCount()
    {
        switch (DecodeParmsObject)
        {
            case PdfDictionary dict:
                return 1;

            case PdfArray array:
                return array.Count;

            case null:
                return 0;

            default:
                return 0;
        }
    }



    /// <summary>
    /// First drops parameter entries beyond the last filter, walking down from the end so each
    /// index passed to RemoveDecodeParms is still in range; e.g. 2 filters with 3 entries removes
    /// index 2. Then clears the parameters of every filter whose IsEmpty() reports true.
    /// </summary>
    internal void RemoveEmptyFilters()
    {
        int count = Count;

        for (int index = GetDecodeParmsCount() - 1; index >= count; index--)
            RemoveDecodeParms(index);

        for (int index = count - 1; index >= 0; index--)
        {
            if (this[index].IsEmpty())
                SetDecodeParms(index, null);
        }
    }

    #endregion



    #region Predefined Interface Members

    /// <summary>
    /// The list accepts edits, so ICollection reports it as writable.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    bool ICollection<PdfFilter>.IsReadOnly => false;

    IEnumerator<PdfFilter> IEnumerable<PdfFilter>.GetEnumerator() => GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    #endregion



    #region Nested Type

    /// <summary>
    /// Reads items through the indexer one at a time and throws InvalidOperationException once
    /// GetVersion() no longer matches the value taken at construction. index is the next position
    /// to read: 0 means before the first item, Count + 1 means finished.
    /// </summary>
    public struct Enumerator : IEnumerator<PdfFilter>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PdfFilterCollection collection;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int version;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int index;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfFilter current;



        internal Enumerator(PdfFilterCollection collection)
        {
            this.collection = collection;

            version = collection.GetVersion();

            index = 0;
            current = null;
        }



        public PdfFilter Current => current;



        /// <summary>
        /// Fast path: with the version unchanged and index in range, current is read and index
        /// advanced; otherwise MoveNextRare decides between end and error.
        /// </summary>
        public bool MoveNext()
        {
            PdfFilterCollection collection = this.collection;

            if (version == collection.GetVersion() && (uint)index < (uint)collection.Count)
            {
                current = collection[index];

                index++;

                return true;
            }

            return MoveNextRare();
        }



        /// <summary>
        /// Throws if the collection changed; otherwise parks index at Count + 1 so the non-generic
        /// Current reports the enumeration as finished.
        /// </summary>
        private bool MoveNextRare()
        {
            if (version != collection.GetVersion())
                throw new InvalidOperationException(ResourceStrings.ResolveString(1898152236));

            index = collection.Count + 1;
            current = null;

            return false;
        }



        /// <summary>
        /// Holds nothing to release.
        /// </summary>
        public void Dispose()
        {
        }



        /// <summary>
        /// Unlike the generic Current, which gives null outside the sequence, this throws before
        /// the first MoveNext or after the end.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        object IEnumerator.Current
        {
            get
            {
                if (index == 0 || index == collection.Count + 1)
                    throw new InvalidOperationException(ResourceStrings.ResolveString(1898152296));

                return Current;
            }
        }



        /// <summary>
        /// Restarts from before the first item, but only while the collection is unchanged.
        /// </summary>
        void IEnumerator.Reset()
        {
            if (version != collection.GetVersion())
                throw new InvalidOperationException(ResourceStrings.ResolveString(1898152236));

            index = 0;
            current = null;
        }
    }

    #endregion
}



public sealed partial class PdfFlateDecodeFilter : PdfFilter
{
    #region Constructors

    /// <summary>
    /// Binds the filter to a position in its collection through the base constructor.
    /// </summary>
    internal PdfFlateDecodeFilter(PdfFilterCollection collection, int index) : base(collection, index)
    {
    }

    #endregion



    #region Public Properties and Methods

    public override PdfFilterType FilterType => PdfFilterType.FlateDecode;


    
    /// <summary>
    /// Values below 1 are rejected and 1 is stored as a missing entry, the value the Predictor
    /// getter reports when none is set. Removing the predictor also removes Colors,
    /// BitsPerComponent and Columns, whose setters refuse to work without a predictor above 1.
    /// </summary>
    private void SetPredictor(PdfInteger value) 
    {
        // value?.Value < 1 is false for null, so null passes and means remove.
        if (value?.Value < 1)
            throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898149554), value, FormatHelpers.FormatItem(1));

        if (value?.Value == 1)
            value = null;

        PdfDictionary dict = LoadDictionary();

        dict.SetEntry(PdfLZWDecodeFilter.PredictorKey, value);

        if (value == null)
        {
            dict.SetEntry(PdfLZWDecodeFilter.ColorsKey, null);
            dict.SetEntry(PdfLZWDecodeFilter.BitsPerComponentKey, null);
            dict.SetEntry(PdfLZWDecodeFilter.ColumnsKey, null);
        }
    }



    /// <summary>
    /// A missing entry reads as 1, and setting 1 removes the entry.
    /// </summary>
    public int Predictor
    {
        get => GetPredictor()?.Value ?? 1;
        set => SetPredictor(value == 1 ? null : PdfInteger.Create(value));
    }



    /// <summary>
    /// None is written as a removed entry; other values are stored in their PDF integer form.
    /// </summary>
    public PdfPredictorFunction PredictorFunction
    {
        set => SetPredictor(value == PdfPredictorFunction.None ? null : EnumHelper.ToPdfInteger<PdfPredictorFunction>(value));
    }



    /// <summary>
    /// A predictor above 1 must be set first or this throws InvalidOperationException; 1 is stored
    /// as a missing entry.
    /// </summary>
    public int Colors
    {
        set
        {
            if (value < 1)
                throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898149541), value, FormatHelpers.FormatItem(1));

            if (Predictor <= 1)
                throw new InvalidOperationException(ResourceStrings.ResolveString(1898149592));

            LoadDictionary().SetEntry(PdfLZWDecodeFilter.ColorsKey, value == 1 ? null : PdfInteger.Create(value));
        }
    }



    /// <summary>
    /// Accepts only values listed in PdfLZWDecodeFilter.bits and needs a predictor above 1; 8 is
    /// stored as a missing entry.
    /// </summary>
    public int BitsPerComponent
    {
        set
        {
            if (Array.IndexOf(PdfLZWDecodeFilter.bits, value) < 0)
                throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898149623), value, FormatHelpers.FormatList(new object[] { PdfLZWDecodeFilter.bits }));

            if (Predictor <= 1)
                throw new InvalidOperationException(ResourceStrings.ResolveString(1898149592));

            LoadDictionary().SetEntry(PdfLZWDecodeFilter.BitsPerComponentKey, value == 8 ? null : PdfInteger.Create(value));
        }
    }



    /// <summary>
    /// Needs a predictor above 1; values below 1 throw and 1 is stored as a missing entry.
    /// </summary>
    public int Columns
    {
        set
        {
            if (value < 1)
                throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898149610), value, FormatHelpers.FormatItem(1));

            if (Predictor <= 1)
                throw new InvalidOperationException(ResourceStrings.ResolveString(1898149592));

            LoadDictionary().SetEntry(PdfLZWDecodeFilter.ColumnsKey, value == 1 ? null : PdfInteger.Create(value));
        }
    }

    #endregion



    #region Protected and Internal

    /// <summary>
    /// Read mode inflates first and then reverses the predictor, while in Write mode the predictor
    /// stream wraps the deflate encoder, so data is predicted before it is compressed. TIFF2 uses
    /// DitherStream and PredictorStream; any other function except None uses the PNG-style decoder
    /// and encoder. Other modes give null.
    /// </summary>
    internal override Stream CreateStream(PdfStreamDataMode mode, Stream encodedStream, PdfStream? stream)
    {
        PdfPredictorFunction predictorFunction = PredictorFunction;

        switch (mode)
        {
            case PdfStreamDataMode.Read:
                Stream zStream = InflateStreamFactory.Create(encodedStream, false);

                switch (predictorFunction)
                {
                    case PdfPredictorFunction.None: return zStream;
                    case PdfPredictorFunction.TIFF2: return new DitherStream(Colors, BitsPerComponent, Columns, zStream, false);
                    default: return new DecompressStream(Colors, BitsPerComponent, Columns, zStream, false);
                }

            case PdfStreamDataMode.Write:
                switch (predictorFunction)
                {
                    case PdfPredictorFunction.None: return new DeflateEncoderStream(new ZlibHeader(8, 7, false, 2, 0u), encodedStream, false);
                    case PdfPredictorFunction.TIFF2: return new PredictorStream(Colors, BitsPerComponent, Columns, new DeflateEncoderStream(new ZlibHeader(8, 7, false, 2, 0u), encodedStream, false), false);
                    // The PNG filter type is the predictor function's integer value minus 10; e.g.
                    // 12 gives type 2.
                    default: return new PngPredictorEncoder((PngFilterType)((int)predictorFunction - 10), Colors, BitsPerComponent, Columns, new DeflateEncoderStream(new ZlibHeader(8, 7, false, 2, 0u), encodedStream, false), false);
                }

            default: return null;
        }
    }



    internal override bool SupportsDataMode(PdfStreamDataMode mode)
    {
        return (int)PredictorFunction != 0;
    }

    #endregion
}



public sealed partial class PdfJBIG2DecodeFilter : PdfFilter
{
    #region Constructors

    internal PdfJBIG2DecodeFilter(PdfFilterCollection collection, int index) : base(collection, index)
    {
    }

    #endregion



    #region Predefined Internal Element

    /// <summary>
    /// Describes the JBIG2Globals entry: an optional stream value in the parameters dictionary.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfEntryDescriptor JBIG2GlobalsEntry = new(ResourceStrings.ResolveString(1898149661), PdfObjectType2.Stream, 40, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

    #endregion



    #region Public Properties and Methods

    public override PdfFilterType FilterType => PdfFilterType.JBIG2Decode;



    /// <summary>
    /// Stores the stream under the JBIG2Globals entry of this filter's parameters.
    /// </summary>
    public PdfStream? JBIG2Globals
    {
        set => LoadDictionary().SetEntry(JBIG2GlobalsEntry, value);
    }

    #endregion



    #region Protected and Internal

    /// <summary>
    /// Decoding only: Read wraps the input in a DecodingStream driven by GlobalsStreamDecoder,
    /// Write throws the mode exception, other modes give null.
    /// </summary>
    internal override Stream CreateStream(PdfStreamDataMode mode, Stream encodedStream, PdfStream? stream)
    {
        switch (mode)
        {
            case PdfStreamDataMode.Read:
                return new PdfFilter.DecodingStream(encodedStream, new GlobalsStreamDecoder(JBIG2Globals));

            case PdfStreamDataMode.Write:
                throw CreateModeException(mode);

            default:
                return null;
        }
    }



    /// <summary>
    /// Matches CreateStream, which can only build a stream for Read.
    /// </summary>
    internal override bool SupportsDataMode(PdfStreamDataMode mode)
    {
        return mode == PdfStreamDataMode.Read;
    }

    #endregion



    #region Nested Type

    /// <summary>
    /// Decodes a whole JBIG2 page in one pass, using the globals stream when one is set.
    /// </summary>
    private sealed class GlobalsStreamDecoder : PdfFilter.IDecoder
    {
        private readonly PdfStream globals;



        public GlobalsStreamDecoder(PdfStream globals)
        {
            this.globals = globals;
        }



        /// <summary>
        /// Globals are passed to the reader before DecodePage so the page is decoded with them
        /// available. The globals and the encoded input are read fully into memory, and the decoded
        /// page is written to decodedStream in a single Write.
        /// </summary>
        public void Decode(Stream encodedStream, Stream decodedStream)
        {
            Jbig2SegmentReader reader = new Jbig2SegmentReader();

            if (globals != null)
            {
                // The globals stream is opened in decoded form, so its own filters are undone
                // first, and it is disposed once its bytes are read.
                using (Stream globalsStream = globals.Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
                    reader.SetGlobals(StreamExtensions3.ReadAllBytes(globalsStream));
            }

            byte[] decoded = reader.DecodePage(StreamExtensions3.ReadAllBytes(encodedStream));

            decodedStream.Write(decoded, 0, decoded.Length);
        }
    }

    #endregion
}
