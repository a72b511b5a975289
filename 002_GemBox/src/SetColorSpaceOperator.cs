/*
 * Handles the PDF operator that sets the fill colour space: its operand is validated as a Name and
 * handed to the writer's SetFillColorSpace.
 */
using GemBox.Pdf.Objects;

internal sealed class SetColorSpaceOperator : IDocumentSource2
{
    public SetColorSpaceOperator() { }

    public PdfOperator GetMetadata()
    {
        return PdfOperator.SetFillColorSpace;
    }

    public CompatibilityLevel GetColorSpace()
    {
        return CompatibilityLevel.Color;
    }

    public int GetObjectCount()
    {
        return 179;
    }

    public void __nea8dcac322bcebc51ac1b747(PdfOperandList operands, IPdfContentWriter writer)
    {
        // Only operands[0] is read, and the cast relies on GetObject's Name validation.
        writer.SetFillColorSpace((PdfName)operands[0]);
    }

    public NamedReference GetObject(PdfOperandList operands)
    {
        return OperatorDispatch.ValidateOperands(this, operands, PdfBasicObjectType.Name);
    }
}
