/*
 * Action whose optional F entry holds a file specification naming the file to open. FilePath reads
 * that specification back as a string. Setting it wraps the path in a new file specification
 * dictionary. Create and the static factory registration follow the same pattern as the other
 * action types.
 */
using System.Diagnostics;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Actions;

internal sealed class PdfOpenFileAction : PdfAction
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo FEntryInfo = new("F", PdfValueTypes.String | PdfValueTypes.Dictionary, 430, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

    internal static PdfOpenFileAction Create()
    {
        var action = new PdfOpenFileAction(CreateDictionary());
        action.Initialize();
        return action;
    }

    static PdfOpenFileAction()
    {
        PdfBasicCollection.RegisterAttachedObjectFactory(
            PdfObjectFactory.FromDictionary(static dictionary => new PdfOpenFileAction(dictionary)));
    }

    private PdfOpenFileAction(PdfDictionary dictionary) : base(dictionary)
    {
    }

    internal override void Initialize() => SetActionType(PdfActionType.OpenFile);

    public override PdfActionType ActionType => PdfActionType.OpenFile;

    public string? FilePath
    {
        get => PdfFileSpecification.GetFileSpecificationString(dictionary[FEntryInfo]);
        // Each assignment creates a new specification and replaces whatever F held before.
        set => dictionary[FEntryInfo] = PdfFileSpecification.Create(value).Dictionary.AsSettable(false);
    }
}
