/// <summary>
/// Wraps a PDF choice form field dictionary. The option list sits under one inheritable key, and
/// the selected option positions sit under another as a number array kept in ascending order. The
/// public index and option accessors go through a lazily built ChoiceOptionCollection and the
/// selection helpers, and each selection change calls UpdateValueFromSelection. The OnOption* hooks
/// shift or drop stored positions when options are inserted, changed or removed, so selections keep
/// pointing at the same options. Two smaller classes follow: DocumentPictureStore lazily yields
/// pictures from a document and then from list item inlines. AggregateFontCollection merges
/// CmapTable items, reading metrics from the first item and refusing writes.
/// </summary>
internal abstract class ChoiceField : WidgetFormField {
    /// <summary>
    /// Descriptor for the options array, read and written through the inheritable lookups below; it
    /// is optional and allowed from PDF 1.0.
    /// </summary>
    private static readonly PdfKeyDescriptor OptionsKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864713007), PdfObjectType2.Array, 453, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
    /// <summary>
    /// The descriptor admits an array or a single number and is marked PDF 1.4, but this class only
    /// ever reads and writes the entry as a PdfArray.
    /// </summary>
    private static readonly PdfKeyDescriptor SelectedIndicesKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865224082), PdfObjectType2.Array | PdfObjectType2.Number, 453, PdfVersion.PDF_1_4, PdfRequirement.Optional, null);
    /// <summary>
    /// Type rule applied to every item read from or written to the selected-positions array: each
    /// item must be a number.
    /// </summary>
    private static readonly RequirementWrapper IndexKey = new RequirementWrapper(PdfObjectType2.Number, 453, PdfRequirement.Required, null);

    /// <summary>
    /// Built on the first GetOptions call and then reused, so every caller shares one collection
    /// instance.
    /// </summary>
    private ChoiceOptionCollection optionsCache;

    private protected ChoiceField(PdfDictionary dictionary)
        : base(dictionary) {
        }

        /// <summary>
        /// Base setup runs first, then the field type is set to choice.
        /// </summary>
        private protected override void Initialize(BoundingBox2 bounds) {
            base.Initialize(bounds);
            SetFieldType(FormFieldType.Choice);
        }

        public ChoiceOptionCollection GetOptions() {
            if (optionsCache == null) {
                optionsCache = new ChoiceOptionCollection(this, ValueArrayAccessor.Create(this, OptionsKey));
            }
            return optionsCache;
        }

        /// <summary>
        /// Linear scan that returns the lowest selected position; with several selections the
        /// others are ignored, and -1 means nothing is selected.
        /// </summary>
        public int GetSelectedIndex() {
            for (int i = 0; i < GetOptions().Count; i++) {
                if (IsSelected(i)) {
                    return i;
                }
            }
            return -1;
        }

        public void SetSelectedIndex(int index) {
            // -1 clears instead of throwing; any other value outside 0..Count-1 throws, e.g. with
            // 3 options an index of 3 throws and reports the range 0-2.
            if (index == -1) {
                ClearSelection();
                return;
            }
            if (index < 0 || index >= GetOptions().Count) {
                throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(-1864713017), index, StringFormatter.FormatRange(0, GetOptions().Count - 1));
            }
            // Clearing first turns any multi-selection into a single selection.
            ClearSelection();
            SetSelected(index, true);
        }

        public System.Nullable<ChoiceOption> GetSelectedOption() {
            for (int i = 0; i < GetOptions().Count; i++) {
                if (IsSelected(i)) {
                    return GetOptions()[i];
                }
            }
            return null;
        }

        public void SetSelectedOption(System.Nullable<ChoiceOption> option) {
            if (!option.HasValue) {
                ClearSelection();
                return;
            }
            // An option not found in the collection makes the call do nothing, leaving the current
            // selection unchanged.
            int index = GetOptions().IndexOf(option.Value);
            if (index >= 0) {
                ClearSelection();
                SetSelected(index, true);
            }
        }

        internal bool GetSort() {
            return EnumFlagExtensions.HasAllFlags(GetFieldFlags(), FieldFlags.Sort);
        }

        internal void SetSort(bool value) {
            // Writes only when the flag actually changes, and only then invalidates the owner.
            if (GetSort() != value) {
                SetFieldFlags(EnumFlagExtensions.SetFlag(GetFieldFlags(), FieldFlags.Sort, value));
                GetOwner().Invalidate();
            }
        }

        public bool GetCommitOnSelectionChange() {
            return EnumFlagExtensions.HasAllFlags(GetFieldFlags(), FieldFlags.CommitOnSelChange);
        }

        public void SetCommitOnSelectionChange(bool value) {
            if (GetCommitOnSelectionChange() != value) {
                SetFieldFlags(EnumFlagExtensions.SetFlag(GetFieldFlags(), FieldFlags.CommitOnSelChange, value));
            }
        }

        /// <summary>
        /// The direct cast throws if an inherited value exists but is not an array; a missing value
        /// comes back null.
        /// </summary>
        internal PdfArray GetOptionsArray() {
            return (PdfArray)FindInheritedValue(OptionsKey);
        }

        internal void SetOptionsArray(PdfArray value) {
            ResolveDictionary().SetInheritableValue(OptionsKey, value?.ToOperand(false));
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal PdfArray SelectedIndices {
            get {
                // The as-cast means a single number stored under this key reads as null here.
                return FindInheritedValue(SelectedIndicesKey) as PdfArray;
            }
            set {
                ResolveDictionary().SetInheritableValue(SelectedIndicesKey, value?.ToOperand(false));
            }
        }

        /// <summary>
        /// If the changed option is among the selected positions, the field value is recomputed;
        /// list boxes are redrawn either way.
        /// </summary>
        internal void OnOptionChanged(int index) {
            bool selected = false;
            PdfArray indices = SelectedIndices;
            if (indices != null) {
                for (int i = 0; i < indices.Count; i++) {
                    if (((CachedNumber)indices.GetItem(i, IndexKey)).GetInt32() == index) {
                        selected = true;
                    }
                }
            }
            if (selected) {
                UpdateValueFromSelection();
            }
            if (GetFieldReference() == ControlKind.ListBox) {
                RefreshAppearance();
            }
        }

        /// <summary>
        /// Positions at or after the insert point move up by one, so they still name the same
        /// options: inserting at 1 with selections [0,2] gives [0,3].
        /// </summary>
        internal void OnOptionInserted(int index) {
            PdfArray indices = SelectedIndices;
            if (indices != null) {
                for (int i = 0; i < indices.Count; i++) {
                    int selectedIndex = ((CachedNumber)indices.GetItem(i, IndexKey)).GetInt32();
                    if (selectedIndex >= index) {
                        indices.SetItem(i, IndexKey, CachedNumber.FromInt32(selectedIndex + 1));
                    }
                }
            }
            if (GetFieldReference() == ControlKind.ListBox) {
                RefreshAppearance();
            }
        }

        internal void OnOptionRemoved(int index) {
            bool removed = false;
            PdfArray indices = SelectedIndices;
            if (indices != null) {
                // Walks backwards so RemoveAt does not shift an unvisited entry into the current
                // slot. Removing option 1 from selections [0,1,3] yields [0,2].
                for (int i = indices.Count - 1; i >= 0; i--) {
                    int selectedIndex = ((CachedNumber)indices.GetItem(i, IndexKey)).GetInt32();
                    if (selectedIndex == index) {
                        indices.RemoveAt(i);
                        removed = true;
                    } else if (selectedIndex > index) {
                        indices.SetItem(i, IndexKey, CachedNumber.FromInt32(selectedIndex - 1));
                    }
                }
            }
            // The value is recomputed only when a selected option was removed; renumbering alone
            // leaves it as is.
            if (removed) {
                UpdateValueFromSelection();
            }
            if (GetFieldReference() == ControlKind.ListBox) {
                RefreshAppearance();
            }
        }

        /// <summary>
        /// Lazy iterator: SelectedIndices is read when enumeration starts, not when this method is
        /// called.
        /// </summary>
        internal System.Collections.Generic.IEnumerable<int> EnumerateSelectedIndices() {
            PdfArray indices = SelectedIndices;
            if (indices != null) {
                for (int i = 0; i < indices.Count; i++) {
                    yield return ((CachedNumber)indices.GetItem(i, IndexKey)).GetInt32();
                }
            }
        }

        internal int GetSelectedIndexAt(int position) {
            return ((CachedNumber)SelectedIndices.GetItem(position, IndexKey)).GetInt32();
        }

        internal int GetSelectedIndexCount() {
            return SelectedIndices?.Count ?? 0;
        }

        /// <summary>
        /// Inserts before the first larger entry, keeping the array ascending, which
        /// FindSelectedIndexPosition relies on. Adding 2 to [1,3] gives [1,2,3]. The array is
        /// created on first use, and no duplicate check is made.
        /// </summary>
        internal void AddSelectedIndex(int index) {
            PdfArray indices = SelectedIndices;
            if (indices == null) {
                indices = SelectedIndices = PdfArray.Create();
            }
            int position = 0;
            for (; position < indices.Count; position++) {
                if (((CachedNumber)indices.GetItem(position, IndexKey)).GetInt32() > index) {
                    break;
                }
            }
            indices.InsertItem(position, IndexKey, CachedNumber.FromInt32(index));
        }

        internal void RemoveSelectedIndex(int index) {
            PdfArray indices = SelectedIndices;
            for (int i = 0; i < indices.Count; i++) {
                if (((CachedNumber)indices.GetItem(i, IndexKey)).GetInt32() == index) {
                    indices.RemoveAt(i);
                    break;
                }
            }
            // When the last selection is removed, the entry is removed rather than left as an
            // empty array.
            if (indices.Count == 0) {
                SelectedIndices = null;
            }
        }

        internal void ClearSelectedIndices() {
            SelectedIndices = null;
        }

        internal bool ContainsSelectedIndex(int index) {
            return FindSelectedIndexPosition(index) >= 0;
        }

        /// <summary>
        /// The loop stops once an entry exceeds index, relying on ascending order: with [1,4,7,9]
        /// and index 5 it reads 1, 4 and 7, then exits without reading 9 and returns -1.
        /// </summary>
        internal int FindSelectedIndexPosition(int index) {
            PdfArray indices = SelectedIndices;
            if (indices != null) {
                for (int i = 0, selectedIndex = 0; i < indices.Count && selectedIndex <= index; i++) {
                    selectedIndex = ((CachedNumber)indices.GetItem(i, IndexKey)).GetInt32();
                    if (selectedIndex == index) {
                        return i;
                    }
                }
            }
            return -1;
        }

        internal bool IsSelected(int index) {
            return ContainsSelectedIndex(index);
        }

        /// <summary>
        /// Acts only when the state actually changes, so the value is not recomputed for a no-op.
        /// </summary>
        internal void SetSelected(int index, bool selected) {
            if (selected != IsSelected(index)) {
                SetOptionSelected(index, selected);
                UpdateValueFromSelection();
            }
        }

        internal void ClearSelection() {
            ClearSelectionCore();
            UpdateValueFromSelection();
        }

        /// <summary>
        /// Rebuilds the selection from Value, taken as a single string or a string array of export
        /// values; any other value type leaves the selection empty.
        /// </summary>
        internal void SyncSelectionFromValue() {
            string[] values = null;
            object value = Value;
            string text = value as string;
            if (text != null) {
                values = new string[] { text };
            } else {
                string[] array = value as string[];
                if (array != null) {
                    values = array;
                }
            }
            // The old selection is dropped before matching, so none of it survives; values that
            // match no option are skipped.
            ClearSelectedIndices();
            if (values != null) {
                foreach (string item in values) {
                    int index = FindOptionIndex(item);
                    if (index >= 0) {
                        AddSelectedIndex(index);
                    }
                }
            }
            RefreshAppearance();
        }

        /// <summary>
        /// Returns the first option whose export value equals the string under ordinal ==
        /// comparison, or -1.
        /// </summary>
        private int FindOptionIndex(string exportValue) {
            for (int i = 0; i < GetOptions().Count; i++) {
                if (GetOptionExportValue(i) == exportValue) {
                    return i;
                }
            }
            return -1;
        }

        internal string GetOptionExportValue(int index) {
            ChoiceOption option = GetOptions()[index];
            // Falls back to the option's display text when it has no export value.
            return option.ExportValue ?? option.GetText();
        }

        private void CopyChoiceFrom(ChoiceField source) {
            PdfDocument2 document = Document;
            // Within the same document the arrays are shared as-is; from another document they are
            // cloned with indirect objects imported through this document's importer.
            if (ReferenceEquals(document, source.Document)) {
                SetOptionsArray(source.GetOptionsArray());
                SelectedIndices = source.SelectedIndices;
                return;
            }
            SetOptionsArray(source.GetOptionsArray()?.Clone(new System.Func<IndirectObject, Operand>(document.Importer.Import)));
            SelectedIndices = source.SelectedIndices?.Clone(new System.Func<IndirectObject, Operand>(document.Importer.Import));
        }

        internal override void CopyFrom(FormFieldBase source) {
            base.CopyFrom(source);
            CopyChoiceFrom((ChoiceField)source);
        }

        /// <summary>
        /// Gives the options collection read and write access to the array through the field's
        /// inherited lookup, with the key fixed at creation. Unlike SetOptionsArray, SetArray
        /// stores the array without calling ToOperand.
        /// </summary>
        private sealed class ValueArrayAccessor : ListAdapterBase {
            private readonly ChoiceField field;
            private readonly PdfKeyDescriptor key;

            private ValueArrayAccessor(ChoiceField field, PdfKeyDescriptor key) {
                this.field = field;
                this.key = key;
            }

            public static ValueArrayAccessor Create(ChoiceField field, PdfKeyDescriptor key) {
                return new ValueArrayAccessor(field, key);
            }

            public PdfArray GetArray() {
                return (PdfArray)field.FindInheritedValue(key);
            }

            public void SetArray(PdfArray value) {
                field.ResolveDictionary().SetInheritableValue(key, value);
            }
        }
}
internal sealed class ElementSequenceProvider : SequenceProviderBase {
}
internal sealed class ItemSequenceProvider : SequenceProviderBase {
}
internal sealed class DocumentPictureStore : ResourceStore<System.IO.Stream> {
        /// <summary>
        /// Yields the document's picture elements first, then the picture inlines of the given list
        /// items; a null listItems skips the second part. Everything is produced lazily as the
        /// caller enumerates.
        /// </summary>
        internal static System.Collections.Generic.IEnumerable<GemBox.Document.Picture> GetPictures(GemBox.Document.DocumentModel document, System.Collections.Generic.IEnumerable<GemBox.Document.ListItem> listItems) {
            foreach (GemBox.Document.Element element in document.GetChildElements(true, GemBox.Document.ElementType.Picture)) {
                yield return (GemBox.Document.Picture)element;
            }
            if (listItems != null) {
                foreach (GemBox.Document.ListItem listItem in listItems) {
                    foreach (GemBox.Document.Inline inline in listItem.Inlines) {
                        if (inline.ElementType == GemBox.Document.ElementType.Picture) {
                            yield return (GemBox.Document.Picture)inline;
                        }
                    }
                }
            }
        }
}
internal sealed class AggregateFontCollection : FontCollection {
        /// <summary>
        /// Returns false unconditionally for the combined collection.
        /// </summary>
        public override bool IsValid() {
            return false;
        }

