/*
 * Exposes a form dictionary, taken from the owning IEditable, through typed accessors for its
 * fields array, its default resources dictionary and its calculation order array. Each entry is
 * described by a static ValueDescriptor that fixes its object type and whether it is required. The
 * constructor attaches the owner's dictionary to this object. InitializeEntries fills the two
 * required entries with a fresh empty array and a fresh empty dictionary. GetFields and
 * GetCalculationOrder build their list wrappers on first call and cache them. The nested lists
 * reject null items, and through RemoveIfEmpty they pass null to the owner's
 * __n90e4f126fa40c44bb2d03f8f member.
 */
using System;

internal sealed partial class AcroForm : EncodingBase
{
    /// <summary>
    /// Source of the dictionary behind every accessor. GetDictionary and Source call its
    /// __nb4b082ff8199f92e98f18009 member on each use; they do not keep a copy.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly IEditable owner;

    /// <summary>
    /// Null until GetFields is first called. After that it holds the one FieldList that every later
    /// call returns.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private FieldList fields;

    /// <summary>
    /// Null until GetCalculationOrder is first called. After that it holds the one
    /// CalculationOrderList that every later call returns.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private CalculationOrderList calculationOrder;

    internal AcroForm(IEditable editable)
    {
        owner = editable;
        // Attaching the dictionary here is what lets HasDefaultResources find it through
        // PdfObjectExtensions.GetAttachedDictionary.
        PdfObjectExtensions.AttachDictionary(this, owner.__nb4b082ff8199f92e98f18009());
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly ValueDescriptor FieldsEntry = new ValueDescriptor(StringTable.GetLabel(-535442554), ObjectType.Array, 236, PdfVersion.PDF_1_0, PdfRequirement.Required, default);

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly ValueDescriptor DefaultResourcesEntry = new ValueDescriptor(StringTable.GetLabel(-535600462), ObjectType.Dictionary, 237, PdfVersion.PDF_1_0, PdfRequirement.Required, default);

    /// <summary>
    /// Of the three descriptors, this is the only optional entry.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly ValueDescriptor CalculationOrderEntry = new ValueDescriptor(StringTable.GetLabel(-535442518), ObjectType.Array, 237, PdfVersion.PDF_1_0, PdfRequirement.Optional, default);

    internal override IEditable Owner => owner;

    [System.Runtime.CompilerServices.SpecialName]
    internal override PdfDictionary2 GetDictionary()
    {
        return owner.__nb4b082ff8199f92e98f18009();
    }

    internal override ObjectCollectionBase Source => owner.__nb4b082ff8199f92e98f18009();

    internal override void InitializeEntries()
    {
        // Sets both required entries to fresh empty values. The optional calculation order entry
        // is left absent.
        GetDictionary().araz(FieldsEntry, PdfArray2.bxjh());
        GetDictionary().araz(DefaultResourcesEntry, PdfDictionary2.araa());
    }

    internal static bool HasFields(PdfDictionary2 dictionary)
    {
        // Returns false for a null dictionary, a missing key, a value that is not a PdfArray2, or
        // an empty array. Only a present array with at least one element gives true; for example,
        // a fields entry holding a dictionary yields false.
        if (dictionary != null && dictionary.ContainsKey(FieldsEntry.aapn()))
        {
            PdfArray2 pdfArray = dictionary.aray(FieldsEntry) as PdfArray2;
            if (pdfArray != null)
            {
                return pdfArray.Count > 0;
            }
        }
        return false;
    }

    /// <summary>
    /// ProxyAccessor.Create binds the list to this form's fields entry, so the list works on that
    /// entry and not on a separate copy.
    /// </summary>
    public CollectionBase<dje_zDHU3A69C4XWDYE9GTWJ63TEA8YYTX6MBCKANBKYJ_ejd> GetFields() => fields ?? (fields = new FieldList(this, ProxyAccessor.Create(this, FieldsEntry)));

    internal bool HasDefaultResources()
    {
        // When no dictionary is attached, the null-conditional and the ?? false give false instead
        // of throwing.
        return PdfObjectExtensions.GetAttachedDictionary(this)?.ContainsKey(DefaultResourcesEntry.aapn()) ?? false;
    }

    public cwz DefaultResources
    {
        get
        {
            return GetDefaultResources();
        }
        [param: System.Diagnostics.CodeAnalysis.DisallowNull]
        set
        {
            AcroForm a = this;
            ValueDescriptor o = DefaultResourcesEntry;
            // Null is rejected before anything is written, so this setter never clears the entry.
            if (value == null)
            {
                throw new ArgumentNullException(StringTable.GetLabel(-535442472));
            }
            // What gets stored is the result of czfz(false) on the value's
            // __nb4b082ff8199f92e98f18009 object, not the value itself.
            PdfObjectExtensions.SetObjectEntry(a, o, value.__nb4b082ff8199f92e98f18009().czfz(false));
        }
    }

    public CollectionBase<cwz> GetCalculationOrder() => calculationOrder ?? (calculationOrder = new CalculationOrderList(this, ProxyAccessor.Create(this, CalculationOrderEntry)));

    public override string ToString()
    {
        // Calling GetFields and GetCalculationOrder here creates and caches both lists if they did
        // not exist yet.
        return string.Format(null, StringTable.GetLabel(-535442477), GetFields().Count, DefaultResources, GetCalculationOrder().Count);
    }

    /// <summary>
    /// Items of this list must be dictionaries. They are Required but not RequiredIndirect, unlike
    /// the items of FieldList.
    /// </summary>
    private sealed class CalculationOrderList : hjk<cwz>
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly AcroForm form;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly IValueReference reference;

        internal CalculationOrderList(AcroForm form, IValueReference reference) : base(reference, ItemSchema)
        {
            this.form = form;
            this.reference = reference;
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly ClassDescriptor ItemSchema = new ClassDescriptor(ObjectType.Dictionary, 236, PdfRequirement.Required, default);

        private protected override Value2 GetItemObject(cwz item)
        {
            return item.__nb4b082ff8199f92e98f18009();
        }

        private protected override void SetItem(int index, cwz item, bool inserting)
        {
            // Only validates: a null item throws. Nothing else happens on a set or an insert.
            ArgumentGuard.ThrowIfNull(item, StringTable.GetLabel(-535376828));
        }

        private protected override void RemoveIfEmpty()
        {
            // The owner call is made only when the form has no fields, so nothing is passed to the
            // owner while fields remain.
            if (form.GetFields().Count == 0)
            {
                form.Owner.__n90e4f126fa40c44bb2d03f8f(null);
            }
        }
    }

    /// <summary>
    /// Items must be dictionaries held indirectly, as set by PdfRequirement.RequiredIndirect in
    /// ItemSchema.
    /// </summary>
    private sealed class FieldList : hjk<dje_zDHU3A69C4XWDYE9GTWJ63TEA8YYTX6MBCKANBKYJ_ejd>
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly AcroForm form;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly IValueReference reference;

        internal FieldList(AcroForm form, IValueReference reference) : base(reference, ItemSchema)
        {
            this.form = form;
            this.reference = reference;
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly ClassDescriptor ItemSchema = new ClassDescriptor(ObjectType.Dictionary, 236, PdfRequirement.RequiredIndirect, default);

        private protected override Value2 GetItemObject(dje_zDHU3A69C4XWDYE9GTWJ63TEA8YYTX6MBCKANBKYJ_ejd item)
        {
            return item.__nb4b082ff8199f92e98f18009();
        }

        private protected override void SetItem(int index, dje_zDHU3A69C4XWDYE9GTWJ63TEA8YYTX6MBCKANBKYJ_ejd item, bool inserting)
        {
            ArgumentGuard.ThrowIfNull(item, StringTable.GetLabel(-535376828));
        }

        private protected override void RemoveIfEmpty()
        {
            // Unlike CalculationOrderList, this makes the owner call without checking the other
            // list.
            form.Owner.__n90e4f126fa40c44bb2d03f8f(null);
        }
    }
}
