/*
 * Runs the six-number matrix concatenation operator of a PDF content stream: Execute reads
 * operands 0 to 5 as NumericObject values and passes them in that order to writer.ConcatMatrix,
 * and Lookup builds its operand through OperandFactory from six numbers.
 */
using System.Runtime.CompilerServices;

internal sealed class ConcatMatrixOperator : IElementStore
{
	public ConcatMatrixOperator()
	{
	}

	[SpecialName]
	public ColorSpace2 GetTemplate()
	{
		return ColorSpace2.cm;
	}

	[SpecialName]
	public ClippingKind GetRegistry()
	{
		return ClippingKind.SpecialGraphicsState;
	}

	[SpecialName]
	public int GetVersion()
	{
		return 135;
	}

	public void Execute(OperandList operands, ContentWriter2 writer)
	{
		writer.ConcatMatrix(((NumericObject)(object)operands[0]).GetValue(), ((NumericObject)(object)operands[1]).GetValue(), ((NumericObject)(object)operands[2]).GetValue(), ((NumericObject)(object)operands[3]).GetValue(), ((NumericObject)(object)operands[4]).GetValue(), ((NumericObject)(object)operands[5]).GetValue());
	}

	public Operand2 Lookup(OperandList operands)
	{
		return OperandFactory.Create(this, operands, PdfObjectType.Number, 6);
	}
}
