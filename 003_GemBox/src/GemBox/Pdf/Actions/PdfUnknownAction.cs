/*
 * Wraps action dictionaries that FromDictionary does not map to a known subclass and reports
 * whatever type their S entry holds. It has no Create method, so it only wraps existing
 * dictionaries.
 */
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Actions;

internal sealed class PdfUnknownAction : PdfAction
{
    static PdfUnknownAction()
    {
        PdfBasicCollection.RegisterAttachedObjectFactory(
            PdfObjectFactory.FromDictionary(static dictionary => new PdfUnknownAction(dictionary)));
    }

    private PdfUnknownAction(PdfDictionary dictionary) : base(dictionary)
    {
    }

    public override PdfActionType ActionType => GetActionType(dictionary);
}
