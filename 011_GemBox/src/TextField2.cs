/// <summary>
/// Represents the text field.
/// </summary>
internal sealed class TextField2 : FieldBase {
    /// <summary>
    /// The key for the maximum-length entry, typed as a number and optional. A single entry of this
    /// field's dictionary stores both the comb limit and the plain maximum length.
    /// </summary>
    private static readonly VersionedName MaxLengthKey;
    /// <summary>
    /// The static constructor sets up the key and registers a factory, so that PDF dictionaries of
    /// this kind can be wrapped as TextField2 objects when they are read.
    /// </summary>
    static TextField2() {
        MaxLengthKey = new VersionedName(StringTable.Get(-1061111415), PdfObjectType.Number, 443, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default(System.Nullable<ReferenceFlags>));
        ObjectSource.Register(PdfObjectFactory.ForDictionary<TextField2>(dictionary => new TextField2(dictionary)));
    }
    internal TextField2(PdfDictionary dictionary) : base(dictionary) {
    }
    /// <summary>
    /// Starts from a new empty dictionary; LoadFrom then applies the bounds and marks the field
    /// type as text.
    /// </summary>
    internal static TextField2 Create(BoundingBox3 bounds) {
        TextField2 field = new TextField2(PdfDictionary.Create());
        field.LoadFrom(bounds);
        return field;
    }
    private protected override void LoadFrom(BoundingBox3 bounds) {
        base.LoadFrom(bounds);
        SetFieldType(FormFieldType.Text);
    }
    public override ControlKind GetFieldType() {
        return ControlKind.Text;
    }
    private protected override object GetValue() {
        return GetText();
    }
    private protected override void SetValue(object value) {
        // The value is cast straight to string, so passing a non-string object throws
        // InvalidCastException.
        SetText((string)value);
    }
    public string GetText() {
        // The current value is decoded from ValueObject, which may hold a string or a stream; see
        // DecodeText.
        return DecodeText((PdfValue)base.ValueObject);
    }
    public void SetText(string value) {
        // The compare-first step avoids replacing the stored object and raising a change
        // notification when the text has not changed.
        if (value != GetText()) {
            base.ValueObject = PdfString.Create(value);
            OnValueChanged();
        }
    }
    private protected override object RawValue {
        get {
            return base.RawValue;
        }
        set {
            base.RawValue = value;
        }
    }
    /// <summary>
    /// Reads the text kept in the raw value slot, separate from the current value that GetText
    /// reads.
    /// </summary>
    internal string GetStoredText() {
        return DecodeText((PdfValue)base.RawValue);
    }
    internal void SetStoredText(string value) {
        if (value != GetStoredText()) {
            base.RawValue = PdfString.Create(value);
            // Listeners are told only when GetText returns null, that is, when no current value is
            // set.
            if (GetText() == null) {
                OnValueChanged();
            }
        }
    }
    public bool GetRequired() {
        return FlagExtensions.ContainsFlags(GetFieldFlags(), FieldFlags.Required);
    }
    public void SetRequired(bool value) {
        SetFieldFlags(FlagExtensions.SetFlags(GetFieldFlags(), FieldFlags.Required, value));
    }
    internal override string DisplayText {
        get {
            return GetText();
        }
        // Unlike SetText, this setter writes the value without comparing it first and without
        // calling OnValueChanged.
        set {
            base.ValueObject = PdfString.Create(value);
        }
    }
    /// <summary>
    /// A string value returns its text. A stream is read fully in decoded form and turned into a
    /// literal string. Null gives null. Any other value falls back to ToString. The null check can
    /// follow the stream check because `as` gives null for a null input.
    /// </summary>
    private static string DecodeText(PdfValue value) {
        if (value is PdfString) {
            return value.ToString();
        }
        PdfStream stream = value as PdfStream;
        if (stream != null) {
            string text;
            using (System.IO.Stream content = stream.OpenStream(StreamAccess.Read, DecodeMode.Decoded, ImageLoadOptions.Default)) {
                text = PdfString.FromBytes(StringEncoding.Literal, new ByteSegment(StreamHelper.ReadAll(content, true).ToArray())).ToString();
            }
            return text;
        }
        if (value == null) {
            return null;
        }
        return value.ToString();
    }
    public bool GetFileSelect() {
        return FlagExtensions.ContainsFlags(GetFieldFlags(), FieldFlags.FileSelect);
    }
    public void SetFileSelect(bool value) {
        if (GetFileSelect() != value) {
            SetFieldFlags(FlagExtensions.SetFlags(GetFieldFlags(), FieldFlags.FileSelect, value));
        }
    }
    public bool GetPassword() {
        return FlagExtensions.ContainsFlags(GetFieldFlags(), FieldFlags.Password);
    }
    public void SetPassword(bool value) {
        if (GetPassword() != value) {
            SetFieldFlags(FlagExtensions.SetFlags(GetFieldFlags(), FieldFlags.Password, value));
            GetAppearance().Invalidate();
        }
    }
    public bool GetSpellCheckEnabled() {
        // The stored flag means the opposite of the property, so true here means the
        // DoNotSpellCheck flag is absent, and the setter writes !value.
        return !FlagExtensions.ContainsFlags(GetFieldFlags(), FieldFlags.DoNotSpellCheck);
    }
    public void SetSpellCheckEnabled(bool value) {
        if (GetSpellCheckEnabled() != value) {
            SetFieldFlags(FlagExtensions.SetFlags(GetFieldFlags(), FieldFlags.DoNotSpellCheck, !value));
        }
    }
    public bool GetMultiline() {
        return FlagExtensions.ContainsFlags(GetFieldFlags(), FieldFlags.Multiline);
    }
    public void SetMultiline(bool value) {
        if (GetMultiline() != value) {
            SetFieldFlags(FlagExtensions.SetFlags(GetFieldFlags(), FieldFlags.Multiline, value));
            GetAppearance().Invalidate();
        }
    }
    public bool GetScrollable() {
        // This works inverted in the same way, on the DoNotScroll flag.
        return !FlagExtensions.ContainsFlags(GetFieldFlags(), FieldFlags.DoNotScroll);
    }
    public void SetScrollable(bool value) {
        if (GetScrollable() != value) {
            SetFieldFlags(FlagExtensions.SetFlags(GetFieldFlags(), FieldFlags.DoNotScroll, !value));
            GetAppearance().Invalidate();
        }
    }
    public bool GetRadiosInUnison() {
        return FlagExtensions.ContainsFlags(GetFieldFlags(), FieldFlags.RadiosInUnison);
    }
    public void SetRadiosInUnison(bool value) {
        if (GetRadiosInUnison() != value) {
            SetFieldFlags(FlagExtensions.SetFlags(GetFieldFlags(), FieldFlags.RadiosInUnison, value));
            GetAppearance().Invalidate();
        }
    }
    /// <summary>
    /// Returns the maximum length only when the Comb flag is clear, and null when it is set.
    /// GetCombLimit below does the reverse, and both read the same entry.
    /// </summary>
    public System.Nullable<int> GetCombCount() {
        if (!FlagExtensions.ContainsFlags(GetFieldFlags(), FieldFlags.Comb)) {
            return GetMaxLength();
        }
        return default(System.Nullable<int>);
    }
    public void SetCombCount(System.Nullable<int> value) {
        if (GetCombCount() != value) {
            if (value.HasValue) {
                // Setting a value clears Comb and stores the length. Setting null removes the
                // length only when Comb is clear. For example, with Comb clear and a length of 10,
                // SetCombCount(null) removes the entry.
                SetFieldFlags(FlagExtensions.SetFlags(GetFieldFlags(), FieldFlags.Comb, false));
                SetMaxLength(value);
            } else if (!FlagExtensions.ContainsFlags(GetFieldFlags(), FieldFlags.Comb)) {
                SetMaxLength(default(System.Nullable<int>));
            }
            // The appearance is invalidated after any change, because the length and layout mode
            // affect how the field is drawn.
            GetAppearance().Invalidate();
        }
    }
    public System.Nullable<int> GetCombLimit() {
        if (!FlagExtensions.ContainsFlags(GetFieldFlags(), FieldFlags.Comb)) {
            return default(System.Nullable<int>);
        }
        return GetMaxLength();
    }
    public void SetCombLimit(System.Nullable<int> value) {
        if (GetCombLimit() != value) {
            if (value.HasValue) {
                // Comb mode is refused for multiline, password or file-select fields; the check
                // runs before any flag or length is changed.
                if (GetMultiline() || GetPassword() || GetFileSelect()) {
                    throw new System.InvalidOperationException(StringTable.Get(-1061111394));
                }
                SetFieldFlags(FlagExtensions.SetFlags(GetFieldFlags(), FieldFlags.Comb, true));
                SetMaxLength(value);
            } else if (FlagExtensions.ContainsFlags(GetFieldFlags(), FieldFlags.Comb)) {
                SetFieldFlags(FlagExtensions.SetFlags(GetFieldFlags(), FieldFlags.Comb, false));
                SetMaxLength(default(System.Nullable<int>));
            }
            GetAppearance().Invalidate();
        }
    }
    internal override System.Nullable<int> GetMaxLength() {
        // When the entry is missing, the null-conditional operator gives null.
        return ((PdfInteger)GetEntry(MaxLengthKey))?.GetValue();
    }
    internal override void SetMaxLength(System.Nullable<int> value) {
        // A null value passes null to SetEntry, not an integer object.
        GetDictionary().SetEntry(MaxLengthKey, value.HasValue ? PdfInteger.Create(value.Value) : null);
    }
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private protected override System.Collections.Generic.IEnumerable<VersionedName> FieldAttributes {
        get {
            // Yields the base attributes first and then appends the maximum-length key, so callers
            // that walk this list include it.
            foreach (VersionedName attribute in base.FieldAttributes) {
                yield return attribute;
            }
            yield return MaxLengthKey;
        }
    }
    internal override FieldNode CreateInstance(BoundingBox3 bounds) {
        // Builds a new empty text field with the given bounds; nothing is copied from this
        // instance.
        return Create(bounds);
    }
    private void CopyMaxLengthFrom(TextField2 source) {
        SetMaxLength(source.GetMaxLength());
    }
    internal override void CopyFrom(FieldSnapshot source) {
        base.CopyFrom(source);
        // The cast requires the source to be a TextField2 and throws otherwise. The maximum length
        // is copied after the base fields.
        CopyMaxLengthFrom((TextField2)source);
    }
}