        /// <summary>
        /// Each item is cast to CmapTable, and the scan stops at the first symbolic one.
        /// </summary>
        internal override bool HasSymbolicItem() {
            foreach (LocalizedNamedItem item in GetItems()) {
                if (((CmapTable)item).IsSymbolic()) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Names from all items are flattened via LocalizedNameEntries into a culture-keyed
        /// dictionary before wrapping.
        /// </summary>
        public override DictionaryWrapper2 GetLocalizedNames() {
            return new DictionaryWrapper2(LocalizationExtensions.ToCultureKeyDictionary(LocalizedNameEntries), true);
        }

        /// <summary>
        /// Read from the first item only; the matching setters throw NotSupportedException, so the
        /// value cannot be changed through this collection.
        /// </summary>
        public override double Component1() {
            return GetItems().GetFirst().Component2();
        }

        public override void SetComponent1(double value) {
            throw new System.NotSupportedException(ResourceStrings.GetString(-1865142676));
        }

        public override double Component3() {
            return GetItems().GetFirst().Component3();
        }

        public override void SetComponent3(double value) {
            throw new System.NotSupportedException(ResourceStrings.GetString(-1865142676));
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string>> LocalizedNameEntries {
            get {
                // Concatenates each item's Names in item order; entries for the same culture from
                // different items are passed on as they come.
                foreach (LocalizedNamedItem item in GetItems()) {
                    foreach (System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string> entry in ((CmapTable)item).Names) {
                        yield return entry;
                    }
                }
            }
        }
}
