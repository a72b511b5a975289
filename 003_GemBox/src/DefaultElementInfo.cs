/// <summary>
/// Describes the path-closing content operator with a fixed category, operator and offset. Writing
/// ignores the operands and makes one call on the writer; reading delegates to OperatorFactory.wuo.
/// </summary>
internal sealed class DefaultElementInfo
	: IContentWriter
{
	public DefaultElementInfo() 
	{
	}
	public PdfOperatorCategory GetGlyphSource()
	{
		return PdfOperatorCategory.PathConstruction;
	}
	public int GetOffset()
	{
		return 141;
	}
	public ContentOperator GetOperator()
	{
		return ContentOperator.ClosePath;
	}
	public void WriteEntry(OperandList a, OperandWriter b) 
	{
		b.__n48d81576373b58f5c9942627();
	}
	public OperatorResult ReadEntry(OperandList a) 
	{
		return OperatorFactory.wuo(this, a);
	}
}
