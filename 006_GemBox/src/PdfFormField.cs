/*
 * Wraps a PDF dictionary as a form field whose parent, name and kids are stored as inheritable
 * dictionary entries. The constructor links wrapper and dictionary both ways, and the static
 * constructor registers a factory with DataSource2 so dictionaries can be wrapped as this type. A
 * field's owner collection is its parent's kids. With no parent, it is the FDF document's field
 * collection, but only when that collection contains the field. Setting the owner collection just
 * rewrites the parent entry.
 */
using System;

internal sealed partial class PdfFormField : CidSystemInfoBase, Element2, IResourcePair
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor ParentKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864715282), PdfObjectType2.Dictionary, 440, PdfVersion.PDF_1_0, PdfRequirement.Indirect);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor NameKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865222163), PdfObjectType2.String, 441, PdfVersion.PDF_1_0, PdfRequirement.Optional);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor KidsKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864715627), PdfObjectType2.Array, 441, PdfVersion.PDF_1_0, PdfRequirement.Optional);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private OwnedItemCollection3 kids;

    private PdfFormField(PdfDictionary a)
    {
        // The back-reference lets code that holds only a dictionary reach its wrapper, as
        // GetDocument does with the owner's wrapper.
        this.Near = a;
        this.Near.Wrapper = this;
    }

    static PdfFormField() => DataSource2.Register(TypeFactory.Create<PdfFormField>(a => new PdfFormField(a)));

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal override DataSource2 Source => this.Near;

    [System.Runtime.CompilerServices.SpecialName]
    internal override PdfDictionary GetDictionary() => this.Near;

    /// <summary>
    /// Returns null when the dictionary has no owner; an owner wrapper of another type makes the
    /// cast throw InvalidCastException.
    /// </summary>
    internal PdfDocument2 GetDocument() => (PdfDocument2) this.Near.Owner?.Wrapper;

    internal static PdfFormField CreateNew()
    {
        PdfFormField field = new PdfFormField(PdfDictionary.Create());
        // A newly created field starts with an empty kids array rather than no kids entry.
        field.InitializeNew();
        return field;
    }

    internal override void InitializeNew() => this.SetKids(PdfArray.Create());

    public OwnedItemCollection3 GetKids()
    {
        // The collection is built on the first call from the resolved Kids entry and reused by
        // every later call.
        if (this.kids == null)
            this.kids = new OwnedItemCollection3((CidSystemInfoBase) this, Resolver.Resolve((CidSystemInfoBase) this, PdfFormField.KidsKey));
        return this.kids;
    }

    internal OwnedItemCollection3 GetOwnerCollection()
    {
        if (this.GetParent() != null)
            return this.GetParent().GetKids();
        FdfDocument fdfDocument = this.GetDocument()?.GetFdfDocument();
        // A parentless field counts as owned by the document's field collection only if that
        // collection already contains it; otherwise the result is null.
        return fdfDocument != null && fdfDocument.GetFieldCollection().Contains(this) ? fdfDocument.GetFieldCollection() : (OwnedItemCollection3) null;
    }

    /// <summary>
    /// Passing null clears the parent entry; a collection makes its owning field the parent.
    /// </summary>
    internal void SetOwnerCollection(OwnedItemCollection3 a) => this.SetParent(a?.Parent());

    private void SetParent(PdfFormField a) => this.Near.SetInheritableValue(PdfFormField.ParentKey, a != null ? a.GetDictionary() : null);

    /// <summary>
    /// Returns null when no name value is found.
    /// </summary>
    internal string GetName() => this.Near.GetInheritableValue(PdfFormField.NameKey)?.ToString();

    internal void SetName(string a) => this.Near.SetInheritableValue(PdfFormField.NameKey, ByteSequence.FromNullable(a));

    internal void SetKids(PdfArray a) => this.Near.SetInheritableValue(PdfFormField.KidsKey, a);

    PdfFormField IResourcePair.GetPrimaryResource() => this;

    FdfDocument IResourcePair.GetSecondaryResource() => (FdfDocument) null;

    OwnedItemCollection3 Element2.GetOwnerCollection() => this.GetOwnerCollection();

    void Element2.SetOwnerCollection(OwnedItemCollection3 a) => this.SetOwnerCollection(a);

    string Element2.GetName() => this.GetName();

    /// <summary>
    /// Form fields answer false here; the primary resource is the field itself and the secondary
    /// resource is null.
    /// </summary>
    bool Element2.IsWidget() => false;

    PdfDictionary Element2.GetDictionary() => this.Near;
}
