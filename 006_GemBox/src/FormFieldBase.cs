/*
 * Form field that is also a widget annotation, backed by a PDF dictionary. Reads of value, default
 * value, flags and type walk up the parent chain until an ancestor holds the key. Writes go to
 * ResolveDictionary, which is the parent's dictionary when this field has a parent but no partial
 * name of its own. The full name is built from the same parent chain. Renaming, copying between
 * documents and moving inheritable entries up or down all work over the key descriptors declared
 * here.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using GemBox.Document;

internal abstract partial class FormFieldBase : Annotation, Element2, IDictionaryHolder
{
    /// <summary>
    /// Created lazily by GetHelper on first request and kept for the life of this instance.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private AccessorCache accessorCache;

    public abstract ControlKind GetFieldReference();

    private protected FormFieldBase(PdfDictionary dictionary) : base(dictionary)
    {
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor fieldTypeKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864715289), PdfObjectType2.Name,
        440, PdfVersion.PDF_1_0, PdfRequirement.Optional);

    /// <summary>
    /// Unlike the Optional keys around it, the parent entry is declared with
    /// PdfRequirement.Indirect.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor parentKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864715282), PdfObjectType2.Dictionary,
        440, PdfVersion.PDF_1_0, PdfRequirement.Indirect);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor partialNameKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865222163), PdfObjectType2.String,
        441, PdfVersion.PDF_1_0, PdfRequirement.Optional);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor alternateNameKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864715311), PdfObjectType2.String,
        441, PdfVersion.PDF_1_3, PdfRequirement.Optional);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor fieldFlagsKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864715304), PdfObjectType2.Number,
        441, PdfVersion.PDF_1_0, PdfRequirement.Optional);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor valueKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865222633), PdfObjectType2.Various,
        441, PdfVersion.PDF_1_0, PdfRequirement.Optional);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor defaultValueKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864715313), PdfObjectType2.Various,
        441, PdfVersion.PDF_1_0, PdfRequirement.Optional);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor actionKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865222029), PdfObjectType2.Dictionary,
        417, PdfVersion.PDF_1_1, PdfRequirement.Optional);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor additionalActionsKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865088029), PdfObjectType2.Dictionary,
        417, PdfVersion.PDF_1_2, PdfRequirement.Optional);

    #region Properties

    /// <summary>
    /// Null when ResolveParent finds no owning collection.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal FdfDocument Document => ResolveParent()?.ResolveContainer();

    #endregion

    #region Methods

    /// <summary>
    /// True only when a parent exists and PartialName is null or empty; a named child, or any
    /// top-level field, returns false.
    /// </summary>
    internal bool IsNameInherited() => GetParent() != null && string.IsNullOrEmpty(PartialName);

    /// <summary>
    /// A nameless child therefore writes into its parent's dictionary, so both share the same
    /// value, flags and type entries.
    /// </summary>
    internal PdfDictionary ResolveDictionary() => !IsNameInherited() ? ccyg : GetParent().__n40a31f4507e2f97af99c23f0();

    ///<inheritdoc/>
    private protected override void __n261a26a857acbe9fc60148c4(BoundingBox2 documentReference)
    {
        // The widget flag is set before ccyp runs; printing is then switched on only when
        // documentReference.aias() returns false.
        ccyk(AnnotationFlagKind.Widget);

        ccyp(documentReference);

        if (!documentReference.aias())
            SetPrintable(true);
    }

    ///<inheritdoc/>
    [System.Runtime.CompilerServices.SpecialName]
    public sealed override AnnotationFlagKind __n9cedaf476ab082294e24ed55() => AnnotationFlagKind.Widget;

    /// <summary>
    /// Gets the associated form field.
    /// </summary>
    public ProxiedPropertyBase GetFieldObject() => (ProxiedPropertyBase)GetActionCore();

    /// <summary>
    /// Gets the fully qualified field name; dot-separated.
    /// </summary>
    public string GetFullName() => BuildFullName();

    /// <summary>
    /// Sets the fully qualified field name; dot-separated.
    /// </summary>
    /// <param name="value"></param>
    public void Rename(string value)
    {
        // Setting the current name does nothing. Otherwise Document must resolve to a collection,
        // so a field with no owning collection cannot be renamed.
        if (value != GetFullName())
        {
            var form = Document.GetAnnotationCollection();

            var field = this;

            // The three collection calls run in this order: first with the new name and field
            // kind, then with the field, then with the field and new name.
            form.cvcj(value, field.GetFieldReference());

            form.cvci(field);

            form.cvch(field, value);
        }
    }

    /// <summary>
    /// Write-only, and written to this field's own dictionary rather than through
    /// ResolveDictionary; null passes through FromNullable.
    /// </summary>
    public string AlternateName { set => ccyg.SetInheritableValue(alternateNameKey, ByteSequence.FromNullable(value)); }

    public bool IsHidden() => ccyy();

    public void SetHidden(bool value) => ccyz(value);

    public bool IsPrintable() => ccza();

    public void SetPrintable(bool value) => cczb(value);

    /// <summary>
    /// The getter searches this dictionary and then its ancestors. The setter casts to Operand, so
    /// a non-null value of another type throws InvalidCastException.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private protected virtual object ValueObject { get => this.FindInheritedValue(valueKey); set => ResolveDictionary().SetInheritableValue(valueKey, (Operand)value); }

    /// <summary>
    /// Gets or sets the widget value.
    /// </summary>
    public object Value { get => ValueObject; set => ValueObject = value; }

    /// <summary>
    /// Gets the widget default value if applicable; otherwise, <c>null</c>.
    /// </summary>
    private protected virtual object GetDefaultValueObject() => this.FindInheritedValue(defaultValueKey);

    /// <summary>
    /// Sets the default value.
    /// </summary>
    private protected virtual void SetDefaultValueObject(object value) => ResolveDictionary().SetInheritableValue(defaultValueKey, (Operand)value);

    /// <summary>
    /// Gets the widget default value if applicable; otherwise, <c>null</c>.
    /// </summary>
    public object GetDefaultValue() => GetDefaultValueObject();

    /// <summary>
    /// Sets the widget default value.
    /// </summary>
    /// <param name="value"></param>
    public void SetDefaultValue(object value) => SetDefaultValueObject(value);

    /// <summary>
    /// With a parent, the parent's afvf collection is returned. Without one, the document's field
    /// collection is returned only if it already contains this field; otherwise null.
    /// </summary>
    internal OwnedItemCollection3 ResolveParent()
    {
        if (GetParent() != null)
            return GetParent().afvf();

        FdfDocument document = czan?.ctsc();
        if (document != null && document.GetFieldCollection().Contains(this))
            return document.GetFieldCollection();

        return null;
    }

    /// <summary>
    /// Passing null clears the parent entry.
    /// </summary>
    internal void AssignParent(OwnedItemCollection3 value) => SetParentEntry(value?.Parent());

    private void SetParentEntry(PdfFormField parent) => ccyg.SetInheritableValue(parentKey, parent?.__n40a31f4507e2f97af99c23f0());

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string PartialName
    {
        // Read from this field's own dictionary only; no ancestor lookup happens.
        get => ((ByteSequence)ccyg.GetInheritableValue(partialNameKey))?.ToString();
        set => ccyg.SetInheritableValue(partialNameKey, ByteSequence.FromNullable(value));
    }

    private protected void SetFieldType(FormFieldType mode) => ResolveDictionary().SetInheritableValue(fieldTypeKey, EnumConverter.aqzf<FormFieldType>(mode));

    /// <summary>
    /// Determines whether the widget is read-only.
    /// </summary>
    public bool IsReadOnly() => EnumFlagExtensions.HasAllFlags(GetFieldFlags(), btk.ReadOnly);

    /// <summary>
    /// Sets whether the widget is read-only or read-write.
    /// </summary>
    public void SetReadOnly(bool value)
    {
        // Flags are written before cczd receives the same boolean.
        SetFieldFlags(EnumFlagExtensions.SetFlag(GetFieldFlags(), btk.ReadOnly, value));
        cczd(value);
    }

    internal btk GetFieldFlags()
    {
        // Found by walking ancestors; an absent entry yields btk.None.
        var number = (CachedNumber)this.FindInheritedValue(fieldFlagsKey);
        if (number == null)
            return btk.None;
        return (btk)number.GetInt32();
    }

    /// <summary>
    /// A zero value removes the entry instead of storing 0.
    /// </summary>
    internal void SetFieldFlags(btk value) => ResolveDictionary().SetInheritableValue(fieldFlagsKey, value != 0 ? CachedNumber.FromInt32((int)value) : null);

    private protected Operand GetValueAcl() => this.FindInheritedValue(valueKey);

    /// <summary>
    /// Unlike the ValueObject setter, the value is passed through sru before storing; null clears
    /// the entry.
    /// </summary>
    private protected void SetValueAcl(Operand value) => ResolveDictionary().SetInheritableValue(valueKey, value?.sru());

    private protected Operand GetDefaultValueAcl() => this.FindInheritedValue(defaultValueKey);

    private protected void SetDefaultValueAcl(Operand value) => ResolveDictionary().SetInheritableValue(defaultValueKey, value?.sru());

    public AccessorCache GetHelper() => accessorCache ?? (accessorCache = new AccessorCache(this));

    #endregion

    #region Interface implementations

    /// <summary>
    /// These explicit members expose ResolveParent, AssignParent and PartialName through Element2.
    /// The fourth member always answers true, and the dictionary member returns this field's own
    /// dictionary.
    /// </summary>
    OwnedItemCollection3 Element2.__n41c86b8d2173732cbc61027f() => ResolveParent();

    void Element2.__nc8ac48f55b444b2227761c89(OwnedItemCollection3 collection) => AssignParent(collection);

    string Element2.__n26c62a2fb866cda9d5f98c52() => PartialName;

    bool Element2.__n92fa0ccc47332321ce7d2718() => true;

    PdfDictionary Element2.__n40a31f4507e2f97af99c23f0() => ccyg;

    /// <inheritdoc/>
    PdfDictionary IDictionaryHolder.GetEntry()
    {
        // The direct action entry wins; only when it is absent is the agap entry of the
        // additional-actions dictionary used.
        var dic = ccyg.GetInheritableValue(actionKey);
        if (dic == null)
        {
            dic = ((PdfDictionary)ccyg.GetInheritableValue(additionalActionsKey))?.GetInheritableValue(PdfDictionaryEntry.agap);
        }
        return (PdfDictionary)dic;
    }

    /// <inheritdoc/>
    void IDictionaryHolder.SetEntry(PdfDictionary value)
    {
        // The new action is stored as value.cpuf(false), and then RemoveEntry runs on this
        // dictionary, in that order.
        ccyg.SetInheritableValue(actionKey, value?.cpuf(false));

        PdfDictionaryEntry.RemoveEntry(ccyg);
    }

    #endregion

    /// <inheritdoc/>
    public override string ToString() => GetFieldReference().ToString() + ResourceStrings.GetString(-1864715722) + GetFullName() + ResourceStrings.GetString(-1864715715) + (Value ?? string.Empty).ToString();

    internal IndirectObject GetValueReference() =>
        ResolveDictionary().GetOrCreateIndirect(valueKey.cgpn());

    internal virtual void CopyFrom(FormFieldBase copySource)
    {
        // Across documents, cfhy on the target's ctqq runs first with both sources. Values follow,
        // then the zop entry remapped through cfhz, and flags last.
        var document = czan;
        if (!ReferenceEquals(document, copySource.czan))
            document.ctqq.cfhy(copySource.Source, Source);

        CopyValues(copySource);

        var parent = (DecodeContext2)copySource.__n40a31f4507e2f97af99c23f0().GetInheritableValue(CidSystemInfoBase.zop);
        if (parent != null)
            ccyg.SetInheritableValue(CidSystemInfoBase.zop, document.ctqq.cfhz((ContainerObject)parent));

        SetFieldFlags(copySource.GetFieldFlags());
    }

    internal virtual void CopyValues(FormFieldBase copySource)
    {
        var document = czan;
        // Within one document the values are reassigned directly, with SetValueAcl and
        // SetDefaultValueAcl applying sru.
        if (ReferenceEquals(document, copySource.czan))
        {
            SetValueAcl(copySource.GetValueAcl());
            SetDefaultValueAcl(copySource.GetDefaultValueAcl());
            return;
        }

        // Across documents, any value for which __n46f3db3eaa5403f91cd21425 holds is rebuilt
        // through cpuh, with each indirect object mapped by cfhz. Other values are passed on
        // unchanged.
        var valueAcl = copySource.GetValueAcl();
        SetValueAcl(valueAcl != null && valueAcl.__n46f3db3eaa5403f91cd21425() ? ((ContainerObject)valueAcl).cpuh(new Func<IndirectObject, Operand>(document.ctqq.cfhz)) : valueAcl);

        valueAcl = copySource.GetDefaultValueAcl();
        SetDefaultValueAcl(valueAcl != null && valueAcl.__n46f3db3eaa5403f91cd21425() ? ((ContainerObject)valueAcl).cpuh(new Func<IndirectObject, Operand>(document.ctqq.cfhz)) : valueAcl);
    }

    /// <summary>
    /// Empty virtual hook for subclasses to override.
    /// </summary>
    internal virtual void OnCopied(FormFieldBase copySource)
    {
    }

    /// <summary>
    /// Six keys are shared by InheritAll, ClearInheritable and PushAllToParent; an override changes
    /// which entries all three handle.
    /// </summary>
    private protected virtual IEnumerable<PdfKeyDescriptor> GetInheritableKeys()
    {
        yield return fieldTypeKey;
        yield return fieldFlagsKey;
        yield return valueKey;
        yield return defaultValueKey;
        yield return AnnotationBase2.ContentsKey;
        yield return AnnotationBase2.beyy;
    }

    internal void InheritAll()
    {
        foreach (var pdfName in GetInheritableKeys())
            InheritValue(pdfName);
    }

    private void InheritValue(PdfKeyDescriptor name)
    {
        // Only an entry missing from this dictionary is filled. A found value is stored as
        // cpuf(true), unless __n22d6eb77fbb02c8fa3851cfc holds, in which case the same value is
        // stored.
        if (__n40a31f4507e2f97af99c23f0().GetInheritableValue(name) == null)
        {
            var value = this.FindInheritedValue(name);
            if (value != null)
                __n40a31f4507e2f97af99c23f0().SetInheritableValue(name, !value.__n22d6eb77fbb02c8fa3851cfc() ? ((ContainerObject)value).cpuf(true) : value);
        }
    }

    private static Operand FindInheritedValue(PdfDictionary dict, PdfKeyDescriptor name)
    {
        var value = dict.GetInheritableValue(name);
        // Climbs through afvk one ancestor at a time until a value appears or afvk returns null,
        // in which case null is returned.
        while (value == null)
        {
            dict = PdfFormField.afvk(dict, true, out _);
            if (dict == null)
                break;
            value = dict.GetInheritableValue(name);
        }
        return value;
    }

    internal Operand FindInheritedValue(PdfKeyDescriptor name) => FindInheritedValue(__n40a31f4507e2f97af99c23f0(), name);

    internal void ClearInheritable()
    {
        foreach (var pdfName in GetInheritableKeys())
            ClearValue(pdfName);
    }

    /// <summary>
    /// Storing null removes the key from this field's own dictionary, leaving any ancestor's entry
    /// untouched.
    /// </summary>
    private void ClearValue(PdfKeyDescriptor name) => __n40a31f4507e2f97af99c23f0().SetInheritableValue(name, null);

    internal void PushAllToParent()
    {
        foreach (var pdfName in GetInheritableKeys())
            PushToParent(pdfName);
    }

    /// <summary>
    /// Moves rather than copies: the own entry is cleared and sru of the value is written to the
    /// parent. GetParent must be non-null whenever an entry is present.
    /// </summary>
    private void PushToParent(PdfKeyDescriptor name)
    {
        var value = __n40a31f4507e2f97af99c23f0().GetInheritableValue(name);
        if (value != null)
        {
            __n40a31f4507e2f97af99c23f0().SetInheritableValue(name, null);
            GetParent().__n40a31f4507e2f97af99c23f0().SetInheritableValue(name, value.sru());
        }
    }

    /// <summary>
    /// Walks from this field up through each Element2 parent, prepending non-empty names. The first
    /// name found is inserted as is, and each later ancestor name is combined with '.' through the
    /// resource format string. Nameless levels are skipped, so a nameless child gets its nearest
    /// named ancestor's name.
    /// </summary>
    private string BuildFullName()
    {
        var result = new System.Text.StringBuilder();

        Element2 wm = this;
        while (wm != null)
        {
            var rk = wm.__n26c62a2fb866cda9d5f98c52();
            if (!string.IsNullOrEmpty(rk))
                result.Insert(0, result.Length == 0 ? rk : string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865413489), rk, '.'));
            wm = wm.__n41c86b8d2173732cbc61027f()?.Parent();
        }

        return result.ToString();
    }

    /// <summary>
    /// Static form of the ancestor search, usable on any dictionary. The cast throws if the found
    /// entry is not a Utf8Sequence.
    /// </summary>
    internal static Utf8Sequence FindFieldType(PdfDictionary dict) => (Utf8Sequence)FindInheritedValue(dict, fieldTypeKey);
}
