/*
 * Describes the SetFillColor content operator. Executing it passes the operand list to the
 * writer's SetFillColor, and GetObject has OperatorDispatch check that every operand is a number.
 */
using GemBox.Pdf;
using GemBox.Pdf.Objects;
using System.Runtime.CompilerServices;

internal sealed class PdfNumberObject : IDocumentSource2
{
    public PdfNumberObject()
    {
    }

    [SpecialName]
    public PdfOperator GetMetadata() => PdfOperator.SetFillColor;

    [SpecialName]
    public CompatibilityLevel GetColorSpace() => CompatibilityLevel.Color;

    [SpecialName]
    public int GetObjectCount() => 180;

    public void __nea8dcac322bcebc51ac1b747(PdfOperandList operands, IPdfContentWriter writer) => writer.SetFillColor(operands);

    public NamedReference GetObject(PdfOperandList operands) => OperatorDispatch.ValidateAllOperands(this, operands, PdfBasicObjectType.Number);
}
