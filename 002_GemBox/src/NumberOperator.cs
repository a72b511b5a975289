/*
 * Describes the SetHorizontalScale content operator. GetObject checks the operands against the
 * Number type. The write method casts operand 0 to PdfNumber and hands its value to the writer.
 */
using System.Runtime.CompilerServices;
using GemBox.Pdf.Objects;

internal sealed class NumberOperator : IDocumentSource2
{
    #region Properties

    [SpecialName]
    public PdfOperator GetMetadata() => PdfOperator.SetHorizontalScale;

    [SpecialName]
    public CompatibilityLevel GetColorSpace() => CompatibilityLevel.TextState;

    [SpecialName]
    public int GetObjectCount() => 251;

    #endregion
    #region Methods

    public void __nea8dcac322bcebc51ac1b747(PdfOperandList operands, IPdfContentWriter writer) => writer.__n537c0d8d2878b7afef87de55(((PdfNumber)operands[0]).Value);

    public NamedReference GetObject(PdfOperandList operands) => OperatorDispatch.ValidateOperands(this, operands, PdfBasicObjectType.Number);

    #endregion
}
