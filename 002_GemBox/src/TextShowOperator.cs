/*
 * Describes the content-stream operator that moves to the next line and shows one string. It
 * reports its operator, its text-showing category and a fixed count of 258. Operands are checked
 * for a single string through OperatorDispatch, and execution passes operand 0 to the writer.
 */
using System;
using GemBox.Pdf.Objects;

/// <summary>
/// ShowText Single String instruction.
/// </summary>
internal sealed class TextShowOperator : IDocumentSource2
{
	public TextShowOperator()
	{
	}

	public PdfOperator GetMetadata()
	{
		return PdfOperator._apos;
	}

	public CompatibilityLevel GetColorSpace()
	{
		return CompatibilityLevel.TextShowing;
	}

	public int GetObjectCount()
	{
		return 258;
	}

	public void Execute(PdfOperandList parameters, IPdfContentWriter writer)
	{
		writer.ShowTextNextLine((PdfString)parameters[0]);
	}

	public NamedReference GetObject(PdfOperandList parameters)
	{
		return OperatorDispatch.ValidateOperands(this, parameters, PdfBasicObjectType.String);
	}
}
