/// <summary>
/// Content-stream operator handler for SetCmykFill. GetObject has OperatorDispatch check that the
/// operands are four Number objects, and the replay method passes their four values, in order, to
/// the writer's SetCmykFill.
/// </summary>
internal sealed class PdfRectangleHandler : IDocumentSource2 {

    public PdfRectangleHandler() {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public PdfOperator
        GetMetadata() {
            return PdfOperator.SetCmykFill;
        }

    [System.Runtime.CompilerServices.SpecialName]
    public CompatibilityLevel
        GetColorSpace() {
            return CompatibilityLevel.Color;
        }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetObjectCount() {
        return 180;
    }

    public void
        __nea8dcac322bcebc51ac1b747(PdfOperandList operands, IPdfContentWriter writer) {
            // The casts rely on the operands having already passed that four-number check.
            writer.SetCmykFill(
                ((GemBox.Pdf.Objects.PdfNumber) (object)operands[0]).Value,
                ((GemBox.Pdf.Objects.PdfNumber) (object)operands[1]).Value,
                ((GemBox.Pdf.Objects.PdfNumber) (object)operands[2]).Value,
                ((GemBox.Pdf.Objects.PdfNumber) (object)operands[3]).Value
            );
        }

    public NamedReference
        GetObject(PdfOperandList operands) {
            return OperatorDispatch.ValidateOperands(this, operands, GemBox.Pdf.Objects.PdfBasicObjectType.Number, 4);
        }
}
