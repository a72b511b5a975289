/*
 * Handles the PDF operator that sets a fill colour from numeric components, optionally followed by
 * a pattern name, and passes the result to the writer's SetFillPatternColor.
 */
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

internal sealed class SetColorOperator : IDocumentSource2
{
    public SetColorOperator() { }

    public PdfOperator GetMetadata()
    {
        return PdfOperator.SetFillColorN;
    }

    public CompatibilityLevel GetColorSpace()
    {
        return CompatibilityLevel.Color;
    }

    public int GetObjectCount()
    {
        return 180;
    }

    public void __nea8dcac322bcebc51ac1b747(PdfOperandList operands, IPdfContentWriter writer)
    {
        // The last operand decides the form. A number means no pattern name is given, so all
        // operands are passed. Otherwise it is cast to the pattern name and passed with a slice of
        // the operands, or with null when it is the only operand.
        PdfBasicObject colorType = operands[operands.Count - 1];
        if (colorType.ObjectType == PdfBasicObjectType.Number)
        {
            writer.SetFillPatternColor(operands, null);
            return;
        }

        writer.SetFillPatternColor(operands.Count > 1 ? operands.Slice(operands.Count - 1) : null, (PdfName)colorType);
    }

    public NamedReference GetObject(PdfOperandList operands)
    {
        return OperatorDispatch.ValidateAllOperands(this, operands, PdfBasicObjectType.Number, PdfObjectType2.Number | PdfObjectType2.Name);
    }
}
