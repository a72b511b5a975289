/*
 * Handles the PDF T* operator, which is in the TextPositioning category with offset 258. Writing
 * ignores the operands and makes one writer call. Reading delegates to OperatorFactory.wuo.
 */
using System.Runtime.CompilerServices;

#pragma warning disable 612, 618
internal sealed class DefaultTextHandler : IContentWriter
{
	public DefaultTextHandler()
	{
	}
	[SpecialName]
	public ContentOperator GetOperator() => ContentOperator.T_star;
	[SpecialName]
	public PdfOperatorCategory GetGlyphSource() => PdfOperatorCategory.TextPositioning;
	[SpecialName]
	public int GetOffset() => 258;
	public void WriteEntry(OperandList operands, OperandWriter writer)
	{
		writer.__n5ec29938053f66d0d8b05cd4();
	}
	public OperatorResult ReadEntry(OperandList operands) => OperatorFactory.wuo(this, operands);
}
#pragma warning restore 612, 618
