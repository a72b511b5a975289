/*
 * Wraps an ImportFormData action whose one dedicated property is the path of the file to import,
 * held in a required file-specification entry. The static constructor registers a factory so that
 * existing dictionaries can be wrapped as this type, and bnny builds a new dictionary and then
 * stamps the action type on it.
 */
using GemBox.Pdf.Actions;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Forms;

/// <summary>
/// Represents a pdf import form data action.
/// </summary>
public sealed partial class PdfImportFormDataAction : PdfAction
{
    static PdfImportFormDataAction() {
        bnnx = new enl(heo.bhme(-491501741), (dfa)80, 464, PdfVersion.PDF_1_0, aly.Required);
        PdfBasicCollection.boqm(gzk.bfzp<PdfImportFormDataAction>((PdfDictionary dictionary) => {
            return new PdfImportFormDataAction(dictionary);
        }));
    }
    private PdfImportFormDataAction(PdfDictionary dictionary) : base(dictionary) {
    }
    internal static PdfImportFormDataAction bnny() {
        PdfImportFormDataAction action = new PdfImportFormDataAction(PdfAction.bknx());
        action.__n590e1dcde69cd120ae7cdc8e();
        return action;
    }
    internal override void __n590e1dcde69cd120ae7cdc8e() {
        bkny(PdfActionType.ImportFormData);
    }
    /// <summary>
    /// Gets an action type.
    /// </summary>
    public override PdfActionType ActionType {
        get {
            return PdfActionType.ImportFormData;
        }
    }
    /// <summary>
    /// Gets or sets an import file path.
    /// </summary>
    public string FilePath {
        get {
            return PdfFileSpecification.bpnp(bknv.bovm(bnnx));
        }
        set {
            // The path is turned into a file specification by PdfFileSpecification.bpnh before it
            // is stored, and the getter reads it back through bpnp.
            bknv.bovn(bnnx, PdfFileSpecification.bpnh(value).__n431ec9a8fd0b0c802600a79f().bosa(false));
        }
    }
}
