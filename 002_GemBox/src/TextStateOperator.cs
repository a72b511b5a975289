/*
 * Describes the SetFont content operator in the TextState group. GetObject checks for a name
 * operand followed by a number, and applying the operator passes the name and the number's Value
 * to the writer's SetFont.
 */
using GemBox.Pdf.Objects;

internal sealed class TextStateOperator : IDocumentSource2
{
	[System.Runtime.CompilerServices.SpecialName]
	public PdfOperator GetMetadata()
	{
		return PdfOperator.SetFont;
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

	public void __nea8dcac322bcebc51ac1b747(PdfOperandList operator1, IPdfContentWriter graphicState)
	{
		graphicState.SetFont((PdfName)operator1[0], ((PdfNumber)operator1[1]).Value);
	}

	public NamedReference GetObject(PdfOperandList operator1)
	{
		return OperatorDispatch.ValidateOperands(this, operator1, PdfBasicObjectType.Name, PdfBasicObjectType.Number);
	}
}
