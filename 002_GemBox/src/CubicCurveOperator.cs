/*
 * Handles the PDF operator that sets the text matrix. It reports PdfOperator.SetTextMatrix and
 * CompatibilityLevel.TextPositioning, checks that the operand list holds six numbers, and replays
 * those numbers on an IPdfContentWriter.
 */
using GemBox.Pdf.Objects;
using System.Runtime.CompilerServices;

internal sealed class CubicCurveOperator : IDocumentSource2
{
	public CubicCurveOperator()
	{
	}

	[SpecialName]
	public PdfOperator GetMetadata()
	{
		return PdfOperator.SetTextMatrix;
	}

	[SpecialName]
	public CompatibilityLevel GetColorSpace()
	{
		return CompatibilityLevel.TextPositioning;
	}

	[SpecialName]
	public int GetObjectCount()
	{
		return 258;
	}

	public void __nea8dcac322bcebc51ac1b747(PdfOperandList arguments, IPdfContentWriter context)
	{
		// Operands map in list order, so arguments[0] to [5] become SetTextMatrix's six
		// parameters. A non-number operand makes its PdfNumber cast throw.
		context.SetTextMatrix(((PdfNumber)arguments[0]).Value, ((PdfNumber)arguments[1]).Value, ((PdfNumber)arguments[2]).Value, ((PdfNumber)arguments[3]).Value, ((PdfNumber)arguments[4]).Value, ((PdfNumber)arguments[5]).Value);
	}

	public NamedReference GetObject(PdfOperandList arguments)
	{
		// Checks the operands as six values of type Number.
		return OperatorDispatch.ValidateOperands(this, arguments, PdfBasicObjectType.Number, 6);
	}
}
