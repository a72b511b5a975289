/// <summary>
/// Answers fixed values for an IDocumentSource2 entry: BeginCompatibility as the operator,
/// Compatibility as the level, and 90 as the count. The method that takes operands and a writer
/// only opens a compatibility section. GetObject passes this instance with the operands to
/// OperatorDispatch.ValidateOperands.
/// </summary>
internal sealed class DocumentRenderSettings : IDocumentSource2
{
	public DocumentRenderSettings() {}

	[global::System.Runtime.CompilerServices.SpecialName]
	public PdfOperator GetMetadata()
	{
		return PdfOperator.BeginCompatibility;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public CompatibilityLevel GetColorSpace()
	{
		return CompatibilityLevel.Compatibility;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public int GetObjectCount()
	{
		return 90;
	}

	public void __nea8dcac322bcebc51ac1b747(PdfOperandList operands, IPdfContentWriter writer)
	{
		writer.BeginCompatibilitySection();
	}

	public NamedReference GetObject(PdfOperandList operands)
	{
		return OperatorDispatch.ValidateOperands(this, operands);
	}
}
