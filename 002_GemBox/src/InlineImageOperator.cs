/*
 * Handles the inline-image operator: validation checks the operands against the stream type, and
 * execution passes that stream to the writer to paint as an inline image.
 */
using GemBox.Pdf.Objects;

// "BI" operator.
internal sealed class InlineImageOperator : IDocumentSource2
{
    public PdfOperator GetMetadata() => PdfOperator.BeginInlineImage;

    public CompatibilityLevel GetColorSpace() => CompatibilityLevel.InlineImages;

    public int GetObjectCount() => 223;

    public void Execute(PdfOperandList operands, IPdfContentWriter writer)
    {
        writer.PaintInlineImage((PdfStream)operands[0]);
    }

    public NamedReference GetObject(PdfOperandList operands)
        => OperatorDispatch.ValidateOperands(this, operands, PdfBasicObjectType.Stream);
}
