/*
 * Describes a color-space operator: getters report its ColorSpace2.cs template, the Color kind and
 * the number 179; Execute passes operand 0, cast to Utf8Sequence, to SetColorSpace, and Lookup
 * builds a Name-typed operand.
 */
using System.Runtime.CompilerServices;
using GemBox.Document;
internal sealed class ColorSpaceSpec : IElementStore
{
	public ColorSpaceSpec()
	{
	}
	[SpecialName]
	public ColorSpace2 GetTemplate()
	{
		return ColorSpace2.cs;
	}
	[SpecialName]
	public ClippingKind GetRegistry()
	{
		return ClippingKind.Color;
	}
	[SpecialName]
	public int GetVersion()
	{
		return 179;
	}
	public void Execute(OperandList operands, ContentWriter2 writer)
	{
		writer.SetColorSpace((Utf8Sequence)operands[0]);
	}
	public Operand2 Lookup(OperandList operands)
	{
		return OperandFactory.Create(this, operands, PdfObjectType.Name);
	}
}
