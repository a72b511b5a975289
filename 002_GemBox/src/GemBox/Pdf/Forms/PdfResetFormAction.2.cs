using GemBox.Pdf.Actions;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Forms;

/// <summary>
/// Represents a pdf reset form action (PDF 32000-2:2020, 12.7.5.3).
/// </summary>
public sealed partial class PdfResetFormAction : PdfAction
{
    static PdfResetFormAction() {
        // Registers a factory so that reset-form dictionaries read from a file become this type.
        PdfBasicCollection.boqm(gzk.bfzp<PdfResetFormAction>((PdfDictionary dictionary) => {
            return new PdfResetFormAction(dictionary);
        }));
    }
    private PdfResetFormAction(PdfDictionary dictionary) : base(dictionary) {
    }
    internal static PdfResetFormAction bnqc() {
        PdfResetFormAction action = new PdfResetFormAction(PdfAction.bknx());
        action.__n590e1dcde69cd120ae7cdc8e();
        return action;
    }
    internal override void __n590e1dcde69cd120ae7cdc8e() {
        // Writes the reset-form type into the action dictionary.
        bkny(PdfActionType.ResetForm);
    }
    /// <summary>
    /// Gets an action type.
    /// </summary>
    public override PdfActionType ActionType {
        get {
            return PdfActionType.ResetForm;
        }
    }
    /// <summary>
    /// Gets a collection of the selected resetting form fields.
    /// </summary>
    /// <remarks>
    /// If fields are set included while <see cref="PdfFormActionSelectedFieldCollection.Excluded"/> evaluates to
    /// <c>false</c>, <see cref="PdfFormActionSelectedFieldCollection.All"/> will also be set to <c>false</c>.
    /// </remarks>
    public PdfFormActionSelectedFieldCollection SelectedFields {
        get {
            if (bnqb == null) {
                // The collection is created once and shares the action's dictionary, so changes to
                // its fields or flags go straight into this action.
                bnqb = new PdfFormActionSelectedFieldCollection(bknv);
            }
            return bnqb;
        }
    }
}
