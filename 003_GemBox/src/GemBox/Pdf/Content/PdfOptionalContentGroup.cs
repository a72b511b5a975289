/*
 * Represents an optional content group as a wrapper over its dictionary, inheriting the back-link
 * and cached mark properties of PdfOptionalContent. Create builds it on a dictionary from
 * PdfDictionary.CreateIndirect and calls Initialize to set the OCG type. Wrappers made by the
 * registered factory for existing dictionaries skip Initialize and keep whatever type value they
 * already hold. Name is the required entry and is exposed as a non-null string.
 */
using System;
using System.Diagnostics;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content;

sealed class PdfOptionalContentGroup : PdfOptionalContent
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo NameEntryInfo =
        new("Name", PdfValueTypes.String, 230, PdfVersion.PDF_1_0, PdfValueOptions.Required);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo IntentEntryInfo =
        new("Intent", PdfValueTypes.Name | PdfValueTypes.Array, 230, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo UsageEntryInfo =
        new("Usage", PdfValueTypes.Dictionary, 230, PdfVersion.PDF_1_0, PdfValueOptions.Optional);


    internal static PdfOptionalContentGroup Create()
    {
        var ocg = new PdfOptionalContentGroup(PdfDictionary.CreateIndirect());
        ocg.Initialize();

        return ocg;
    }

    static PdfOptionalContentGroup()
    {
        PdfBasicCollection.RegisterAttachedObjectFactory(
            PdfObjectFactory.FromDictionary(dictionary => new PdfOptionalContentGroup(dictionary)));
    }

    private PdfOptionalContentGroup(PdfDictionary dictionary) : base(dictionary)
    {
    }

    internal override void Initialize()
    {
        Type = PdfObjectType.OCG;
    }

    internal override PdfObjectType Type
    {
        get => this.GetTypeValue(true, PdfObjectType.OCG);
        set => this.SetTypeValue(value, true, PdfObjectType.OCG);
    }

    public string Name
    {
        // Requires the Name entry to be present: when it is missing the cast yields null and the
        // ToString call fails.
        get => ((PdfString) dictionary[NameEntryInfo]!).ToString();
        // Null is rejected here so the required Name entry can never be set to a missing value.
        set => dictionary[NameEntryInfo] = PdfString.Create(value ?? throw new ArgumentNullException(nameof(value)));
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfBasicObject? IntentEntry
    {
        get => dictionary[IntentEntryInfo];
        set => dictionary[IntentEntryInfo] = value;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfDictionary? UsageEntry
    {
        get => (PdfDictionary?) dictionary[UsageEntryInfo];
        set => dictionary[UsageEntryInfo] = value;
    }


    /// <summary>
    /// Returns Name directly, so it carries the same requirement that the Name entry exists.
    /// </summary>
    public override string ToString()
    {
        return Name;
    }
}
