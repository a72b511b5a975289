/*
 * Describes the end-marked-content operator by reporting the operator, a compatibility category
 * and a fixed count. It replays the operator by calling EndMarkedContent on a content writer, and
 * checks operands through OperatorDispatch.ValidateOperands.
 */
using System.Runtime.CompilerServices;
using GemBox.Pdf.Objects;

internal sealed class EndMarkedContentDescriptor : IDocumentSource2
{
	[SpecialName]
	public PdfOperator GetMetadata()
	{
		return PdfOperator.EndMarkedContent;
	}

	[SpecialName]
	public CompatibilityLevel GetColorSpace()
	{
		return CompatibilityLevel.MarkedContent;
	}

	[SpecialName]
	public int GetObjectCount()
	{
		return 561;
	}

	public void Execute(PdfOperandList i, IPdfContentWriter o)
	{
		o.EndMarkedContent();
	}

	public NamedReference GetObject(PdfOperandList i)
	{
		return OperatorDispatch.ValidateOperands(this, i);
	}
}
