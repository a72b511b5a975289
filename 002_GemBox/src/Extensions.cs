/*
 * Describes the save-graphics-state operator, whose execution calls SaveGraphicsState on the
 * writer and whose operand check goes through OperatorDispatch.ValidateOperands.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

internal sealed class GraphicsStateOperation : IDocumentSource2
{
	public PdfOperator GetMetadata() => PdfOperator.SaveGraphicsState;

	public CompatibilityLevel GetColorSpace() => CompatibilityLevel.SpecialGraphicsState;

	public int GetObjectCount() => 135;

	public void Execute(PdfOperandList operands, IPdfContentWriter writer) => writer.SaveGraphicsState();

	public NamedReference GetObject(PdfOperandList operands) => OperatorDispatch.ValidateOperands(this, operands);
}
