/*
 * Action that keeps its web address in the required URI entry as an ASCII literal string. Create
 * builds a fresh dictionary with the action type set. The static constructor registers a factory
 * for wrapping dictionaries that already exist.
 */
using System.Diagnostics;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Text;

namespace GemBox.Pdf.Actions;

internal sealed class PdfOpenWebLinkAction : PdfAction
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfDictionaryEntryInfo URIEntryInfo = new("URI", PdfValueTypes.String, 432, PdfVersion.PDF_1_0, PdfValueOptions.Required);

    internal static PdfOpenWebLinkAction Create()
    {
        var action = new PdfOpenWebLinkAction(CreateDictionary());
        action.Initialize();
        return action;
    }

    static PdfOpenWebLinkAction()
    {
        PdfBasicCollection.RegisterAttachedObjectFactory(
            PdfObjectFactory.FromDictionary(static dictionary => new PdfOpenWebLinkAction(dictionary)));
    }

    private PdfOpenWebLinkAction(PdfDictionary dictionary) : base(dictionary)
    {
    }

    internal override void Initialize() => SetActionType(PdfActionType.OpenWebLink);

    public override PdfActionType ActionType => PdfActionType.OpenWebLink;

    public string Url
    {
        // Reads the URI entry as a string and decodes it as ASCII.
        get => dictionary.GetValue<PdfString>(URIEntryInfo).ToString(PdfEncoding.ASCII);
        set
        {
            // Null and empty addresses are rejected before the entry is touched, so a failed set
            // leaves the previous value in place.
            if (string.IsNullOrEmpty(value))
                throw new ArgumentException("Argument cannot be null or empty.");
            dictionary[URIEntryInfo] = PdfString.Create(value, PdfEncoding.ASCII, PdfStringForm.Literal);
        }
    }
}
