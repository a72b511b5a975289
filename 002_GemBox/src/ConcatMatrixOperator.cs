/*
 * Describes the PdfOperator.ConcatMatrix content operator. Its fixed getters identify it.
 * GetObject has OperatorDispatch check the operand list for six Number operands. Apply passes
 * those six numbers to the writer's ConcatenateMatrix.
 */
using System.Runtime.CompilerServices;
using GemBox.Pdf.Objects;

internal sealed class ConcatMatrixOperator : IDocumentSource2
{
	public ConcatMatrixOperator()
	{
	}

	[SpecialName]
	public PdfOperator GetMetadata()
	{
		return PdfOperator.ConcatMatrix;
	}

	[SpecialName]
	public CompatibilityLevel GetColorSpace()
	{
		return CompatibilityLevel.SpecialGraphicsState;
	}

	[SpecialName]
	public int GetObjectCount()
	{
		return 135;
	}

	public void Apply(PdfOperandList operands, IPdfContentWriter currentState)
	{
		// Operands are taken by position, 0 through 5, cast to PdfNumber and passed on in that
		// order.
		currentState.ConcatenateMatrix(((PdfNumber)operands[0]).Value, ((PdfNumber)operands[1]).Value, ((PdfNumber)operands[2]).Value, ((PdfNumber)operands[3]).Value, ((PdfNumber)operands[4]).Value, ((PdfNumber)operands[5]).Value);
	}

	public NamedReference GetObject(PdfOperandList operands)
	{
		return OperatorDispatch.ValidateOperands(this, operands, PdfBasicObjectType.Number, 6);
	}
}
