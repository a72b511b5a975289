/// <summary>
/// Describes the SetStrokeColorSpace operator in the Color category, with 179 reported as its
/// object count. GetObject validates a single Name operand. The __nea8dcac322bcebc51ac1b747 method
/// casts operand 0 to PdfName and forwards it to the writer.
/// </summary>
internal sealed class NameOperator2 : IDocumentSource2
{
	public NameOperator2()
	{
	}
	[System.Runtime.CompilerServices.SpecialName]
	public PdfOperator GetMetadata()
	{
		return PdfOperator.SetStrokeColorSpace;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public CompatibilityLevel GetColorSpace()
	{
		return CompatibilityLevel.Color;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public int GetObjectCount()
	{
		return 179;
	}
	public void __nea8dcac322bcebc51ac1b747(PdfOperandList a, IPdfContentWriter b)
	{
		b.SetStrokeColorSpace((global::GemBox.Pdf.Objects.PdfName)a[0]);
	}
	public NamedReference GetObject(PdfOperandList a)
	{
		return OperatorDispatch.ValidateOperands(this, a, global::GemBox.Pdf.Objects.PdfBasicObjectType.Name);
	}
}
