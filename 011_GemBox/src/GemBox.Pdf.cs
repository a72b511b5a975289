/*
 * Keeps a named-item permission list inside a PDF dictionary: a selection mode (all, include or
 * exclude), an optional array of text names and an optional numeric fill-form policy. The
 * collection base class reads and edits the names through the array returned by GetItemList,
 * converting each entry between PdfString and string. With no array, as in All mode, inserting,
 * replacing or removing items throws. ApplyToPages then marks pages read-only from the policy and
 * mode, and ToDictionary and CloneDictionary emit frozen dictionaries that also carry a fixed
 * default-policy name.
 */
using System;

internal sealed partial class FormPermissionList : PdfCollection<string>
{
    static FormPermissionList()
    {
        PermissionModeKey = new PdfDictionaryKey(StringLookup.GetString(-1326402292), PdfObjectTypeMask.Name, 455, ExtentSize.PDF_1_0, ResolutionMode.Required);
        PermissionListKey = new PdfDictionaryKey(StringLookup.GetString(-1326405502), PdfObjectTypeMask.Array, 455, ExtentSize.PDF_1_0, ResolutionMode.Optional);
        FillFormPolicyKey = new PdfDictionaryKey(StringLookup.GetString(-1326022644), PdfObjectTypeMask.Number, 0, ExtentSize.PDF_2_0, ResolutionMode.Optional);
        DefaultPolicyKey = new PdfDictionaryKey(StringLookup.GetString(-1326022572), PdfObjectTypeMask.Name, 482, ExtentSize.PDF_1_0, ResolutionMode.Optional);
        DefaultKeyDescriptor = new ColumnDescriptor(PdfObjectTypeMask.String, 455, ResolutionMode.Required);
        DefaultNameValue = PdfName.Create(StringLookup.GetString(-1326402255));
        PolicyTable = new DocumentPermissions[] { DocumentPermissions.None, DocumentPermissions.None, DocumentPermissions.FillForm, DocumentPermissions.CommentAndFillForm };
        // Registers a factory so a parsed dictionary is wrapped in this class.
        IContentSource2.RegisterFactory(PdfObjectFactory.Create<FormPermissionList>(source => new FormPermissionList(source)));
    }

    private FormPermissionList(PdfDictionary dictionary)
        : base(DefaultKeyDescriptor)
    {
        this.backingDictionary = dictionary;
        // Back-link from the dictionary to the wrapper that owns it.
        backingDictionary.Owner = this;
    }

    internal static FormPermissionList Create() { var include = new FormPermissionList(PdfDictionary.CreateIndirect(0)); include.SetMode(SelectionMode.All); return include; }
    /// <summary>
    /// isFilter picks Exclude over Include; with no capacity given the array starts sized for one
    /// entry.
    /// </summary>
    internal static FormPermissionList CreateWithList(bool isFilter, System.Collections.Generic.IEnumerable<string> items, int? capacity) { var result = new FormPermissionList(PdfDictionary.CreateIndirect(0)); result.SetMode(isFilter ? SelectionMode.Exclude : SelectionMode.Include); var fields = PdfArray.Create(capacity ?? 1); foreach (var item in items) { fields.Add(PdfString.FromText(item)); } result.ItemArray = fields; return result; }
    /// <summary>
    /// Builds a direct two-entry dictionary from an already encoded policy index and freezes it
    /// against later edits.
    /// </summary>
    internal static PdfDictionary ToDictionary(PdfInteger resources) { var stamper = PdfDictionary.CreateDirect(2); stamper.Add(FillFormPolicyKey.GetKeyName(), resources); stamper.Add(DefaultPolicyKey.GetKeyName(), DefaultNameValue); stamper.Freeze(); return stamper; }
    internal override IContentSource2 Source { get { return backingDictionary; } }
    [System.Runtime.CompilerServices.SpecialName]
    internal override PdfArray GetItemList() { return ItemArray; }
    private void SetMode(SelectionMode value) { backingDictionary.SetValue(PermissionModeKey, PdfEnumNames.ToName(value)); }
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private PdfArray ItemArray { get { return (PdfArray)backingDictionary.GetValue(PermissionListKey); } set { backingDictionary.SetValue(PermissionListKey, value); } }
    private PdfArray GetRequiredItemArray() { var fields = ItemArray; if (fields == null) { throw new InvalidOperationException(StringLookup.GetString(-1326402265)); } return fields; }

