/*
 * Describes the pattern-aware stroke colour operator and replays its parsed operands onto a
 * content writer. Execute splits the operands by the type of the last one, and GetObject checks
 * them through OperatorDispatch.ValidateAllOperands.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GemBox.Pdf.Objects;

internal sealed class SetColorExtendedDescriptor : IDocumentSource2
{
	[SpecialName]
	public PdfOperator GetMetadata()
	{
		return PdfOperator.SetStrokeColorN;
	}

	[SpecialName]
	public CompatibilityLevel GetColorSpace()
	{
		return CompatibilityLevel.Color;
	}

	[SpecialName]
	public int GetObjectCount()
	{
		return 180;
	}

	public void Execute(PdfOperandList i, IPdfContentWriter o)
	{
		// A numeric last operand means the list holds only components, so the whole list is passed
		// with no name. Otherwise the last operand is the pattern name and the operands before it
		// become the components, or null when the name stands alone. For example, 0.2 0.5 /P1
		// gives the two numbers and /P1.
		PdfBasicObject obj = i[i.Count - 1];
		if (obj.ObjectType == PdfBasicObjectType.Number)
		{
			o.SetStrokePatternColor(i, null);
			return;
		}
		IList<double> components = ((i.Count > 1) ? i.Slice(i.Count - 1) : null);
		o.SetStrokePatternColor(components, (PdfName)obj);
	}

	public NamedReference GetObject(PdfOperandList i)
	{
		return OperatorDispatch.ValidateAllOperands(this, i, PdfBasicObjectType.Number, (PdfObjectType2)12);
	}
}
