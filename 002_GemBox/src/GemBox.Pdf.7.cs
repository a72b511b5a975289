/*
 * Describes the PDF operator that shows an array of text, reporting ShowTextArray and the
 * TextShowing compatibility level. It writes by casting the first operand to PdfArray and passing
 * it to the writer's ShowTextArray. It validates operands by passing Array as the expected operand
 * type.
 */
using System;
using System.Runtime.CompilerServices;
using GemBox.Pdf.Objects;
#nullable disable
internal sealed class TextArrayOperator : IDocumentSource2
{
  public TextArrayOperator()
  {
  }

  [SpecialName]
  public PdfOperator GetMetadata() => PdfOperator.ShowTextArray;

  [SpecialName]
  public CompatibilityLevel GetColorSpace() => CompatibilityLevel.TextShowing;

  [SpecialName]
  public int GetObjectCount() => 259;

  public void __nea8dcac322bcebc51ac1b747(PdfOperandList operands, IPdfContentWriter writer) => writer.ShowTextArray((PdfArray) operands[0]);

  public NamedReference GetObject(PdfOperandList operands)
  {
    return OperatorDispatch.ValidateOperands((IDocumentSource2) this, operands, PdfBasicObjectType.Array);
  }
}
