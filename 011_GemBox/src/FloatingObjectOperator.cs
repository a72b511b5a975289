/// <summary>
/// Describes the PDF cm operator with code 135 in the special graphics state group; it takes six
/// numeric operands, which WriteOperands passes in order to CubicTo.
/// </summary>
internal sealed class FloatingObjectOperator : IRenderContext
{
	public PdfOperator GetCategory()
	{
		return PdfOperator.cm;
	}

	public bla GetGroup()
	{
		return bla.SpecialGraphicsState;
	}

	public int GetCode()
	{
		return 135;
	}

	public void WriteOperands(dnf operands, IGraphicsContext context)
	{
		context.CubicTo(((can)operands[0]).adds(), ((can)operands[1]).adds(), ((can)operands[2]).adds(), ((can)operands[3]).adds(), ((can)operands[4]).adds(), ((can)operands[5]).adds());
	}

	public iaq ParseOperand(dnf operands)
	{
		return akr.sww(this, operands, PdfObjectType.Number, 6);
	}
}
