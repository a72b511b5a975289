using System;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Forms
{
    /// <summary>
    /// Represents a choice field, in which the user can select zero, one or more options.
    /// </summary>
    public abstract class PdfChoiceField : PdfVariableTextField
    {
        private protected PdfChoiceField(PdfDictionary dictionary) : base(dictionary) { }

        #region Items

        /// <summary>
        /// Option list entry; the item collection parses each element into a PdfChoiceFieldItem.
        /// </summary>
        internal static readonly PdfPropertyInfo OptionsKey = new PdfPropertyInfo("Opt", PdfObjectType.Array, 453, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);
        /// <summary>
        /// Selected item indices; InsertSelectedIndex keeps them in ascending order, and
        /// IndexOfSelectedIndex relies on that order to stop early.
        /// </summary>
        internal static readonly PdfPropertyInfo SelectedIndicesKey = new PdfPropertyInfo("I", PdfObjectType.Array | PdfObjectType.Number, 453, PdfVersion.PDF_1_4, PdfEntryRequirement.Optional, null);
        internal static readonly ArrayElementInfo IndexElementSchema = new ArrayElementInfo(PdfObjectType.Number, 453, PdfEntryRequirement.Required, null);

        /// <summary>
        /// Created on the first read of Items and reused after that.
        /// </summary>
        private PdfChoiceFieldItemCollection? itemCollection;

        /// <summary>
        /// Runs the base widget setup first, then marks the field as a choice field; subclasses add
        /// their own flags after calling this.
        /// </summary>
        private protected override void InitializeWidget(PdfRectangle rect)
        {
            base.InitializeWidget(rect);
            SetFieldType(FormFieldType.Choice);
        }

        /// <summary>
        /// Gets the collection of items in the field's options list.
        /// </summary>
        /// <value>The collection of items in the field's options list.</value>
        public PdfChoiceFieldItemCollection Items
        {
            get
            {
                // The binding reads and writes the Opt entry on each access, so the collection
                // works on the dictionary's current array.
                if (itemCollection == null)
                    itemCollection = new PdfChoiceFieldItemCollection(this, SelectionArrayBinding.Create(this, OptionsKey));
                return itemCollection;
            }
        }

        /// <summary>
        /// Gets or sets the index of the selected item in the <see cref="Items"/> collection.<br/>
        /// Use -1 to denote that no item is selected.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">The value, when set, is less than -1 or greater than the <seealso cref="Items"/> count.</exception>
        /// <value>The index of the selected item, in the <see cref="Items"/> collection.</value>
        public int SelectedIndex
        {
            // Scans items in order, so it returns the lowest selected index: with selection [2, 5]
            // it returns 2.
            get
            {
                int count = Items.Count;

                for (int i = 0; i < count; i++)
                {
                    if (IsIndexSelected(i))
                        return i;
                }

                return -1;
            }
            set
            {
                // -1 clears the selection; any other value must be within 0..Count-1, so an empty
                // list accepts only -1.
                if (value == -1)
                {
                    ClearSelection();
                    return;
                }
                else if (value < 0 || value >= Items.Count)
                    throw new ArgumentOutOfRangeException(nameof(value), value, PdfFormatter.FormatPairValues(0, Items.Count - 1));

                // Clearing first leaves only this index selected, even where several were selected
                // before.
                ClearSelection();
                SetIndexSelected(value, true);
            }
        }

        /// <summary>
        /// Gets or sets the first selected item in the <see cref="Items"/> collection.
        /// </summary>
        /// <value>The first selected item in the <see cref="Items"/> collection.</value>
        public PdfChoiceFieldItem? SelectedItem
        {
            get
            {
                // Same scan as SelectedIndex, returning the item instead of its index.
                int count = Items.Count;

                for (int i = 0; i < count; i++)
                {
                    if (IsIndexSelected(i))
                        return Items[i];
                }

                return null;
            }
            set
            {
                if (value == null)
                    ClearSelection();
                else
                {
                    int index = Items.IndexOf(value.Value);

                    // An item not found in the list is ignored, and the selection and value stay
                    // as they were.
                    if (index >= 0)
                    {
                        ClearSelection();
                        SetIndexSelected(index, true);
                    }
                }
            }
        }

        #endregion

        #region Sort

        internal bool IsSorted() => EnumFlags.HasFlag(GetFieldFlags(), FieldFlag.Sort);

        internal void SetSorted(bool value)
        {
            // Flags are written and the appearance reset only when the sort state actually
            // changes.
            if (IsSorted() != value)
            {
                SetFieldFlags(EnumFlags.SetFlag(GetFieldFlags(), FieldFlag.Sort, value));
                Appearance.Reset();
            }
        }

        #endregion

        #region CommitSelectedValueImmediately

        /// <summary>
        /// Gets or sets a value that indicates whether to commit selected value immediately (after a change in the state of the selected items).
        /// </summary>
        public bool CommitSelectedValueImmediately
        {
            get => EnumFlags.HasFlag(GetFieldFlags(), FieldFlag.CommitOnSelChange);
            set
            {
                // Writes the flags only when the value changes.
                if (CommitSelectedValueImmediately != value)
                    SetFieldFlags(EnumFlags.SetFlag(GetFieldFlags(), FieldFlag.CommitOnSelChange, value));
            }
        }

        #endregion

        /// <summary>
        /// Casts whatever is stored under Opt; the item collection reaches the same entry through
        /// SelectionArrayBinding.
        /// </summary>
        internal PdfArray GetOptionsArray() => (PdfArray)FindEntry(OptionsKey);

        internal void SetOptionsArray(PdfArray? value) => GetWritableDictionary().SetEntry(OptionsKey, value?.GetWritable(false));

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfArray? SelectedIndicesArray
        {
            // A null result means no index is selected; ClearSelectedIndices and
            // RemoveSelectedIndex assign null to represent an empty selection.
            get => FindEntry(SelectedIndicesKey) as PdfArray;
            set => GetWritableDictionary().SetEntry(SelectedIndicesKey, value?.GetWritable(false));
        }

        #region (Selected) Indices

        /// <summary>
        /// Called after the item at index is replaced. The indices stay valid, but if that index
        /// was selected the value is rebuilt, because the new item may carry a different export
        /// value.
        /// </summary>
        internal void OnItemRemoving(int index)
        {
            bool isIndexAdded = false;

            var indices = SelectedIndicesArray;
            if (indices != null)
            {
                int count = indices.Count;
                // This loop only detects a match; it does not change the array.
                for (int i = 0; i < count; i++)
                {
                    int topIndex = ((PdfInteger)indices.ResolveItem(i, IndexElementSchema)).Value;
                    if (topIndex == index && isIndexAdded == false)
                        isIndexAdded = true;
                }
            }

            if (isIndexAdded)
                SyncValueFromSelection();

            // Only list boxes refresh their appearances on item changes here; other choice fields
            // refresh through their selection methods.
            if (FieldType == PdfFieldType.ListBox)
                RefreshAppearances();
        }

        /// <summary>
        /// Shifts every selected index at or after the insertion point up by one, so the same
        /// options stay selected: selection [1, 3] with an insert at 2 becomes [1, 4]. The value is
        /// not resynced because no selected item changed.
        /// </summary>
        internal void OnItemInserted(int index)
        {
            var indices = SelectedIndicesArray;
            if (indices != null)
            {
                int count = indices.Count;
                for (int i = 0; i < count; i++)
                {
                    int topIndex = ((PdfInteger)indices.ResolveItem(i, IndexElementSchema)).Value;
                    if (topIndex >= index)
                        indices.SetResolvedItem(i, IndexElementSchema, PdfInteger.Create(++topIndex));
                }
            }

            if (FieldType == PdfFieldType.ListBox)
                RefreshAppearances();
        }

        /// <summary>
        /// Drops the removed index from the selection and shifts larger ones down by one: [1, 3, 5]
        /// with removal of 3 becomes [1, 4]. The value is rebuilt only if a selected item went
        /// away.
        /// </summary>
        internal void OnItemRemoved(int index)
        {
            bool isIndexRemoved = false;

            var indices = SelectedIndicesArray;
            if (indices != null)
            {
                // Walks backwards so RemoveAt does not shift elements that are still to be
                // visited.
                for (int i = indices.Count - 1; i >= 0; i--)
                {
                    int topIndex = ((PdfInteger)indices.ResolveItem(i, IndexElementSchema)).Value;
                    if (topIndex == index)
                    {
                        indices.RemoveAt(i);
                        if (isIndexRemoved == false)
                            isIndexRemoved = true;
                    }
                    else if (topIndex > index)
                        indices.SetResolvedItem(i, IndexElementSchema, PdfInteger.Create(--topIndex));
                }
            }

            if (isIndexRemoved)
                SyncValueFromSelection();

            if (FieldType == PdfFieldType.ListBox)
                RefreshAppearances();
        }

        /// <summary>
        /// Yields the stored indices in array order, which is ascending when they were written by
        /// InsertSelectedIndex. The array is fetched once, when enumeration starts.
        /// </summary>
        internal IEnumerable<int> GetSelectedIndices()
        {
            var indices = SelectedIndicesArray;
            if (indices != null)
            {
                for (int i = 0, index = -1; i < indices.Count; i++)
                {
                    index = ((PdfInteger)indices.ResolveItem(i, IndexElementSchema)).Value;
                    yield return index;
                }
            }
        }

        /// <summary>
        /// Requires a non-empty selection; SyncValueFromSelection checks GetSelectedCount before
        /// calling this.
        /// </summary>
        internal int GetSelectedIndexAt(int selectedIndex) => ((PdfInteger)SelectedIndicesArray!.ResolveItem(selectedIndex, IndexElementSchema)).Value;

        internal int GetSelectedCount() => SelectedIndicesArray?.Count ?? 0;

        internal void InsertSelectedIndex(int index)
        {
            var indices = SelectedIndicesArray;
            if (indices == null)
                indices = SelectedIndicesArray = PdfArray.Create();

            int i = 0;
            for (; i < indices.Count; i++)
            {
                if (((PdfInteger)indices.ResolveItem(i, IndexElementSchema)).Value > index)
                    break;
            }

            indices.InsertResolvedItem(i, IndexElementSchema, PdfInteger.Create(index));
        }

        internal void RemoveSelectedIndex(int index)
        {
            var indices = SelectedIndicesArray!;
            for (int i = 0; i < indices.Count; i++)
            {
                if (((PdfInteger)indices.ResolveItem(i, IndexElementSchema)).Value == index)
                {
                    indices.RemoveAt(i);
                    break;
                }
            }

            if (indices.Count == 0)
                SelectedIndicesArray = null;
        }

        internal void ClearSelectedIndices() => SelectedIndicesArray = null;

        internal bool ContainsSelectedIndex(int index) => IndexOfSelectedIndex(index) >= 0;

        internal int IndexOfSelectedIndex(int index)
        {
            var indices = SelectedIndicesArray;

            if (indices != null)
            {
                for (int i = 0, topIndex = 0; i < indices.Count && topIndex <= index; i++)
                {
                    topIndex = ((PdfInteger)indices.ResolveItem(i, IndexElementSchema)).Value;
                    if (topIndex == index)
                        return i;
                }
            }

            return -1;
        }

        internal bool IsIndexSelected(int index) => ContainsSelectedIndex(index);

        /// <summary>
        /// Does nothing when the index is already in the requested state; otherwise the subclass
        /// applies the change and the value is recomputed from the new selection.
        /// </summary>
        internal void SetIndexSelected(int index, bool selected)
        {
            if (selected != IsIndexSelected(index))
            {
                ApplySelection(index, selected);
                SyncValueFromSelection();
            }
        }

        internal void ClearSelection()
        {
            // The selection is emptied before the value is derived from it, so the value comes out
            // as for zero selected items.
            ResetSelection();
            SyncValueFromSelection();
        }

        /// <summary>
        /// Rebuilds the selection from Value: a string selects at most one item, a string array may
        /// select several, and any other value leaves nothing selected. Strings with no item whose
        /// export value matches are skipped; with items A and B and no export values, "B" selects
        /// index 1.
        /// </summary>
        internal void SyncSelectionFromValue()
        {
            string[]? array = null;

            switch (Value)
            {
                case string stringValue:
                    array = new string[] { stringValue };
                    break;
                case string[] arrayValue:
                    array = arrayValue;
                    break;
            }

            ClearSelectedIndices();

            if (array != null)
            {
                foreach (string value in array)
                {
                    int index = GetIndexWithExportValue(value);
                    if (index >= 0)
                        InsertSelectedIndex(index);
                }
            }

            RefreshAppearances();
        }

        /// <summary>
        /// Linear search; the first match wins if several items share an export value.
        /// </summary>
        private int GetIndexWithExportValue(string value)
        {
            int count = Items.Count;
            for (int i = 0; i < count; i++)
            {
                if (GetItemExportValue(i) == value)
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Falls back to the display text when the item has no export value.
        /// </summary>
        internal string GetItemExportValue(int index)
        {
            PdfChoiceFieldItem item = Items[index];
            return item.ExportValue ?? item.Value;
        }

        /// <summary>
        /// Within one document, the source arrays are assigned directly. Across documents, they are
        /// cloned with a converter from the target document's MetadataChanger, which maps indirect
        /// objects.
        /// </summary>
        private void CopyFrom(PdfChoiceField field)
        {
            var document = Document!;

            if (ReferenceEquals(document, field.Document))
            {
                SetOptionsArray(field.GetOptionsArray());
                SelectedIndicesArray = field.SelectedIndicesArray;
            }
            else
            {
                Func<PdfIndirectObject, PdfBasicObject> objectConverter = document.MetadataChanger.UpdateObject;
                SetOptionsArray(field.GetOptionsArray()?.Clone(objectConverter));
                SelectedIndicesArray = field.SelectedIndicesArray?.Clone(objectConverter);
            }
        }

        /// <summary>
        /// Copies the base field data first; the cast throws if field is not a choice field.
        /// </summary>
        internal override void CopyFrom(PdfField field)
        {
            base.CopyFrom(field);
            CopyFrom((PdfChoiceField)field);
        }

        #endregion

        /// <summary>
        /// Exposes one entry of the field dictionary as an AnnotationHost with an Array property;
        /// this is how the item collection reads and replaces the Opt array.
        /// </summary>
        private sealed class SelectionArrayBinding : AnnotationHost
        {
            private readonly PdfChoiceField field;
            private readonly PdfPropertyInfo key;

            private SelectionArrayBinding(PdfChoiceField field, PdfPropertyInfo key)
            {
                this.field = field;
                this.key = key;
            }

            public static SelectionArrayBinding Create(PdfChoiceField field, PdfPropertyInfo key) => new SelectionArrayBinding(field, key);

            public PdfArray Array
            {
                // Casts the stored entry, so a value under the key that is not an array throws
                // here.
                get => (PdfArray)field.FindEntry(key);
                set => field.GetWritableDictionary().SetEntry(key, value);
            }
        }
    }
}
