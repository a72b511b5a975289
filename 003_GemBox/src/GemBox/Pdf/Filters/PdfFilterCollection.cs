/*
 * Exposes the filters of a PDF stream as a list while storing them the way PDF does. Filter is a
 * single name, an array of names or absent. DecodeParms is a single dictionary, an array aligned
 * by position with the filters, or absent, and subclasses supply where those two values live.
 * Every edit goes through the name and parameter helpers, which switch between the single-value
 * and array forms, clone read-only arrays before changing them, and keep each parameter entry at
 * the same index as its filter. Elements are PdfFilter views created on each indexer access, and
 * Open chains them over a stream in list order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using GemBox.Collections;
using GemBox.Pdf.Objects;

#pragma warning disable 1591

namespace GemBox.Pdf.Filters {

/// <summary>
/// Represents a collection of PDF filters.
/// </summary>
[DebuggerDisplay("Count = {Count}")]
[DebuggerTypeProxy(typeof(EnumerableDebugView<>))]
[ComVisible(false)]
internal abstract class PdfFilterCollection : IList<PdfFilter> {

    #region Static fields

    /// <summary>
    /// Entries of the filter array must be names. Entries of the parameter array may be null or a
    /// dictionary, and they are optional.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfArrayItemInfo FilterItemInfo
        = new PdfArrayItemInfo(PdfValueTypes.Name, TokenType.String, PdfValueOptions.Required);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfArrayItemInfo DecodeParmsItemInfo
        = new PdfArrayItemInfo(PdfValueTypes.Null | PdfValueTypes.Dictionary, TokenType.String, PdfValueOptions.Optional);

    #endregion

    #region Fields and properties

    /// <summary>
    /// Change marker for enumerators. It is the array's own Version when Filter is an array, -1 for
    /// a single name, and -2 when Filter is absent. Switching between these forms changes the
    /// value, so an enumerator notices it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int Version {
        get {
            if (this.Filter is PdfName) return -1;

            PdfArray array = (this.Filter as PdfArray);
            if (array != null) return array.Version;

            return this.Filter == null ? -2 : -2;
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private protected abstract PdfBasicObject Filter { get; set; }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private protected abstract PdfBasicObject DecodeParms { get; set; }

    #endregion

    #region Constructors

    private protected PdfFilterCollection() {
    }

    #endregion

    /// <summary>
    /// Only a Crypt filter in the first position counts. A Crypt filter anywhere else in the list
    /// gives null here.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfCryptFilter CryptFilter {
        get {
            if (this.Count > 0) {
                PdfFilter firstFilter = this[0];
                if (firstFilter.FilterType == PdfFilterType.Crypt)
                    return (PdfCryptFilter) firstFilter;
            }

            return null;
        }
    }

    /// <summary>
    /// True for an empty collection, because All over no items is true. False if any single filter
    /// cannot be read, such as an unknown one.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal Boolean CanDecode {
        get {
            return this.All(filter => filter.CanOpen(PdfStreamDataMode.Read));
        }
    }

    /// <summary>
    /// Wraps the stream with each filter in list order, so filter 0 wraps the raw data and the
    /// caller gets the last wrapper. Reading [/ASCII85Decode /FlateDecode] therefore gives Flate
    /// over ASCII85 over the raw bytes. When a parent stream is given and its DecodedFilterCount
    /// has a value, only that many leading filters are applied. A selector can skip filters, and
    /// the data then passes unchanged to the next one.
    /// </summary>
    internal Stream Open(Stream stream, PdfStreamDataMode mode, PdfStream parentStream, Predicate<PdfFilter> filterSelector = null) {
        for (Int32 i = 0, filterCount = parentStream != null ? parentStream.DecodedFilterCount ?? this.Count : this.Count; i < filterCount; i++) {
            PdfFilter filter = this[i];
            
            if (filterSelector == null || filterSelector(filter)) {
                stream = filter.Open(mode, stream, parentStream);
            }
        }

        return stream;
    }

    /// <summary>
    /// Appends a name only, without a parameter entry, so the new filter reads null DecodeParms
    /// until one is set. The returned view is created after the insert, so its captured name
    /// matches.
    /// </summary>
    public PdfFilter AddFilter(PdfFilterType filterType) {
        Int32 index = this.Count;
        this.InsertFilterName(index, PdfEnum.GetName(filterType));

        return this[index];
    }

    /// <summary>
    /// Resolves the class through the type map and casts the created filter back to that class.
    /// </summary>
    public TPdfFilter AddFilter<TPdfFilter>() where TPdfFilter : PdfFilter {
        return (TPdfFilter) this.AddFilter(PdfFilter.GetPdfFilterType(typeof(TPdfFilter)));
    }

    #region IList<PdfFilter>

    #region Properties

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    Boolean ICollection<PdfFilter>.IsReadOnly {
        get { return false; }
    }

    /// <summary>
    /// A single name counts as one filter and an absent value as zero.
    /// </summary>
    public Int32 Count {
        get {
            if (this.Filter is PdfName) return 1;

            PdfArray array = (this.Filter as PdfArray);
            if (array != null) return array.Count;

            return this.Filter == null ? 0 : 0;
        }
    }

    /// <summary>
    /// The getter builds a new PdfFilter each time from the name at that index, so changes to the
    /// collection show immediately. The setter copies the source filter's name and a clone of its
    /// parameters, so the source, possibly from another collection, is not shared. A source without
    /// parameters clears this slot's parameters.
    /// </summary>
    public PdfFilter this[Int32 index] {
        get {
            this.VerifyIndex(index);

            return PdfFilter.Create(this.GetFilterType(index), this, index);
        }
        set {
            this.VerifyIndex(index);

            if (value == null) throw new ArgumentNullException(nameof(value));

            this.SetFilterName(index, value.Name);
            this.SetDecodeParmsDictionary(index, value.DecodeParms?.Clone(true));
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Inserting at Count appends. The name and the parameters go in at the same index, so later
    /// parameter entries shift along with their filters.
    /// </summary>
    public void Insert(Int32 index, PdfFilter filter) {
        this.VerifyInsertIndex(index);

        if (filter == null) throw new ArgumentNullException(nameof(filter));

        this.InsertFilterName(index, filter.Name);
        this.InsertDecodeParmsDictionary(index, filter.DecodeParms?.Clone(true));
    }

    public void Add(PdfFilter filter) {
        this.Insert(this.Count, filter);
    }

    /// <summary>
    /// Removes the name and its parameter entry at the same index, keeping the remaining entries
    /// aligned. Existing views at later positions may then fail Verify, because their index now
    /// holds another name.
    /// </summary>
    public void RemoveAt(Int32 index) {
        this.VerifyIndex(index);

        this.RemoveFilterName(index);
        this.RemoveDecodeParmsDictionary(index);
    }

    /// <summary>
    /// The position comes from the filter itself, not from a search. Reading filter.Parent runs
    /// Verify, so a stale filter throws InvalidOperationException instead of yielding -1.
    /// </summary>
    public Int32 IndexOf(PdfFilter filter) {
        if (filter == null || !ReferenceEquals(filter.Parent, this)) return -1;

        return filter.Index;
    }

    public Boolean Remove(PdfFilter filter) {
        int index = this.IndexOf(filter);
        if (index >= 0) {
            this.RemoveAt(index);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Resets both values to absent, which makes Count 0.
    /// </summary>
    public void Clear() {
        this.Filter = null;
        this.DecodeParms = null;
    }

    /// <summary>
    /// Checks ownership only. Like IndexOf, it runs Verify through Parent, so a stale filter from
    /// this collection throws rather than returning false.
    /// </summary>
    public Boolean Contains(PdfFilter filter) {
        return filter != null && ReferenceEquals(filter.Parent, this);
    }

    /// <summary>
    /// Copies freshly created views. An arrayIndex equal to the array length is accepted when the
    /// collection is empty.
    /// </summary>
    public void CopyTo(PdfFilter[] array, Int32 arrayIndex) {
        if (array == null) throw new ArgumentNullException(nameof(array));
        if (arrayIndex < 0 || arrayIndex > array.Length) throw new ArgumentOutOfRangeException(nameof(arrayIndex), 0, "Argument is less than zero.");
        if (array.Length - arrayIndex < this.Count) throw new ArgumentException("The number of elements in the source collection is greater than the available space from index to the end of the destination array.", nameof (array));

        for (int i = 0, count = this.Count; i < count; i++) {
            array[arrayIndex + i] = this[i];
        }
    }

    public Enumerator GetEnumerator() {
        return new Enumerator(this);
    }

    System.Collections.Generic.IEnumerator<PdfFilter> IEnumerable<PdfFilter>.GetEnumerator() {
        return this.GetEnumerator();
    }

    /// <inheritdoc />
    IEnumerator IEnumerable.GetEnumerator() {
        return this.GetEnumerator();
    }

    /// <summary>
    /// Struct enumerator in the List&lt;T&gt; style that snapshots Version and creates each element
    /// through the indexer. After the end it leaves index at Count + 1, so the non-generic Current
    /// can tell the end from a valid position.
    /// </summary>
    public struct Enumerator : System.Collections.Generic.IEnumerator<PdfFilter> {

        #region Fields and properties

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PdfFilterCollection collection;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Int32 version;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Int32 index;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfFilter current;

        #endregion

        #region Constructors

        internal Enumerator(PdfFilterCollection collection) {
            this.collection = collection;
            this.version = collection.Version;
            this.index = 0;
            this.current = null;
        }

        #endregion

        #region Methods

        public PdfFilter Current {
            get { return this.current; }
        }

        public Boolean MoveNext() {
            PdfFilterCollection localList = this.collection;

            // The unsigned cast makes a negative index fail the same bounds test as an index past
            // the end.
            if (this.version == localList.Version && (UInt32) this.index < (UInt32) localList.Count) {
                this.current = localList[this.index];
                this.index++;
                return true;
            }
            else return this.MoveNextRare();
        }

        /// <summary>
        /// A version mismatch throws. Otherwise the end was reached, so index moves to Count + 1
        /// and Current is cleared.
        /// </summary>
        private Boolean MoveNextRare() {
            if (this.version != this.collection.Version) throw new InvalidOperationException("The collection was modified after the enumerator was created.");

            this.index = this.collection.Count + 1;
            this.current = null;

            return false;
        }

        public void Dispose() {
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        Object System.Collections.IEnumerator.Current {
            get {
                // Index 0 means before the first MoveNext and Count + 1 means after the end. The
                // generic Current returns null in both cases instead of throwing.
                if (this.index == 0 || this.index == this.collection.Count + 1) throw new InvalidOperationException("The enumerator is positioned before the first element of the collection or after the last element.");
                return this.Current;
            }
        }

        /// <summary>
        /// Refuses to restart after a modification, in the same way MoveNext does.
        /// </summary>
        void System.Collections.IEnumerator.Reset() {
            if (this.version != this.collection.Version) throw new InvalidOperationException("The collection was modified after the enumerator was created.");

            this.index = 0;
            this.current = null;
        }

        #endregion
    }

    #endregion

    #endregion

    #region Misc

    #region Methods

    /// <summary>
    /// For an empty collection, returns null and sets lastFilterIndex to -1.
    /// </summary>
    internal PdfFilter GetLast(out int lastFilterIndex) {
        var count = this.Count;

        if (count > 0) {
            lastFilterIndex = count - 1;
            return this[lastFilterIndex];
        }
        else {
            lastFilterIndex = -1;
            return null;
        }
    }

    /// <summary>
    /// Casting to UInt32 turns a negative index into a large value, so one comparison rejects both
    /// negatives and Count. Example: with Count 2, it rejects 2 and -1 (4294967295) and accepts 0
    /// and 1.
    /// </summary>
    private void VerifyIndex(Int32 index) {
        if ((UInt32) index >= (UInt32) this.Count) throw new ArgumentOutOfRangeException(nameof(index), index, "Index is greater or equal to the count of this PDF filter collection instance or less than zero.");
    }

    /// <summary>
    /// Same test except that Count itself is allowed, for appending.
    /// </summary>
    private void VerifyInsertIndex(Int32 index) {
        if ((UInt32) index > (UInt32) this.Count) throw new ArgumentOutOfRangeException(nameof(index), index, "Index is greater or equal to the count of this PDF filter collection instance or less than zero.");
    }

    /// <summary>
    /// A single name answers index 0 only. Out-of-range indexes give null instead of throwing, so
    /// PdfFilter.Verify sees a mismatch for a removed slot.
    /// </summary>
    internal PdfName GetFilterName(Int32 index) {
        if (this.Filter is PdfName) return index == 0 ? (PdfName) this.Filter : null;

        PdfArray filterArray = (this.Filter as PdfArray);
        if (filterArray != null)
            return index >= 0 && index < filterArray.Count ? filterArray.GetValue<PdfName>(index, FilterItemInfo) : null;

        return this.Filter == null ? null : null;
    }

    /// <summary>
    /// Chooses by the current form of Filter. With a single name, index 0 replaces it and any other
    /// index converts to an array starting with the existing name. With an array of at most one
    /// entry, writing index 0 stores the plain name instead, keeping the single-value form.
    /// </summary>
    private void SetFilterName(Int32 index, PdfName name) {
        PdfName filterName = (this.Filter as PdfName);
        if (filterName != null) {
            if (index == 0) this.Filter = name;
            else {
                PdfArray filterArray = PdfArray.Create();

                filterArray.Add(filterName);
                filterArray[index, FilterItemInfo] = name;

                this.Filter = filterArray;
            }

            return;
        }

        PdfArray filters = (this.Filter as PdfArray);
        if (filters != null) {
            // A read-only array is cloned and the clone stored back, leaving the original object
            // unmodified.
            if (index == 0 && (filters.Count == 0 || filters.Count == 1)) this.Filter = name;
            else if (filters.IsReadOnly) {
                filters = filters.Clone(true);
                filters[index, FilterItemInfo] = name;
                this.Filter = filters;
            }
            else filters[index, FilterItemInfo] = name;

            return;
        }

        // With no filters, only index 0 is accepted, and VerifyIndex throws for anything else
        // because Count is 0.
        if (this.Filter == null) {
            if (index == 0) this.Filter = name; 
            else VerifyIndex(index);

            return;
        }
    }

    /// <summary>
    /// Inserting into a single name first turns it into a one-element array. Filter /FlateDecode
    /// with an ASCII85 insert at index 1 becomes [/FlateDecode /ASCII85Decode], while index 0 puts
    /// the new name in front. The empty case stores a plain name rather than a one-element array.
    /// </summary>
    private void InsertFilterName(Int32 index, PdfName name) {
        PdfName filterName = (this.Filter as PdfName);
        if (filterName != null) {
            PdfArray filterArray = PdfArray.Create();

            filterArray.Add(filterName);
            filterArray.InsertValue(index, FilterItemInfo, name);

            this.Filter = filterArray;

            return;
        }

        PdfArray filters = (this.Filter as PdfArray);
        if (filters != null) {
            if (filters.IsReadOnly) {
                filters = filters.Clone(true);
                filters.InsertValue(index, FilterItemInfo, name);
                this.Filter = filters;
            }
            else filters.InsertValue(index, FilterItemInfo, name);

            return;
        }

        if (this.Filter == null) {
            if (index == 0) this.Filter = name;
            else VerifyInsertIndex(index);

            return;
        }
    }

    /// <summary>
    /// After removal the array is collapsed. No entries makes Filter absent, and one entry is
    /// stored as a plain name, so [/ASCII85Decode /FlateDecode] without index 0 becomes
    /// /FlateDecode.
    /// </summary>
    private void RemoveFilterName(Int32 index) {
        PdfName filterName = (this.Filter as PdfName);
        if (filterName != null) {
            // A single name has only index 0, and other indexes fail VerifyIndex because Count is
            // 1.
            if (index == 0) this.Filter = null;
            else VerifyIndex(index);
            return;
        }

        PdfArray filters = (this.Filter as PdfArray);
        if (filters != null) {
            if (filters.IsReadOnly) {
                filters = filters.Clone(true);
                filters.RemoveValueAt(index, FilterItemInfo);
                this.Filter = filters;
            }
            else filters.RemoveValueAt(index, FilterItemInfo);

            if (filters.Count == 0) this.Filter = null;
            else if (filters.Count == 1) this.Filter = filters[0];

            return;
        }

        if (this.Filter == null) {
            VerifyIndex(index);
            return;
        }
    }

    /// <summary>
    /// A single dictionary belongs to filter 0 only. An absent DecodeParms gives null for every
    /// index.
    /// </summary>
    internal PdfDictionary GetDecodeParmsDictionary(Int32 index) {
        if (this.DecodeParms is PdfDictionary) return index == 0 ? (PdfDictionary) this.DecodeParms : null;

        PdfArray decodeParmsArray = (this.DecodeParms as PdfArray);
        if (decodeParmsArray != null)
            return decodeParmsArray.GetValue<PdfDictionary>(index, DecodeParmsItemInfo);

        return this.DecodeParms == null ? null : null;
    }

    /// <summary>
    /// Returns a dictionary that callers may modify and that is already stored in the collection. A
    /// writable one is returned as is, a read-only one is cloned and the clone stored, and a
    /// missing one is created empty and stored. Changes to the result therefore become part of the
    /// stream's parameters without a further set.
    /// </summary>
    internal PdfDictionary GetEditableDecodeParmsDictionary(Int32 index) {
        PdfDictionary decodeParmsDictionary = this.GetDecodeParmsDictionary(index);
        if (decodeParmsDictionary != null && !decodeParmsDictionary.IsReadOnly) return decodeParmsDictionary;

        decodeParmsDictionary = (decodeParmsDictionary == null ? PdfDictionary.Create() : decodeParmsDictionary.Clone(true));

        this.SetDecodeParmsDictionary(index, decodeParmsDictionary);

        return decodeParmsDictionary;
    }

    /// <summary>
    /// Mirrors SetFilterName for parameters. With a single dictionary, index 0 replaces or clears
    /// it, and a non-null dictionary at a higher index converts to an array whose first entry is
    /// the existing dictionary. A null at a higher index changes nothing, since that position
    /// already reads as having no dictionary.
    /// </summary>
    private void SetDecodeParmsDictionary(Int32 index, PdfDictionary decodeParmsDictionary) {
        PdfDictionary decodeParmsDict = (this.DecodeParms as PdfDictionary);
        if (decodeParmsDict != null) {
            if (index == 0) this.DecodeParms = decodeParmsDictionary;
            else if (decodeParmsDictionary != null) {
                PdfArray decodeParmsArray = PdfArray.Create(index + 1);

                this.DecodeParms = null;
                decodeParmsArray.Add(decodeParmsDict);
                this.DecodeParms = decodeParmsArray;

                decodeParmsArray[index, DecodeParmsItemInfo] = decodeParmsDictionary;
            }

            return;
        }

        PdfArray decodeParmsArr = (this.DecodeParms as PdfArray);
        if (decodeParmsArr != null) {
            // Index 0 of an array with at most one entry is replaced by the plain dictionary, or
            // by absent when clearing. Clearing a position at or past the end of the array is
            // skipped.
            if (index == 0 && (decodeParmsArr.Count == 0 || decodeParmsArr.Count == 1)) this.DecodeParms = decodeParmsDictionary;
            else if (decodeParmsDictionary != null || index < decodeParmsArr.Count) {
                if (decodeParmsArr.IsReadOnly) this.DecodeParms = decodeParmsArr = decodeParmsArr.Clone(true);
                
                decodeParmsArr[index, DecodeParmsItemInfo] = decodeParmsDictionary;

                // After a null is stored, the array shrinks back to nothing or to a single value.
                // The remaining entry is taken out of the array before being stored on its own.
                if (decodeParmsDictionary == null) {
                    if (decodeParmsArr.Count == 0) this.DecodeParms = null;
                    else if (decodeParmsArr.Count == 1) {
                        var itemValue = decodeParmsArr[0];

                        decodeParmsArr.RemoveAt(0);
                        this.DecodeParms = itemValue;
                    }
                }
            }

            return;
        }

        // With nothing stored, clearing does nothing. A dictionary for index 0 is stored plainly,
        // and one for a higher index goes into a new array at that position.
        if (this.DecodeParms == null) {
            if (decodeParmsDictionary != null) {
                if (index == 0) this.DecodeParms = decodeParmsDictionary;
                else {
                    PdfArray decodeParmsArray = PdfArray.Create(index + 1);

                    this.DecodeParms = decodeParmsArray;
                    decodeParmsArray[index, DecodeParmsItemInfo] = decodeParmsDictionary;
                }
            }

            return;
        }
    }

    /// <summary>
    /// Keeps parameters aligned with filters after the shift. If DecodeParms is one dictionary for
    /// filter 0 and a filter without parameters is inserted at 0, the result is [null dict], so the
    /// dictionary moves to index 1 with its filter. A null inserted after the single dictionary
    /// changes nothing.
    /// </summary>
    private void InsertDecodeParmsDictionary(Int32 index, PdfDictionary decodeParmsDictionary) {
        PdfDictionary decodeParmsDict = (this.DecodeParms as PdfDictionary);
        if (decodeParmsDict != null) {
            if (index == 0 || decodeParmsDictionary != null) {
                PdfArray decodeParmsArray = PdfArray.Create(index + 1);

                this.DecodeParms = null;
                decodeParmsArray.Add(decodeParmsDict);
                this.DecodeParms = decodeParmsArray;

                decodeParmsArray.InsertValue(index, DecodeParmsItemInfo, decodeParmsDictionary);
            }

            return;
        }

        PdfArray decodeParmsArr = (this.DecodeParms as PdfArray);
        if (decodeParmsArr != null) {
            // An empty array with index 0 becomes the plain dictionary or absent. A null inserted
            // before existing entries is still stored so those entries move up with their filters,
            // but a null at or past the end is skipped.
            if (index == 0 && decodeParmsArr.Count == 0) this.DecodeParms = decodeParmsDictionary;
            else if (decodeParmsDictionary != null || index < decodeParmsArr.Count) {
                if (decodeParmsArr.IsReadOnly) this.DecodeParms = decodeParmsArr = decodeParmsArr.Clone(true);

                decodeParmsArr.InsertValue(index, DecodeParmsItemInfo, decodeParmsDictionary);
            }

            return;
        }

        if (this.DecodeParms == null) {
            if (decodeParmsDictionary != null) {
                if (index == 0) this.DecodeParms = decodeParmsDictionary;
                else {
                    PdfArray decodeParmsArray = PdfArray.Create(index + 1);

                    this.DecodeParms = decodeParmsArray;
                    decodeParmsArray.InsertValue(index, DecodeParmsItemInfo, decodeParmsDictionary);
                }
            }

            return;
        }
    }

    /// <summary>
    /// Removal shifts later parameter entries down with their filters and collapses the array as
    /// RemoveFilterName does. Indexes outside the array, and indexes above 0 with a single
    /// dictionary, change nothing.
    /// </summary>
    private void RemoveDecodeParmsDictionary(Int32 index) {
        PdfDictionary decodeParmsDictionary = (this.DecodeParms as PdfDictionary);
        if (decodeParmsDictionary != null) {
            if (index == 0) this.DecodeParms = null;
            return;
        }

        PdfArray decodeParmsArr = (this.DecodeParms as PdfArray);
        if (decodeParmsArr != null) {
            if (index >= 0 && index < decodeParmsArr.Count) {
                if (decodeParmsArr.IsReadOnly) this.DecodeParms = decodeParmsArr = decodeParmsArr.Clone(true);

                decodeParmsArr.RemoveValueAt(index, DecodeParmsItemInfo);

                if (decodeParmsArr.Count == 0) this.DecodeParms = null;
                else if (decodeParmsArr.Count == 1) {
                    var itemValue = decodeParmsArr[0];

                    decodeParmsArr.RemoveAt(0);
                    this.DecodeParms = itemValue;
                }
            }

            return;
        }

        if (this.DecodeParms == null) {
            return;
        }
    }

    /// <summary>
    /// Tries the full filter names first, then the abbreviated names. Abbreviation values are cast
    /// straight to PdfFilterType, so both enums must share values. Names matching neither give
    /// Unknown.
    /// </summary>
    private PdfFilterType GetFilterType(Int32 index) {
        PdfName filterName = this.GetFilterName(index);

        PdfFilterType? filterType = PdfEnum.GetEnum<PdfFilterType>(filterName);
        if (filterType != null) {
            return filterType.Value;
        }

        PdfFilterTypeAbbreviation? filterTypeAbbreviation = PdfEnum.GetEnum<PdfFilterTypeAbbreviation>(filterName);
        if (filterTypeAbbreviation != null) {
            return (PdfFilterType) filterTypeAbbreviation.Value;
        }

        return PdfFilterType.Unknown;
    }

    /// <summary>
    /// Number of stored parameter entries, which can differ from Count when the stored array has
    /// more or fewer entries than there are filters.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int DecodeParmsCount {
        get {
            if (this.DecodeParms is PdfDictionary) return 1;

            PdfArray decodeParmsArray = (this.DecodeParms as PdfArray);
            if (decodeParmsArray != null) return decodeParmsArray.Count;

            return this.DecodeParms == null ? 0 : 0;
        }
    }

    /// <summary>
    /// Tidies the parameters, keeping their entries aligned with the filters.
    /// </summary>
    internal void OptimizeDecodeParms() {
        int filterCount = this.Count;
        // Drops entries beyond the last filter, walking down from the end so each removal takes
        // the current last entry. With 2 filters and 4 entries, it removes index 3 and then index
        // 2.
        for (int i = this.DecodeParmsCount - 1; i >= filterCount; i--) {
            RemoveDecodeParmsDictionary(i);
        }

        // Clears the entry of each filter whose OptimizeDecodeParms reports nothing worth keeping,
        // which can collapse the array to a single value or to absent.
        for (int i = filterCount - 1; i >= 0; i--) {
            if (this[i].OptimizeDecodeParms()) {
                SetDecodeParmsDictionary(i, null);
            }
        }
    }

    #endregion

    #endregion
}

}
