/// <summary>
/// Describes the CurveToV path operator in the PathConstruction category, with 141 reported as its
/// object count. GetObject checks through OperatorDispatch.ValidateOperands for four Number
/// operands. The __nea8dcac322bcebc51ac1b747 method casts the first four operands to PdfNumber and
/// passes their values to the writer's CurveToV. Those casts depend on that four-number shape.
/// </summary>
internal sealed class CurveToOperator3 : IDocumentSource2
{
	public CurveToOperator3()
	{
	}
	[System.Runtime.CompilerServices.SpecialName]
	public PdfOperator GetMetadata()
	{
		return PdfOperator.CurveToV;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public CompatibilityLevel GetColorSpace()
	{
		return CompatibilityLevel.PathConstruction;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public int GetObjectCount()
	{
		return 141;
	}
	public void __nea8dcac322bcebc51ac1b747(PdfOperandList a, IPdfContentWriter b)
	{
		b.CurveToV(((global::GemBox.Pdf.Objects.PdfNumber)a[0]).Value, ((global::GemBox.Pdf.Objects.PdfNumber)a[1]).Value, ((global::GemBox.Pdf.Objects.PdfNumber)a[2]).Value, ((global::GemBox.Pdf.Objects.PdfNumber)a[3]).Value);
	}
	public NamedReference GetObject(PdfOperandList a)
	{
		return OperatorDispatch.ValidateOperands(this, a, global::GemBox.Pdf.Objects.PdfBasicObjectType.Number, 4);
	}
}