    public bool IsAll() { return (GetMode() == SelectionMode.All); }
    /// <summary>
    /// Turning All off gives Include with an empty array, so the list starts out selecting nothing.
    /// </summary>
    public void SetAll(bool value) { if (value) { SetMode(SelectionMode.All); ItemArray = null; } else { SetMode(SelectionMode.Include); ItemArray = PdfArray.Create(); } }
    public bool IsExclude() { return (GetMode() == SelectionMode.Exclude); }
    /// <summary>
    /// Keeps any existing names and only creates an empty array when none is stored.
    /// </summary>
    public void SetExclude(bool value) { SetMode(value ? SelectionMode.Exclude : SelectionMode.Include); if (ItemArray == null) { ItemArray = PdfArray.Create(); } }
    public DocumentPermissions? GetFillFormPolicy() { return FromIndexValue((PdfInteger)backingDictionary.GetValue(FillFormPolicyKey)); }
    public void SetFillFormPolicy(DocumentPermissions? value) { backingDictionary.SetValue(FillFormPolicyKey, ToIndexValue(value)); }
    /// <summary>
    /// Throws in All mode, where no array is stored.
    /// </summary>
    public void AddPage(PdfPage page) { ArgumentChecker.NotNull(page, StringLookup.GetString(-1326405449)); GetRequiredItemArray().Add(PdfString.FromText(page.GetName())); }
    private protected override void InsertItemAt(int index, string item) { GetRequiredItemArray(); base.InsertItemAt(index, item); }
    private protected override void SetItemAt(int index, string item) { GetRequiredItemArray(); base.SetItemAt(index, item); }
    private protected override void RemoveItemAt(int index) { GetRequiredItemArray(); base.RemoveItemAt(index); }
    /// <summary>
    /// Clearing switches to All and drops the array rather than emptying it, so later inserts throw
    /// until a mode with a list is set.
    /// </summary>
    private protected override void ClearItems() { SetMode(SelectionMode.All); ItemArray = null; }
    private protected override string FromNative(PdfObject value) { return ((PdfString)value).ToString(); }
    private protected override PdfObject ToNative(string item) { return PdfString.FromText(item); }

    internal void ApplyToPages(PdfPageCollection fields)
    {
        // Only an explicit None policy makes every page read-only; a missing policy (null) falls
        // through to the mode switch.
        var noFields = (GetFillFormPolicy() == DocumentPermissions.None);
        if (noFields)
        {
            foreach (var field in fields) { field.SetReadOnly(true); }
        }
        else
        {
            switch (GetMode())
            {
                // An unknown mode is treated like All.
                default:
                case SelectionMode.All: foreach (var field in fields) { field.SetReadOnly(true); } break;
                // Listed names with no matching page are skipped.
                case SelectionMode.Include: using (var enumerator = GetStructEnumerator()) { while (enumerator.MoveNext()) { var name = enumerator.Current; var field = fields[name]; if (field != null) { field.SetReadOnly(true); } } } break;
                case SelectionMode.Exclude:
                    // Ordinal comparison, so names must match exactly, case included.
                    var excluded = new System.Collections.Generic.HashSet<string>(this, System.StringComparer.Ordinal);
                    foreach (var field in fields) { if (!excluded.Contains(field.GetName())) { field.SetReadOnly(true); } }
                    break;
            }
        }
    }

    internal PdfDictionary CloneDictionary()
    {
        // Deep copy, so the frozen result shares no nested objects with this list's dictionary.
        var stamper = (PdfDictionary)backingDictionary.CreateCloner().WithDeepCopy(true).Execute();
        stamper.Remove(PdfDictionary.TypeKey.GetKeyName());
        stamper.Add(DefaultPolicyKey.GetKeyName(), DefaultNameValue);
        stamper.Freeze();
        return stamper;
    }

    /// <summary>
    /// The search starts at index 1, so None maps to 1, FillForm to 2 and CommentAndFillForm to 3;
    /// any other value is not found (-1) and throws.
    /// </summary>
    internal static PdfInteger ToIndexValue(DocumentPermissions? value) { if (value == null) { return null; } var index = Array.IndexOf(PolicyTable, value.Value, 1); if (index > 0) { return PdfInteger.Create(index); } throw new NotSupportedException(StringLookup.GetString(-1326402098)); }

    /// <summary>
    /// Indexes outside 1..3 read back as null, not as an error; for example 0 or 4 gives null,
    /// while 1 gives None.
    /// </summary>
    internal static DocumentPermissions? FromIndexValue(PdfInteger value) { if (value == null) { return null; } var index = value.ToInt32(); return ((index <= 0) || (index >= PolicyTable.Length)) ? null : PolicyTable[index]; }
}
