/*
 * Describes the text-rise operator to content-stream handling: it reports PdfOperator.SetTextRise
 * and the TextState level, checks operands against the Number type, and forwards the number to the
 * writer's SetTextRise.
 */
using GemBox.Pdf.Objects;

internal sealed class TextRiseOperator : IDocumentSource2
{
	public TextRiseOperator()
	{
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	
	public PdfOperator GetMetadata()
	{
		return PdfOperator.SetTextRise;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	
	public CompatibilityLevel GetColorSpace()
	{
		return CompatibilityLevel.TextState;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	
	public int GetObjectCount()
	{
		return 252;
	}
	
	public void __nea8dcac322bcebc51ac1b747(PdfOperandList operands, IPdfContentWriter processor)
	{
		// Reads only the first operand and casts it straight to PdfNumber, which throws if that
		// operand is some other object type.
		processor.SetTextRise(((PdfNumber)operands[0]).Value);
	}
	
	public NamedReference GetObject(PdfOperandList operands)
	{
		return OperatorDispatch.ValidateOperands(this, operands, PdfBasicObjectType.Number);
	}
}
