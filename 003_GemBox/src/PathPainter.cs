/// <summary>
/// Content writer for the PDF B* path-painting operator, which fills with the even-odd rule and
/// then strokes. It writes no operands and leaves reading to OperatorFactory.wuo.
/// </summary>
internal sealed class PathPainter : IContentWriter
{
	public PathPainter()
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ContentOperator GetOperator()
	{
		return ContentOperator.B_star;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public PdfOperatorCategory GetGlyphSource()
	{
		return PdfOperatorCategory.PathPainting;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public int GetOffset()
	{
		return 143;
	}
	public void WriteEntry(OperandList operands, OperandWriter writer)
	{
		writer.__n46afdfa78d20d329abfbbe07();
	}
	public OperatorResult ReadEntry(OperandList operands)
	{
		return OperatorFactory.wuo(this, operands);
	}
}
