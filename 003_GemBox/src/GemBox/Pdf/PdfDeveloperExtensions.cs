/*
 * Wraps a developer-extensions dictionary that holds a BaseVersion name and an ExtensionLevel
 * number, both marked required and direct. The static constructor registers a factory with
 * PdfBasicCollection that builds this wrapper from a dictionary. The private constructor links
 * dictionary and wrapper both ways through AttachedObject. The public constructor creates a
 * two-entry dictionary and fills both entries through the property setters.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf;

/// <summary>
/// Represents a developer environment extensions.
/// </summary>
internal sealed class PdfDeveloperExtensions : PdfObject
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PdfName ADBEName = PdfName.Intern("ADBE");

    #region Private fields

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo BaseVersionEntryInfo = new PdfDictionaryEntryInfo("BaseVersion",
        PdfValueTypes.Name, 116, PdfVersion.PDF_1_0,
        PdfValueOptions.Required | PdfValueOptions.Direct);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo ExtensionLevelEntryInfo = new PdfDictionaryEntryInfo("ExtensionLevel",
        PdfValueTypes.Number, 116, PdfVersion.PDF_1_0,
        PdfValueOptions.Required | PdfValueOptions.Direct);

    #endregion

    #region Private fields

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PdfDictionary dictionary;

    #endregion

    #region Static constructor

    static PdfDeveloperExtensions()
    {
        PdfBasicCollection.RegisterAttachedObjectFactory(PdfObjectFactory.FromDictionary(dictionary => new PdfDeveloperExtensions(dictionary)));
    }

    #endregion

    #region Constructor

    private PdfDeveloperExtensions(PdfDictionary dictionary)
    {
        this.dictionary = dictionary;
        this.dictionary.AttachedObject = this;
    }

    public PdfDeveloperExtensions(PdfVersion baseVersion, int extensionLevel) : this(PdfDictionary.Create(2))
    {
        this.BaseVersion = baseVersion;
        this.ExtensionLevel = extensionLevel;
    }

    #endregion

    #region Override

    internal override PdfBasicCollection Source => dictionary;

    internal override PdfDictionary Dictionary => dictionary;

    #endregion

    #region Properties

    public PdfVersion BaseVersion
    {
        // A missing entry or a name with no PdfVersion mapping makes GetEnum return null, and
        // reading Value of that null then throws InvalidOperationException.
        get => PdfEnum.GetEnum<PdfVersion>((PdfName) dictionary[BaseVersionEntryInfo]).Value;
        // GetName throws NotSupportedException for a version that has no mapped name.
        set => dictionary[BaseVersionEntryInfo] = PdfEnum.GetName(value);
    }

    public int ExtensionLevel
    {
        get => dictionary.GetValue<PdfInteger>(ExtensionLevelEntryInfo).Value;
        set => dictionary[ExtensionLevelEntryInfo] = PdfInteger.Create(value);
    }

    #endregion
}
