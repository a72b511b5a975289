/*
 * Handles the SetMiterLimit content operator: it reports that operator, the GeneralGraphicsState
 * level and the value 135, validates against one Number operand, and forwards that number to the
 * writer.
 */
using System.Runtime.CompilerServices;

internal sealed class ContentOperatorHandler : IDocumentSource2
{
    public ContentOperatorHandler()
    {
    }

    [SpecialName]
    public PdfOperator GetMetadata()
    {
        return PdfOperator.SetMiterLimit;
    }

    [SpecialName]
    public CompatibilityLevel GetColorSpace()
    {
        return CompatibilityLevel.GeneralGraphicsState;
    }

    [SpecialName]
    public int GetObjectCount()
    {
        return 135;
    }

    /// <summary>
    /// The cast throws if the first operand is not a PdfNumber.
    /// </summary>
    public void __nea8dcac322bcebc51ac1b747(PdfOperandList operands, IPdfContentWriter writer)
    {
        writer.SetMiterLimit(((GemBox.Pdf.Objects.PdfNumber)operands[0]).Value);
    }

    public NamedReference GetObject(PdfOperandList operands)
    {
        return OperatorDispatch.ValidateOperands(this, operands, GemBox.Pdf.Objects.PdfBasicObjectType.Number);
    }
}
