/// <summary>
/// Stroke-color operator in the color category. Writing checks the last operand. If it is a number,
/// every operand is a color component and no name is passed. Otherwise it is cast to PdfName and
/// passed with operands.Slice(Count - 1), or with null when it is alone. Reading accepts numbers
/// plus an optional trailing name.
/// </summary>
internal sealed class SetColorOperator : IContentWriter
{
	public SetColorOperator() { }

	public ContentOperator GetOperator()
	{
		return ContentOperator.SetStrokeColorExtended;
	}

	public PdfOperatorCategory GetGlyphSource()
	{
		return PdfOperatorCategory.Color;
	}

	public int GetOffset()
	{
		return 180;
	}

	public void WriteEntry(OperandList operands, OperandWriter writer)
	{
		Value2 argument = operands[operands.Count - 1];

		if (argument.GetUnderlying() == PdfObjectType.Number)
			writer.WriteColor(operands, null);
		else
			writer.WriteColor(operands.Count > 1 ? operands.Slice(operands.Count - 1) : null, (PdfName)argument);
	}

	public OperatorResult ReadEntry(OperandList operands)
	{
		return OperatorFactory.CreateWithOptional(this, operands, PdfObjectType.Number, ObjectType.Name);
	}
}
