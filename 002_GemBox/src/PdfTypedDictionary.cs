/*
 * Typed wrapper over a PdfDictionary holding four optional entries: two names, an integer and a
 * boolean flag. The static constructor builds the entry descriptors and registers a factory, so
 * PdfBasicCollection can wrap an existing dictionary through the private constructor. That
 * constructor also sets the dictionary's State back to the wrapper. Each setter removes its entry
 * when given the default value, so only non-default values are written.
 */
#nullable enable

#region Using Directives

using System.Diagnostics;
using GemBox.Pdf;
using GemBox.Pdf.Objects;

#endregion

internal sealed class PdfTypedDictionary : PdfObject
{
    /// <summary>
    /// Created once in the static constructor; each descriptor pairs a resolved key name with the
    /// expected object type and is marked optional from PDF 1.0.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfEntryDescriptor ValueDefinition;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfEntryDescriptor SuspectsDefinition;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfEntryDescriptor UserPropertiesDefinition;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfEntryDescriptor TransformMethodDefinition;

    /// <summary>
    /// The only storage: every getter and setter reads or writes entries here.
    /// </summary>
    private readonly PdfDictionary dictionary;
    
    static PdfTypedDictionary()
    {
        ValueDefinition = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898118917), PdfObjectType2.Name, 76, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
        SuspectsDefinition = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898118975), PdfObjectType2.Name, 76, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
        UserPropertiesDefinition = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898406373), PdfObjectType2.Number, 76, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
        TransformMethodDefinition = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898118959), PdfObjectType2.Boolean, 77, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

        PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfTypedDictionary>(e => new(e)));
    }

    private PdfTypedDictionary(PdfDictionary source)
    {
		dictionary = source;
		dictionary.State = this;
    }

    public PdfTypedDictionary() : this(PdfDictionary.Create(3))
    {}

    #region Source

    internal sealed override PdfBasicCollection Source
    {
        get { return dictionary; }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal sealed override PdfDictionary GetDictionary()
    {
        return dictionary;
    }

    #endregion

    #region State

    [System.Runtime.CompilerServices.SpecialName]
    internal override PdfObjectType GetState2()
    {
        // Getter and setter both go through the PdfObjectExtensions flag helpers with
        // PdfObjectType.CryptFilter, and the getter takes the result's Value directly.
        return PdfObjectExtensions.TryGetFlagValue(dictionary, false, true, PdfObjectType.CryptFilter)!.Value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetState2(PdfObjectType value)
    {
        PdfObjectExtensions.SetFlagEntry(dictionary, value, false, PdfObjectType.CryptFilter);
    }

    #endregion

    public void SetPrimaryName(CryptFilterMethod value)
    {
        // CryptFilterMethod.None removes the entry; other values are stored as their PdfName.
        dictionary.SetEntry(ValueDefinition, value == CryptFilterMethod.None ? null : EnumHelper.ToPdfName(value));
    }

    public void SetSecondaryName(EmbeddedFileMode value)
    {
        // A mode whose numeric value is zero removes the entry.
        dictionary.SetEntry(SuspectsDefinition, (int)value == 0 ? null : EnumHelper.ToPdfName(value));
    }

    public void SetNumber(int? value)
    {
        dictionary.SetEntry(UserPropertiesDefinition, PdfInteger.FromNullable(value));
    }

    public bool GetFlag()
    {
        // A missing entry reads as true, which matches SetFlag writing only false.
        return ((PdfBoolean?)dictionary.GetEntry(TransformMethodDefinition))?.Value ?? true;
    }

    public void SetFlag(bool value)
    {
        // True removes the entry instead of storing it, so GetFlag returns true either way.
        dictionary.SetEntry(TransformMethodDefinition, value ? null! : PdfBoolean.False);
    }
}
