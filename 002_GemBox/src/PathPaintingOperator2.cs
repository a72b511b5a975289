/// <summary>
/// Describes the CloseStrokePath content operator in the PathPainting group. Applying it calls
/// CloseAndStroke on the writer and ignores operands, and GetObject validates the operand list with
/// no operand types listed.
/// </summary>
internal sealed class PathPaintingOperator2 : IDocumentSource2
{
	[System.Runtime.CompilerServices.SpecialName]
	public PdfOperator GetMetadata()
	{
		return PdfOperator.CloseStrokePath;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public CompatibilityLevel GetColorSpace()
	{
		return CompatibilityLevel.PathPainting;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetObjectCount()
	{
		return 143;
	}

	public void __nea8dcac322bcebc51ac1b747(PdfOperandList operator1, IPdfContentWriter graphicState)
	{
		graphicState.CloseAndStroke();
	}

	public NamedReference GetObject(PdfOperandList operator1)
	{
		return OperatorDispatch.ValidateOperands(this, operator1);
	}
}
