internal sealed partial class StringArrayNode : EntryCollectionBase<string> {
	/// <summary>
	/// Shows the dictionary's array entry as a list of field names. Every item read or written goes
	/// through the shared item requirement, which allows a string or a dictionary.
	/// </summary>
	internal StringArrayNode(PdfDictionary dictionary) : base(itemRequirement) {
	    this.dictionary = dictionary;
	}
	static StringArrayNode() {
	    // Descriptors shared by all instances: an optional array key, and a required
	    // string-or-dictionary item.
	    fieldsKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864715563), PdfObjectType2.Array, 460, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(System.Nullable<PdfRequirement>));
	    itemRequirement = new RequirementWrapper(PdfObjectType2.StringOrDictionary, 460, PdfRequirement.Required, default(System.Nullable<PdfRequirement>));
	}
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal override DataSource2 Source {
	    get {
		// There is no separate data source, because the entries live in the dictionary's array.
		throw new System.NotSupportedException();
	    }
	}
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private PdfArray Fields {
	    get {
		// The value is cast to PdfArray, so a value of another type makes this getter throw.
		return (PdfArray)dictionary.GetInheritableValue(fieldsKey);
	    }
	    set {
		dictionary.SetInheritableValue(fieldsKey, value);
	    }
	}
	/// <summary>
	/// Creates and stores an empty array the first time one is needed, so adds and inserts always
	/// have a target.
	/// </summary>
	private PdfArray GetOrCreateFields() {
	    PdfArray fields = Fields;
	    if (fields == null) {
		Fields = fields = PdfArray.Create();
	    }
	    return fields;
	}
	/// <summary>
	/// Unset means the array is missing entirely, which is different from an empty array.
	/// </summary>
	public bool IsUnset() {
	    return Fields == null;
	}
	public void SetUnset(bool value) {
	    // True removes the array, and false stores an empty array only on an unset node. Because
	    // nothing happens when the state already matches, existing entries survive
	    // SetUnset(false).
	    if (value != IsUnset()) {
		Fields = value ? null : PdfArray.Create();
	    }
	}
	public bool IsFlagSet() {
	    // Reads the bit selected by 1 in the submit flags kept in the same dictionary.
	    return BitOps.IsSet((int)SubmitFormAction.GetFlags(dictionary), 1);
	}
	public void SetFlag(bool value) {
	    if (value != IsFlagSet()) {
		// Writes back only when the value changes, leaving the other flag bits as they were.
		SubmitFormAction.SetFlags(dictionary, (SubmitFlags)BitOps.Set((int)SubmitFormAction.GetFlags(dictionary), 1, value));
	    }
	}
	/// <summary>
	/// Appends at the end, using the field's dictionary reference when it has one and otherwise its
	/// full name parsed into a byte sequence.
	/// </summary>
	public void AddEntry(FormFieldBase field) {
	    ArgumentValidator.NotNull(field, ResourceStrings.GetString(-1864897567));
	    PdfArray fields = GetOrCreateFields();
	    int index = fields.Count;
	    RequirementWrapper requirement = itemRequirement;
	    Operand value = field.GetDictionary().Reference;
	    if (value == null) {
		value = ByteSequence.Parse(field.GetFullName());
	    }
	    fields.Insert(index, requirement, value);
	}
	private protected override int ItemCount {
	    get {
		// An unset node counts as empty.
		return Fields?.Count ?? 0;
	    }
	}
	private protected override int Capacity {
	    get {
		return Fields?.GetCapacity() ?? 0;
	    }
	}
	private protected override string FormatItem(Operand value) {
	    throw new System.NotSupportedException();
	}
	private protected override Operand ParseItem(string value) {
	    throw new System.NotSupportedException();
	}
	private protected override string GetItem(int index) {
	    // The index must be from 0 to count minus 1, so any index throws on an empty node.
	    if (index < 0 || index >= ItemCount) {
		throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(-1864715560), index, StringFormatter.FormatRange(0, ItemCount - 1));
	    }
	    // An entry that is neither a dictionary nor a byte sequence comes back null from
	    // GetItemName.
	    Operand value = Fields?.Get(index, itemRequirement);
	    if (value == null) {
		return null;
	    }
	    return GetItemName(value);
	}
	private protected override void SetItem(int index, string value) {
	    if (index < 0 || index >= ItemCount) {
		throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(-1864715571), index, StringFormatter.FormatRange(0, ItemCount - 1));
	    }
	    ArgumentValidator.NotNull(value, ResourceStrings.GetString(-1865392708));
	    // Stores the name as a byte sequence, replacing whatever was at that slot, including a
	    // dictionary reference.
	    GetOrCreateFields().Set(index, itemRequirement, ByteSequence.Parse(value));
	}
	private protected override void InsertItem(int index, string value) {
	    // Unlike get and set, insert also accepts an index equal to the count, which appends.
	    if (index < 0 || index > ItemCount) {
		throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(-1864715982), index, StringFormatter.FormatRange(0, ItemCount));
	    }
	    ArgumentValidator.NotNull(value, ResourceStrings.GetString(-1865392708));
	    GetOrCreateFields().Insert(index, itemRequirement, ByteSequence.Parse(value));
	}
	private protected override void RemoveItemAt(int index) {
	    // There is no bounds check here, and an unset node ignores the call.
	    Fields?.RemoveAt(index);
	}
	private protected override int IndexOfItem(string value) {
	    PdfArray fields = Fields;
	    if (fields != null) {
		// A linear search that returns the first name equal to the value; a null value matches the
		// first entry whose name is null.
		for (int i = 0; i < fields.Count; i++) {
		    if (GetItemName(fields.Get(i, itemRequirement)) == value) {
			return i;
		    }
		}
	    }
	    return -1;
	}
	private static string GetItemName(Operand value) {
	    PdfDictionary fieldDictionary = value as PdfDictionary;
	    if (fieldDictionary != null) {
		// Takes the full name from the dictionary's owning field, or from a field created from the
		// dictionary when it has no owner.
		return (fieldDictionary.Owner != null ? (FormFieldBase)fieldDictionary.Owner : FormFieldBase.Create(fieldDictionary)).GetFullName();
	    }
	    ByteSequence text = value as ByteSequence;
	    if (text != null) {
		return text.ToString();
	    }
	    return null;
	}
}
