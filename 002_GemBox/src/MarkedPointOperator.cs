/*
 * Operator entry for the marked-point operator: it reports its operator, compatibility level and a
 * fixed count, checks that the operands hold a name, and forwards that name to the writer.
 */
using GemBox.Pdf.Objects;

internal sealed class MarkedPointOperator : IDocumentSource2
{
    public PdfOperator GetMetadata()
    {
        return PdfOperator.MarkedPoint;
    }

    public CompatibilityLevel GetColorSpace()
    {
        return CompatibilityLevel.MarkedContent;
    }

    public int GetObjectCount()
    {
        return 561;
    }

    public void Execute(PdfOperandList operands, IPdfContentWriter writer)
    {
        // Relies on the first operand being a name, as GetObject checks; any other operand makes
        // the cast throw.
        writer.BeginMarkedContentSequence((PdfName)operands[0]);
    }

    public NamedReference GetObject(PdfOperandList operands)
    {
        return OperatorDispatch.ValidateOperands(this, operands, PdfBasicObjectType.Name);
    }
}
