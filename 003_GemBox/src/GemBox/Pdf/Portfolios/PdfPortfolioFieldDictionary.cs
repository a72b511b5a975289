/*
 * Exposes the portfolio's Schema dictionary as an ordered collection of name/field pairs. On read,
 * each stored PDF object is converted to a PdfPortfolioField, and on write it is converted back
 * with ToBasicObject. The schema is looked up lazily from the portfolio dictionary and cached. It
 * is created and attached only when something is written, and it is removed from the portfolio
 * once its last entry goes. Every removal path also drops the key from the portfolio's SortLevels,
 * so sort settings never name a field that is gone. Index access walks the dictionary's
 * enumeration order, so index-based set and mid-list insert are refused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using GemBox.Pdf.Objects;
using PdfValueTypes = GemBox.Pdf.Objects.PdfValueTypes;

namespace GemBox.Pdf.Portfolios;

internal sealed class PdfPortfolioFieldDictionary : PdfCollection<KeyValuePair<PdfName, PdfPortfolioField>>
{
    /// <summary>
    /// Key descriptor used to read, write and remove the Schema entry of the portfolio dictionary.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo SchemaEntryInfo =
        new PdfDictionaryEntryInfo("Schema", PdfValueTypes.Dictionary, 379, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
    
    /// <summary>
    /// Keys of the eight default fields that Initialize adds.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfName AFRelationshipName = PdfName.Intern("AFRelationship");
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfName CompressedSizeName = PdfName.Intern("CompressedSize");
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfName CreationDateName = PdfName.Intern("CreationDate");
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfName DescriptionName = PdfName.Intern("Description");
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfName FileNameName = PdfName.Intern("FileName");
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfName ModDateName = PdfName.Intern("ModDate");
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfName SizeName = PdfName.Intern("Size");

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfName adobeOrderName = PdfName.Intern("adobe:Order");

    /// <summary>
    /// Owner of the dictionary that holds the Schema entry; SortLevels also lives on it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PdfPortfolio portfolio;
    /// <summary>
    /// Lookup cache: IsDefined records that the lookup has run, and Value may still be null when
    /// the portfolio has no schema. Resetting it to default forces the next read to look again.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Defined<PdfDictionary> schema;

    internal PdfPortfolioFieldDictionary(PdfPortfolio portfolio)
        : base(null)
    {
        this.portfolio = portfolio;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfDictionary Schema
    {
        get
        {
            // The lookup runs once per cache lifetime, so repeated reads of a portfolio without a
            // schema do not hit the portfolio dictionary each time.
            if (!this.schema.IsDefined)
            {
                var schema = (PdfDictionary?)this.portfolio.Dictionary[PdfPortfolioFieldDictionary.SchemaEntryInfo];
                // A Type entry is stripped when the schema is first read, so it never surfaces as
                // a field; Add and the indexer setter refuse that key for the same reason.
                if (schema is not null && schema.ContainsKey(PdfDictionary.TypeEntryInfo.Key))
                {
                    using (schema.SetTemporaryTransparent())
                    {
                        schema.Remove(PdfDictionary.TypeEntryInfo.Key);
                    }
                }

                this.schema = schema;
            }

            return this.schema.Value;
        }
    }

    /// <summary>
    /// Callers that write use this, so a schema exists only after the first write.
    /// </summary>
    private PdfDictionary GetOrCreateSchema()
    {
        var schema = this.Schema;
        
        if (schema is null)
        {
            schema = PdfDictionary.Create(1); // Create schema dictionary in unattached state for the performance sake.
            // The cache is set before attaching, so later reads skip the lookup and see this same
            // instance.
            this.schema = schema;
            this.portfolio.Dictionary[PdfPortfolioFieldDictionary.SchemaEntryInfo] = schema; // Attaches schema.
        }

        return schema;
    }

    /// <summary>
    /// Called whenever the count drops to zero, so an empty Schema dictionary is never left in the
    /// portfolio. The reset cache makes the next read look up again, and it finds nothing.
    /// </summary>
    private void RemoveSchema()
    {
        this.schema = default;
        this.portfolio.Dictionary.Remove(PdfPortfolioFieldDictionary.SchemaEntryInfo.Key);
    }

    /// <summary>
    /// Both may be null when no schema exists; storage is a keyed dictionary, so the array-based
    /// members below are unsupported.
    /// </summary>
    internal override PdfDictionary Dictionary => this.Schema;

    internal override PdfBasicCollection Source => this.Schema;

    internal override PdfArray Items => throw new NotSupportedException();

    internal override IPdfDictionaryProvider DictionaryProvider => throw new NotSupportedException();

    internal override IPdfArrayProvider ArrayProvider => throw new NotSupportedException();

    /// <summary>
    /// Without a schema the collection reports itself writable, resizable and empty, with version
    /// 0.
    /// </summary>
    internal override bool IsItemsReadOnly => this.Schema?.IsReadOnly ?? false;

    private protected override bool IsItemsFixedSize => this.Schema?.IsReadOnly ?? false;

    private protected override bool IsItemsSynchronized => ((ICollection?)this.Schema)?.IsSynchronized ?? false;

    private protected override object ItemsSyncRoot => ((ICollection?)this.Schema)?.SyncRoot!;

    private protected override int ItemsVersion => this.Schema?.Version ?? 0;

    private protected override int ItemCount => this.CountCore;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int CountCore => this.Schema?.Count ?? 0;

    /// <summary>
    /// Adds the eight default fields, creating the schema if needed.
    /// </summary>
    internal override void Initialize()
    {
        var schema = this.GetOrCreateSchema();

        schema.Add(PdfPortfolioFieldDictionary.AFRelationshipName, new PdfPortfolioField("Relationship", PdfPortfolioFieldDataType.AssociatedRelationship, 6, false, true).ToBasicObject());
        schema.Add(PdfPortfolioFieldDictionary.CompressedSizeName, new PdfPortfolioField("Compressed size", PdfPortfolioFieldDataType.CompressedSize, 7, true, true).ToBasicObject());
        schema.Add(PdfPortfolioFieldDictionary.CreationDateName, new PdfPortfolioField("Created", PdfPortfolioFieldDataType.CreationDate, 4, true, true).ToBasicObject());
        schema.Add(PdfPortfolioFieldDictionary.DescriptionName, new PdfPortfolioField("Description", PdfPortfolioFieldDataType.Description, 1, false, false).ToBasicObject());
        schema.Add(PdfPortfolioFieldDictionary.FileNameName, new PdfPortfolioField("Name", PdfPortfolioFieldDataType.Name, 0, false, false).ToBasicObject());
        schema.Add(PdfPortfolioFieldDictionary.ModDateName, new PdfPortfolioField("Modified", PdfPortfolioFieldDataType.ModificationDate, 2, false, true).ToBasicObject());
        schema.Add(PdfPortfolioFieldDictionary.SizeName, new PdfPortfolioField("Size", PdfPortfolioFieldDataType.Size, 3, false, true).ToBasicObject());
        schema.Add(PdfPortfolioFieldDictionary.adobeOrderName, new PdfPortfolioField("Order", PdfPortfolioFieldDataType.Number, 5, false, true).ToBasicObject());
    }

    /// <summary>
    /// Builds the field and its key from the same name, then appends through the base Add, which
    /// reaches AddItem. For example, Add(Number, "Rating") stores the field under /Rating and
    /// returns that pair.
    /// </summary>
    public KeyValuePair<PdfName, PdfPortfolioField> Add(PdfPortfolioFieldDataType dataType, string name)
    {
        var field = PdfPortfolioField.Create(dataType, name);
        var key = PdfName.Create(name);

        if (PdfDictionary.TypeEntryInfo.Key.Equals(key))
        {
            throw new ArgumentException("Key named 'Type' is reserved and cannot be used.");
        }

        var item = new KeyValuePair<PdfName, PdfPortfolioField>(PdfName.Create(name), field);

        this.Add(item);
        return item;
    }

    /// <summary>
    /// Returns null when there is no schema or the key is absent; otherwise it converts the stored
    /// object.
    /// </summary>
    public PdfPortfolioField? this[PdfName key]
    {
        get
        {
            var schema = this.Schema;
            if (schema is not null && schema.TryGetValue(key, out var obj))
            {
                return PdfPortfolioField.FromBasicObject(obj);
            }

            return null;
        }
        // Unlike AddItem, which calls schema.Add, this assigns through the schema indexer. The
        // Type key and a null value are rejected before the schema is created.
        [param: DisallowNull]
        set
        {
            if (PdfDictionary.TypeEntryInfo.Key.Equals(key))
            {
                throw new ArgumentException("Key named 'Type' is reserved and cannot be used.");
            }
            
            this.GetOrCreateSchema()[key] = (value ?? throw new ArgumentNullException(nameof(value))).ToBasicObject();
        }
    }

    public bool Contains(PdfName key)
    {
        return this.Schema?.ContainsKey(key) ?? false;
    }

    /// <summary>
    /// SortLevels is touched only when a key was actually removed; an absent key returns false with
    /// no side effects.
    /// </summary>
    public bool Remove(PdfName key)
    {
        var schema = this.Schema;
        if (schema is not null && schema.Remove(key))
        {
            if (schema.Count == 0)
            {
                this.RemoveSchema();
            }

            this.portfolio.SortLevels.Remove(key);
            return true;
        }

        return false;
    }

    private protected override KeyValuePair<PdfName, PdfPortfolioField> ConvertItem(PdfBasicObject? value)
    {
        throw new NotSupportedException();
    }

    private protected override PdfBasicObject ConvertBackItem(KeyValuePair<PdfName, PdfPortfolioField> item)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Linear walk in enumeration order, for example index 2 of 8 yields the third pair. The range
    /// check means the trailing default is not reached in normal flow; with no schema, the message
    /// reports the range 0 to -1.
    /// </summary>
    private protected override KeyValuePair<PdfName, PdfPortfolioField> GetItem(int index)
    {
        if (index < 0 || index >= this.CountCore)
        {
            throw new ArgumentOutOfRangeException(nameof(index), index, Messages.ArgumentOutOfRange(0, this.CountCore - 1));
        }

        var i = 0;
        var enumerator = this.Schema!.GetEnumerator();

        while (enumerator.MoveNext())
        {
            if (i == index)
            {
                var pair = enumerator.Current;
                return new KeyValuePair<PdfName, PdfPortfolioField>(pair.Key, PdfPortfolioField.FromBasicObject(pair.Value));
            }

            i++;
        }

        return default;
    }

    private protected override void SetItem(int index, KeyValuePair<PdfName, PdfPortfolioField> item)
    {
        throw new NotSupportedException("Collection is ordered so index based set or insert operations are not supported.");
    }

    /// <summary>
    /// A pair with a null field is rejected before any schema is created.
    /// </summary>
    private protected override void AddItem(KeyValuePair<PdfName, PdfPortfolioField> item)
    {
        if (item.Value is null)
        {
            throw new ArgumentNullException(nameof(item));
        }

        this.GetOrCreateSchema().Add(item.Key, item.Value.ToBasicObject());
    }

    /// <summary>
    /// Insertion is allowed only at the end, where it acts as an append. With 8 fields, Insert(8,
    /// x) adds x, while Insert(3, x) throws.
    /// </summary>
    private protected override void InsertItem(int index, KeyValuePair<PdfName, PdfPortfolioField> item)
    {
        if (index != this.CountCore)
        {
            throw new NotSupportedException("Collection is ordered so index based set or insert operations are not supported.");
        }

        this.AddItem(item);
    }

    private protected override void RemoveItem(int index)
    {
        // GetItem throws for a bad index, so past this point the count is positive and Schema is
        // non-null.
        var item = this.GetItem(index);

        var schema = this.Schema!;
        schema.Remove(item.Key);
        if (schema.Count == 0)
        {
            this.RemoveSchema();
        }

        this.portfolio.SortLevels.Remove(item.Key);
    }

    /// <summary>
    /// The pair matches only if ToBasicObject yields the very object stored under the key; an equal
    /// but distinct object does not count.
    /// </summary>
    private protected override bool RemoveElementItem(KeyValuePair<PdfName, PdfPortfolioField> item)
    {
        var schema = this.Schema;
        var obj = item.Value?.ToBasicObject();
        if (schema is not null && schema.TryGetValue(item.Key, out var value) && ReferenceEquals(value, obj))
        {
            schema.Remove(item.Key);

            if (schema.Count == 0)
            {
                this.RemoveSchema();
            }

            this.portfolio.SortLevels.Remove(item.Key);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Drops the whole Schema entry and every sort level in one step rather than removing keys one
    /// at a time.
    /// </summary>
    private protected override void ClearItems()
    {
        this.RemoveSchema();
        this.portfolio.SortLevels.Clear();
    }

    /// <summary>
    /// Applies the same key-plus-reference rule as RemoveElementItem and returns the position in
    /// enumeration order, or -1 when the collection is empty or nothing matches.
    /// </summary>
    private protected override int IndexOfItem(KeyValuePair<PdfName, PdfPortfolioField> item)
    {
        if (this.CountCore == 0)
        {
            return -1;
        }

        var i = 0;
        var enumerator = this.Schema!.GetEnumerator();
        var obj = item.Value?.ToBasicObject();

        while (enumerator.MoveNext())
        {
            var pair = enumerator.Current;

            if (pair.Key.Equals(item.Key) && ReferenceEquals(pair.Value, obj))
            {
                return i;
            }
            
            i++;
        }

        return -1;
    }

    private protected override bool ContainsItem(KeyValuePair<PdfName, PdfPortfolioField> item)
    {
        return this.IndexOfItem(item) >= 0;
    }

    /// <summary>
    /// Checks that the array has room for CountCore items, then fills it through the converting
    /// enumerator.
    /// </summary>
    private protected override void CopyItemsTo(KeyValuePair<PdfName, PdfPortfolioField>[] array, int arrayIndex)
    {
        PdfCollection.VerifyCopyToArray(array, arrayIndex, this.CountCore);

        foreach (var item in this)
        {
            array[arrayIndex++] = item;
        }
    }

    private protected override IEnumerator<KeyValuePair<PdfName, PdfPortfolioField>> GetItemsEnumerator()
    {
        return this.GetEnumerator();
    }

    /// <summary>
    /// Public struct enumerator, so foreach over this type does not allocate an interface
    /// enumerator.
    /// </summary>
    public Enumerator GetEnumerator()
    {
        return new Enumerator(this.Schema);
    }

    /// <summary>
    /// Wraps the schema enumerator and converts each value only when Current is read. A missing
    /// schema is replaced by an empty read-only dictionary, so enumeration yields nothing.
    /// </summary>
    public struct Enumerator : IEnumerator<KeyValuePair<PdfName, PdfPortfolioField>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfDictionary.Enumerator schemaEnumerator;
        
        internal Enumerator(PdfDictionary? schema)
        {
            this.schemaEnumerator = (schema ?? PdfDictionary.EmptyReadOnly).GetEnumerator();
        }

        /// <summary>
        /// Converts on every access, so reading Current twice makes two conversions.
        /// </summary>
        public KeyValuePair<PdfName, PdfPortfolioField> Current
        {
            get
            {
                var pair = this.schemaEnumerator.Current;
                return new KeyValuePair<PdfName, PdfPortfolioField>(pair.Key, PdfPortfolioField.FromBasicObject(pair.Value));
            }
        }

        public bool MoveNext()
        {
            return this.schemaEnumerator.MoveNext();
        }

        // We redefined IDisposable, because we want this struct to be duck-type compatible with IDisposable enumerator,
        // so we can take advantage of using keyword that does not require casting (TEnumerator)IEnumerator.
        public void Dispose()
        {
            // Nothing to dispose here.
        }

        /// <summary>
        /// The non-generic Current boxes the pair.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        object? IEnumerator.Current => this.Current;

        // Implemented to fully satisfy the IEnumerator interface requirements.
        void IEnumerator.Reset()
        {
            ((IEnumerator)this.schemaEnumerator).Reset();
        }
    }
}
