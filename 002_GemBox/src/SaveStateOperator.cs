/*
 * Describes the restore-graphics-state operator. It reports that operator, a compatibility level
 * and a fixed count of 135, checks operands through OperatorDispatch.ValidateOperands, and runs by
 * calling RestoreGraphicsState on the writer.
 */
using System.Runtime.CompilerServices;

internal sealed class SaveStateOperator : IDocumentSource2
{
    public SaveStateOperator()
    {
    }
    [SpecialName]
    public PdfOperator GetMetadata() => PdfOperator.RestoreGraphicsState;

    [SpecialName]
    public CompatibilityLevel GetColorSpace() => CompatibilityLevel.SpecialGraphicsState;

    [SpecialName]
    public int GetObjectCount() => 135;

    public void __nea8dcac322bcebc51ac1b747(PdfOperandList operands, IPdfContentWriter writer)
    {
        writer.RestoreGraphicsState();
    }

    public NamedReference GetObject(PdfOperandList operands)
    {
        return OperatorDispatch.ValidateOperands(this, operands);
    }
}
