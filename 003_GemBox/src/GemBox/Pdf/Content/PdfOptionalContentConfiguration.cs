/*
 * Wraps a PDF dictionary describing an optional content configuration and exposes its entries
 * through properties keyed by static PdfDictionaryEntryInfo descriptors. Each descriptor pairs an
 * entry key with its allowed value types and options, and each accessor reads or writes the
 * wrapped dictionary through that descriptor, casting the stored object to the expected PDF type.
 * The static constructor registers a factory so a bare dictionary can be wrapped as this type,
 * while Create builds one around a new dictionary. Name and Creator convert between PdfString and
 * .NET strings; the remaining entries stay private and keep their raw PDF types.
 */
using System.Diagnostics;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content;

sealed class PdfOptionalContentConfiguration : PdfObject
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo NameEntryInfo =
        new("Name", PdfValueTypes.String, 237, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo CreatorEntryInfo =
        new("Creator", PdfValueTypes.String, 237, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo BaseStateEntryInfo =
        new("BaseState", PdfValueTypes.Name, 237, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo ONEntryInfo =
        new("ON", PdfValueTypes.Array, 237, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo OFFEntryInfo =
        new("OFF", PdfValueTypes.Array, 237, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

    /// <summary>
    /// Intent is the one descriptor here that allows two value types, a name or an array, which is
    /// why its property below is typed as PdfBasicObject rather than a specific PDF type.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo IntentEntryInfo =
        new("Intent", PdfValueTypes.Name | PdfValueTypes.Array, 237, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo ASEntryInfo =
        new("AS", PdfValueTypes.Array, 238, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo OrderEntryInfo =
        new("Order", PdfValueTypes.Array, 238, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo ListModeEntryInfo =
        new("ListMode", PdfValueTypes.Name, 238, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo RBGroupsEntryInfo =
        new("RBGroups", PdfValueTypes.Array, 238, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo LockedEntryInfo =
        new("Locked", PdfValueTypes.Array, 239, PdfVersion.PDF_1_6, PdfValueOptions.Optional);

    /// <summary>
    /// The single backing store for every property; Dictionary and Source both hand out this same
    /// instance.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PdfDictionary dictionary;

    internal override PdfDictionary Dictionary => dictionary;
    internal override PdfBasicCollection Source => dictionary;


    /// <summary>
    /// Unlike the group and membership wrappers, Create here calls no Initialize step, so the new
    /// dictionary receives no type value.
    /// </summary>
    internal static PdfOptionalContentConfiguration Create()
    {
        return new PdfOptionalContentConfiguration(PdfDictionary.Create());
    }

    /// <summary>
    /// A static constructor runs before the first instance is made or any static member is used, so
    /// the factory is registered once, before Create or any other use of this class.
    /// </summary>
    static PdfOptionalContentConfiguration()
    {
        PdfBasicCollection.RegisterAttachedObjectFactory(
            PdfObjectFactory.FromDictionary(dictionary => new PdfOptionalContentConfiguration(dictionary)));
    }

    /// <summary>
    /// Setting AttachedObject makes the dictionary refer back to this wrapper; both Create and the
    /// registered factory go through this constructor.
    /// </summary>
    private PdfOptionalContentConfiguration(PdfDictionary dictionary)
    {
        this.dictionary = dictionary;
        this.dictionary.AttachedObject = this;
    }

    public string? Name
    {
        // A missing entry yields null through the null-conditional access instead of throwing; a
        // present entry is converted with ToString.
        get => ((PdfString?) dictionary[NameEntryInfo])?.ToString();
        // CreateOrNull lets a null value through rather than rejecting it, unlike the group's
        // required Name, whose setter throws on null.
        set => dictionary[NameEntryInfo] = PdfString.CreateOrNull(value);
    }


    public string? Creator
    {
        get => ((PdfString?) dictionary[CreatorEntryInfo])?.ToString();
        set => dictionary[CreatorEntryInfo] = PdfString.CreateOrNull(value);
    }

    private PdfName? BaseState
    {
        get => (PdfName?) dictionary[BaseStateEntryInfo];
        set => dictionary[BaseStateEntryInfo] = value;
    }

    private PdfArray? ON
    {
        get => (PdfArray?) dictionary[ONEntryInfo];
        set => dictionary[ONEntryInfo] = value;
    }

    private PdfArray? OFF
    {
        get => (PdfArray?) dictionary[OFFEntryInfo];
        set => dictionary[OFFEntryInfo] = value;
    }

    /// <summary>
    /// Typed as PdfBasicObject because the entry may hold either a name or an array, so callers
    /// must check which one they got.
    /// </summary>
    private PdfBasicObject? Intent
    {
        get => dictionary[IntentEntryInfo];
        set => dictionary[IntentEntryInfo] = value;
    }

    private PdfArray? AS
    {
        get => (PdfArray?) dictionary[ASEntryInfo];
        set => dictionary[ASEntryInfo] = value;
    }

    private PdfArray? Order
    {
        get => (PdfArray?) dictionary[OrderEntryInfo];
        set => dictionary[OrderEntryInfo] = value;
    }

    private PdfName? ListMode
    {
        get => (PdfName?) dictionary[ListModeEntryInfo];
        set => dictionary[ListModeEntryInfo] = value;
    }

    private PdfArray? RBGroups
    {
        get => (PdfArray?) dictionary[RBGroupsEntryInfo];
        set => dictionary[RBGroupsEntryInfo] = value;
    }

    private PdfArray? Locked
    {
        get => (PdfArray?) dictionary[LockedEntryInfo];
        set => dictionary[LockedEntryInfo] = value;
    }


    /// <summary>
    /// Falls back to the base text when no Name entry is present, so an unnamed configuration still
    /// prints something.
    /// </summary>
    public override string? ToString()
    {
        return Name ?? base.ToString();
    }
}
