/*
 * Exposes a portfolio's Fields PDF dictionary as a collection of name/field pairs, read lazily
 * from the portfolio dictionary and kept in a cached dictionary. Reads go through
 * LoadFieldDictionary and fall back to null, zero or false when no Fields entry exists. Writes go
 * through EnsureFieldDictionary, which creates the entry on first use. When the last field is
 * removed or the collection is cleared, ResetFieldDictionary drops the entry. Every removal also
 * removes the key from the portfolio's SortLevels. Positions follow the dictionary's enumeration
 * order, and setting or inserting by index is supported only as an append.
 */
using GemBox.Pdf.Objects;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace GemBox.Pdf.Portfolios
{
    /// <summary>
    /// Represents the <see cref="PdfPortfolio.Fields"/> collection.
    /// </summary>
    public sealed partial class PdfPortfolioFieldDictionary : PdfCollection<KeyValuePair<PdfName, PdfPortfolioField>>
    {
        #region PDF support

        /// <summary>
        /// Owning portfolio. Its dictionary holds the Fields entry, and its SortLevels are kept in
        /// step with removals here.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PdfPortfolio portfolio;

        /// <summary>
        /// Null is passed to the base. The backing dictionary is obtained on demand through the
        /// Source and GetSourceDictionary overrides, which both call LoadFieldDictionary.
        /// </summary>
        internal PdfPortfolioFieldDictionary(PdfPortfolio portfolio) : base(null)
        {
            this.portfolio = portfolio;
        }

        /// <summary>
        /// Describes the optional Fields dictionary entry inside the portfolio dictionary. It is
        /// used both to read and to write that entry.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfEntryDescriptor FieldsKeyDescriptor = new PdfEntryDescriptor("Fields", PdfObjectType.Dictionary, 379, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);

        /// <summary>
        /// The keys from here through NumberName are used only by AddDefaultFields to name the
        /// standard fields.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfName AssociatedRelationshipName = PdfName.Create("A_R");

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfName CompressedSizeName = PdfName.Create("CmSz");

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfName CreationDateName = PdfName.Create("CD");

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfName DescriptionName = PdfName.Create("Desc");

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfName NameName = PdfName.Create("N");

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfName ModificationDateName = PdfName.Create("ModDate");

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfName SizeName = PdfName.Create("Size");

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfName NumberName = PdfName.Create("Nm");

        /// <summary>
        /// Reads the Fields entry only while the cache holds no value, then stores the result in
        /// the cache, even when it is null. Later calls return the cached instance, so edits made
        /// to it are seen by every member.
        /// </summary>
        private PdfDictionary LoadFieldDictionary()
        {
            if (!cachedDictionary.HasValue())
            {
                var dictionary = (PdfDictionary)portfolio.GetDictionary().GetEntry(FieldsKeyDescriptor);

                if (dictionary is not null)
                {
                    // The Type key is stripped inside an update scope so that Count, indexing and
                    // enumeration see only field entries. Add and the indexer refuse that key for
                    // the same reason.
                    if (dictionary.ContainsKey(PdfDictionary.TypeRule.GetPdfName()))
                    {
                        using (dictionary.BeginUpdate())
                        {
                            dictionary.Remove(PdfDictionary.TypeRule.GetPdfName());
                        }
                    }
                }

                this.cachedDictionary = (CachedValue<PdfDictionary>)dictionary;
            }

            return cachedDictionary.GetValue();
        }

        /// <summary>
        /// Returns the existing dictionary, or creates an empty one. The cache is set before the
        /// entry is written, so the next LoadFieldDictionary call returns this same instance
        /// instead of reloading.
        /// </summary>
        private PdfDictionary EnsureFieldDictionary()
        {
            var dictionary = LoadFieldDictionary();

            if (dictionary is null)
            {
                dictionary = PdfDictionary.Create(1);
                this.cachedDictionary = (CachedValue<PdfDictionary>)dictionary;
                this.portfolio.GetDictionary().SetEntry(FieldsKeyDescriptor, dictionary);
            }

            return dictionary;
        }

        /// <summary>
        /// Callers invoke this when a removal leaves zero fields, so no empty Fields dictionary is
        /// left in the portfolio. Clearing the cache makes the next load read the now absent entry.
        /// </summary>
        private void ResetFieldDictionary()
        {
            this.cachedDictionary = default;
            this.portfolio.GetDictionary().Remove(FieldsKeyDescriptor.GetPdfName());
        }

        internal override PdfDictionary GetSourceDictionary() => LoadFieldDictionary();

        internal override PdfBasicCollection Source => LoadFieldDictionary();

        /// <summary>
        /// The backing store is a dictionary, so the array, children and collection-core views of
        /// the base class are not supported.
        /// </summary>
        internal override PdfArray GetArray() => throw new NotSupportedException();

        internal override PdfBackingCollection GetChildren() => throw new NotSupportedException();

        internal override PdfDictionaryCollection GetCollectionCore() => throw new NotSupportedException();

        /// <summary>
        /// A missing Fields entry counts as writable, because the first write will create it.
        /// </summary>
        internal override bool IsReadOnlyInternal() => LoadFieldDictionary()?.IsReadOnly ?? false;

        private protected override bool IsReadOnlyCore() => LoadFieldDictionary()?.IsReadOnly ?? false;

        private protected override bool IsSynchronizedCore() => (LoadFieldDictionary() as System.Collections.ICollection)?.IsSynchronized ?? false;

        private protected override object GetSyncRoot() => (LoadFieldDictionary() as System.Collections.ICollection)?.SyncRoot;

        /// <summary>
        /// With no Fields entry there is nothing to reference, so the count is 0.
        /// </summary>
        private protected override int GetRefCountCore() => LoadFieldDictionary()?.GetRefCount() ?? 0;

        private protected override int GetCount() => GetFieldCount();

        private int GetFieldCount() => LoadFieldDictionary()?.Count ?? 0;

        /// <summary>
        /// Creates the Fields entry if needed and adds eight fields under the keys declared above.
        /// Each field is converted with ToBasicObject before it is stored.
        /// </summary>
        internal override void AddDefaultFields()
        {
            var dictionary = EnsureFieldDictionary();

            dictionary.Add(AssociatedRelationshipName, new PdfPortfolioField("Associated relationship", PdfPortfolioFieldDataType.AssociatedRelationship, 6, false, true).ToBasicObject());
            dictionary.Add(CompressedSizeName, new PdfPortfolioField("Compressed size", PdfPortfolioFieldDataType.CompressedSize, 7, true, true).ToBasicObject());
            dictionary.Add(CreationDateName, new PdfPortfolioField("Creation date", PdfPortfolioFieldDataType.CreationDate, 4, true, true).ToBasicObject());
            dictionary.Add(DescriptionName, new PdfPortfolioField("Description", PdfPortfolioFieldDataType.Description, 1, false, false).ToBasicObject());
            dictionary.Add(NameName, new PdfPortfolioField("Name", PdfPortfolioFieldDataType.Name, 0, false, false).ToBasicObject());
            dictionary.Add(ModificationDateName, new PdfPortfolioField("Modification date", PdfPortfolioFieldDataType.ModificationDate, 2, false, true).ToBasicObject());
            dictionary.Add(SizeName, new PdfPortfolioField("Size", PdfPortfolioFieldDataType.Size, 3, false, true).ToBasicObject());
            dictionary.Add(NumberName, new PdfPortfolioField("Number", PdfPortfolioFieldDataType.Number, 5, false, true).ToBasicObject());
        }

        #endregion

        #region IDictionary-like members

        /// <summary>
        /// Adds a <see cref="KeyValuePair{PdfName, PdfPortfolioField}"/> to this portfolio field dictionary.
        /// </summary>
        /// <param name="dataType">The data type of the added portfolio field.</param>
        /// <param name="name">The name of the added field.</param>
        /// <returns>The added <see cref="KeyValuePair{PdfName, PdfPortfolioField}"/>.</returns>
        public KeyValuePair<PdfName, PdfPortfolioField> Add(PdfPortfolioFieldDataType dataType, string name)
        {
            // The field is built before the name is validated, so errors raised by CreateField
            // surface first.
            var field = PdfPortfolioField.CreateField(dataType, name);

            var key = PdfName.Create(name);
            // The Type key is rejected because LoadFieldDictionary strips it, so a field stored
            // under it would vanish on load.
            if (PdfDictionary.TypeRule.GetPdfName().Equals(key))
            {
                throw new ArgumentException("The provided field name value is not valid for the current context.");
            }

            // The pair is added through the collection's Add overload and then returned to the
            // caller.
            var keyValuePair = new KeyValuePair<PdfName, PdfPortfolioField>(PdfName.Create(name), field);

            Add(keyValuePair);

            return keyValuePair;
        }

        /// <summary>
        /// Gets or sets a <see cref="PdfPortfolioField"/> in the dictionary with the specified key.
        /// </summary>
        /// <value>
        /// In the get operation, the portfolio field in the dictionary with the key specified.
        /// </value>
        /// <param name="key">The key of the portfolio field being accessed.</param>
        /// <returns>The portfolio field with the specified key or <c>null</c> if the key is not in the dictionary or key is <c>null</c>.</returns>
        /// <exception cref="InvalidOperationException">You attempt to set a value to a key that already exists in the dictionary.</exception>
        /// <exception cref="ArgumentException"><c>key</c> is a reserved <see cref="PdfName"/>.</exception>
        /// <exception cref="ArgumentNullException"><c>key</c> or <c>value</c> is <c>null</c>.</exception>
        /// <exception cref="NotSupportedException">The property is set and the dictionary is read-only.</exception>
        public PdfPortfolioField this[PdfName key]
        {
            // Returns null when there is no Fields entry or the key is absent. Otherwise a new
            // PdfPortfolioField is built from the stored object on each read.
            get => LoadFieldDictionary()?.TryGetValue(key, out var value) is true ? PdfPortfolioField.FromDictionary(value) : null;
            [param: DisallowNull]
            set
            {
                // Same reserved-key rule as in Add. After the check, the Fields entry is created
                // if missing, and the value is stored under the key, replacing any existing value.
                if (PdfDictionary.TypeRule.GetPdfName().Equals(key))
                {
                    throw new ArgumentException("The provided field name value is not valid for the current context.");
                }

                var dictionary = EnsureFieldDictionary();

                dictionary[key] = (value ?? throw new ArgumentNullException(nameof(value))).ToBasicObject();
            }
        }

        /// <summary>
        /// Determines whether this portfolio field dictionary contains an entry with the specified key.
        /// </summary>
        /// <param name="key">The key to locate in this portfolio field dictionary.</param>
        /// <returns><c>true</c> if this portfolio field dictionary contains an entry with the key; otherwise, <c>false</c>.</returns>
        public bool Contains(PdfName key) => LoadFieldDictionary()?.ContainsKey(key) ?? false;

        /// <summary>
        /// Removes the entry with the specified key from this portfolio field dictionary. The entry is also removed from <see cref="PdfPortfolio.SortLevels"/>.
        /// </summary>
        /// <param name="key">The key of the entry to remove.</param>
        /// <returns><c>true</c> if an entry has been successfully removed; otherwise, <c>false</c>.</returns>
        public bool Remove(PdfName key)
        {
            // SortLevels is touched only when a field was actually removed. If that removal leaves
            // the dictionary empty, the whole Fields entry is dropped first.
            var dictionary = LoadFieldDictionary();

            if (dictionary is not null && dictionary.Remove(key))
            {
                if (dictionary.Count == 0)
                {
                    this.ResetFieldDictionary();
                }

                portfolio.SortLevels.RemoveEntry(key);

                return true;
            }

            return false;
        }

        #endregion

        #region IList-like members

        /// <summary>
        /// Conversion between stored objects and pairs happens directly in the members below, so
        /// the base-class conversion hooks are unsupported.
        /// </summary>
        private protected override KeyValuePair<PdfName, PdfPortfolioField> ParseItem(PdfBasicObject value)
        {
            throw new NotSupportedException();
        }

        private protected override PdfBasicObject CreateObject(KeyValuePair<PdfName, PdfPortfolioField> item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Validates the index against the current count and then walks the enumeration until it
        /// reaches that position, so the cost grows with the index. For example, with 3 fields the
        /// valid range is 0 to 2, and the error message is built from 0 and 2.
        /// </summary>
        private protected override KeyValuePair<PdfName, PdfPortfolioField> GetItemAt(int index)
        {
            if (index < 0 || index >= GetFieldCount())
            {
                throw new ArgumentOutOfRangeException(nameof(index), index, MessageFormatter.FormatPairValues(0, GetFieldCount() - 1));
            }

            int i = 0;
            foreach (var entry in LoadFieldDictionary())
            {
                if (i == index)
                {
                    return new KeyValuePair<PdfName, PdfPortfolioField>(entry.Key, PdfPortfolioField.FromDictionary(entry.Value));
                }
                i++;
            }

            return default;
        }

        private protected override void SetItemAt(int index, KeyValuePair<PdfName, PdfPortfolioField> item)
        {
            throw new NotSupportedException("Updating a portfolio field dictionary item at a specific index is not allowed because it is implemented by setting item value.");
        }

        /// <summary>
        /// A null field value is rejected before the Fields entry is created, so a failed add
        /// leaves the portfolio unchanged.
        /// </summary>
        private protected override void AddItem(KeyValuePair<PdfName, PdfPortfolioField> item)
        {
            if (item.Value is null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            var dictionary = EnsureFieldDictionary();

            dictionary.Add(item.Key, item.Value.ToBasicObject());
        }

        /// <summary>
        /// Only appending is allowed. With 3 fields, index 3 is the only accepted value, and it
        /// adds like AddItem.
        /// </summary>
        private protected override void InsertItem(int index, KeyValuePair<PdfName, PdfPortfolioField> item)
        {
            if (index != GetFieldCount())
            {
                throw new NotSupportedException("Inserting a portfolio field dictionary item at a specific index is not allowed because it is implemented by adding item value.");
            }

            AddItem(item);
        }

        /// <summary>
        /// GetItemAt checks the index and throws before anything changes. The entry is then
        /// removed, the Fields entry is dropped if it became empty, and SortLevels is updated.
        /// </summary>
        private protected override void RemoveItemAt(int index)
        {
            var item = GetItemAt(index);

            var dictionary = LoadFieldDictionary();

            dictionary.Remove(item.Key);

            if (dictionary.Count == 0)
            {
                this.ResetFieldDictionary();
            }

            portfolio.SortLevels.RemoveEntry(item.Key);
        }

        /// <summary>
        /// Compares by reference, so this succeeds only when ToBasicObject on the given field
        /// returns the very object stored under the key. A matching key alone is not enough.
        /// </summary>
        private protected override bool RemoveItem(KeyValuePair<PdfName, PdfPortfolioField> item)
        {
            var dictionary = LoadFieldDictionary();

            var fieldValue = item.Value?.ToBasicObject();

            if (dictionary is not null && dictionary.TryGetValue(item.Key, out var value) && (object)value == fieldValue)
            {
                dictionary.Remove(item.Key);

                if (dictionary.Count == 0)
                {
                    this.ResetFieldDictionary();
                }

                portfolio.SortLevels.RemoveEntry(item.Key);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Drops the whole Fields entry, not just its items, and clears every sort level, because
        /// no field remains to sort by.
        /// </summary>
        private protected override void ClearItems()
        {
            this.ResetFieldDictionary();
            portfolio.SortLevels.Clear();
        }

        /// <summary>
        /// Uses the same test as RemoveItem: an equal key plus the same stored object reference. It
        /// returns the position in enumeration order, or -1 when there are no fields or no match.
        /// </summary>
        private protected override int IndexOfItem(KeyValuePair<PdfName, PdfPortfolioField> item)
        {
            if (GetFieldCount() == 0)
            {
                return -1;
            }

            int i = 0;
            var enumerator = LoadFieldDictionary().GetEnumerator();
            var fieldValue = item.Value?.ToBasicObject();

            while (enumerator.MoveNext())
            {
                var value = enumerator.Current;

                if (value.Key.Equals(item.Key) && (object)value.Value == fieldValue)
                {
                    return i;
                }
                i++;
            }
            return -1;
        }

        private protected override bool ContainsItem(KeyValuePair<PdfName, PdfPortfolioField> item) => IndexOfItem(item) >= 0;

        /// <summary>
        /// Arguments are checked against the field count before any copying, so an array that is
        /// too short fails without being partly filled.
        /// </summary>
        private protected override void CopyItemsTo(KeyValuePair<PdfName, PdfPortfolioField>[] array, int arrayIndex)
        {
            PdfCollection.CheckArguments(array, arrayIndex, GetFieldCount());

            foreach (var value in this)
            {
                array[arrayIndex++] = value;
            }
        }

        /// <summary>
        /// Returns an enumerator that iterates through the <see cref="PdfPortfolioFieldDictionary"/>.
        /// </summary>
        /// <returns>A <see cref="Enumerator"/> for the <see cref="PdfPortfolioFieldDictionary"/>.</returns>
        public Enumerator GetEnumerator() => new Enumerator(LoadFieldDictionary());

        /// <summary>
        /// The Enumerator is built from the loaded dictionary, which is null when the portfolio has
        /// no Fields entry.
        /// </summary>
        private protected override IEnumerator<KeyValuePair<PdfName, PdfPortfolioField>> GetGenericEnumerator() => GetEnumerator();

        #endregion
    }
}
