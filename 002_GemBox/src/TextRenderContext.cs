/*
 * Handler for the PDF end-text operator. It reports PdfOperator.EndText and the TextObjects
 * compatibility level, validates operands through OperatorDispatch, and when applied tells the
 * content writer to end the current text object.
 */
#pragma warning disable 1591

internal sealed class TextRenderContext : IDocumentSource2
{
	public TextRenderContext() { }

	[System.Runtime.CompilerServices.SpecialName]
	public PdfOperator GetMetadata()
	{
		return PdfOperator.EndText;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public CompatibilityLevel GetColorSpace()
	{
		return CompatibilityLevel.TextObjects;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetObjectCount()
	{
		return 256;
	}

	public void Apply(PdfOperandList operands, IPdfContentWriter writer)
	{
		writer.EndTextObject();
	}

	public NamedReference GetObject(PdfOperandList operands)
	{
		return OperatorDispatch.ValidateOperands(this, operands);
	}
}
