internal sealed partial class ListBoxControl : ChoiceField {
    static ListBoxControl() {
        // Describes the selected-index entry as an optional number from PDF 1.0. It also registers
        // a factory so that matching dictionaries are wrapped as ListBoxControl.
        itemsProperty = new PdfKeyDescriptor(ResourceStrings.GetString(-1864714718), PdfObjectType2.Number, 453, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(System.Nullable<PdfRequirement>));
        DataSource2.Register(TypeFactory.Create<ListBoxControl>(new System.Func<PdfDictionary, ListBoxControl>(dictionary => new ListBoxControl(dictionary))));
    }
    internal ListBoxControl(PdfDictionary dictionary) : base(dictionary) {
    }
    internal static ListBoxControl Create(BoundingBox2 bounds) {
        // Starts from an empty dictionary; only the rectangle is set.
        ListBoxControl control = new ListBoxControl(PdfDictionary.Create());
        control.SetRectangle(bounds);
        return control;
    }
    public override ControlKind GetKind() {
        return ControlKind.ListBox;
    }
    private protected override object GetValueOverride() {
        return GetValue();
    }
    private protected override void SetValueOverride(object value) {
        SetValue(value);
    }
    /// <summary>
    /// A single stored string comes back as a string, and an array as string[], with every item
    /// cast to ByteSequence. Anything else yields null. These are the same shapes StoreSelection
    /// writes.
    /// </summary>
    public object GetValue() {
        object value = base.RawValue;
        ByteSequence text = value as ByteSequence;
        if (text != null) {
            return text.ToString();
        }
        PdfArray array = value as PdfArray;
        if (array != null) {
            return System.Linq.Enumerable.ToArray<string>(System.Linq.Enumerable.Select<Operand, string>((System.Collections.Generic.IEnumerable<Operand>)array, item => ((ByteSequence)(object)item).ToString()));
        }
        return null;
    }
    public void SetValue(object value) {
        // Stores the raw value first, then rebuilds the selected indices from it.
        StoreSelection(value);
        UpdateSelectedIndices();
    }
    /// <summary>
    /// Joins option display texts with carriage returns and drops the trailing one, so options "A"
    /// and "B" give "A\rB". No options gives an empty string.
    /// </summary>
    internal override string GetText() {
        System.Text.StringBuilder builder = StringBuilderPool.Acquire(16);
        using (EntryCollectionBase<ChoiceOption>.SequenceEnumerator enumerator = GetOptions().GetSequenceEnumerator()) {
            while (enumerator.MoveNext()) {
                ChoiceOption option = enumerator.Current;
                builder.Append(option.GetDisplayText()).Append('\r');
            }
        }
        if (builder.Length > 0) {
            builder.Length--;
        }
        return StringBuilderPool.ToStringAndRelease(builder);
    }
    internal override void SetText(string value) {
    }
    public bool GetMultiSelect() {
        return EnumFlagExtensions.HasAllFlags(GetFlags(), FieldFlags.MultiSelect);
    }
    public void SetMultiSelect(bool value) {
        if (GetMultiSelect() != value) {
            // Turning multi-select off with several items selected keeps only the first selected
            // index. The stored value is rewritten before the flag is cleared. The form is marked
            // dirty only on an actual change.
            if (GetMultiSelect() && !value && GetSelectedCount() > 1) {
                int firstIndex = GetSelectedIndexAt(0);
                ClearSelectedIndices();
                AddSelectedIndex(firstIndex);
                RefreshSelection();
            }
            SetFlags(EnumFlagExtensions.SetFlag(GetFlags(), FieldFlags.MultiSelect, value));
            GetForm().MarkDirty();
        }
    }
    public System.Collections.Generic.ICollection<int> SelectedIndices2 {
        get {
            // Both collections are created over the options on first access and then reused.
            if (selectedIndexCollection == null) {
                selectedIndexCollection = new SelectedIndexCollection(GetOptions());
            }
            return selectedIndexCollection;
        }
    }
    public System.Collections.Generic.ICollection<ChoiceOption> SelectedItems {
        get {
            if (selectedItemCollection == null) {
                selectedItemCollection = new SelectedOptionCollection(GetOptions());
            }
            return selectedItemCollection;
        }
    }
    public int GetSelectedIndex() {
        // A missing entry reads as 0.
        return ((CachedNumber)(object)GetEntryValue(itemsProperty))?.GetInt32() ?? 0;
    }
    public void SetSelectedIndex(int index) {
        // Change is detected before the write, so the form is only marked dirty when the index
        // differs.
        bool changed = !(GetSelectedIndex() == index);
        PdfDictionary dictionary = GetDictionary();
        PdfKeyDescriptor key = itemsProperty;
        // Valid indices run from 0 to Count - 1: with 3 options, 3 throws.
        if (index < 0 || index >= GetOptions().Count) {
            throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(-1864714711), (object)index, StringFormatter.FormatRange((object)0, (object)(GetOptions().Count - 1)));
        }
        dictionary.SetInheritableValue(key, CachedNumber.FromInt32(index));
        if (changed) {
            GetForm().MarkDirty();
        }
    }
    private protected override void SetItemSelected(int index, bool selected) {
        if (selected) {
            AddSelectedIndex(index);
        } else {
            RemoveSelectedIndex(index);
        }
        // Each selection change ends with OnSelectionChanged so dependent state is updated.
        OnSelectionChanged();
    }
    private protected override void ClearSelection() {
        ClearSelectedIndices();
        OnSelectionChanged();
    }
    private protected override void RefreshSelection() {
        // Zero selections store null, one stores a single export value, and more store an array in
        // selected-index order. This matches the forms GetValue reads back.
        int count = GetSelectedCount();
        switch (count) {
        case 0:
            StoreSelection(null);
            return;
        case 1:
            StoreSelection(GetExportValue(GetSelectedIndexAt(0)));
            return;
        default:
            string[] values = new string[count];
            for (int i = 0; i < count; i++) {
                values[i] = GetExportValue(GetSelectedIndexAt(i));
            }
            StoreSelection(values);
            return;
        }
    }
    /// <summary>
    /// A string becomes one byte sequence and a string array becomes an array of them. Any other
    /// value, null included, clears the raw value.
    /// </summary>
    internal void StoreSelection(object value) {
        string text = value as string;
        if (text != null) {
            base.RawValue = ByteSequence.Parse(text);
            return;
        }
        string[] texts = value as string[];
        if (texts != null) {
            base.RawValue = PdfArray.FromItems<ByteSequence>(System.Linq.Enumerable.Select<string, ByteSequence>((System.Collections.Generic.IEnumerable<string>)texts, item => ByteSequence.Parse(item)));
            return;
        }
        base.RawValue = null;
    }
    internal override Annotation CreateControl(BoundingBox2 bounds) {
        return Create(bounds);
    }
}
