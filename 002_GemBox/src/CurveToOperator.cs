/*
 * Describes the curve-to content operator: it reports its PdfOperator, compatibility level and a
 * fixed count, checks for six number operands, and passes them in order to
 * IPdfContentWriter.CurveTo.
 */
using System.Runtime.CompilerServices;
using GemBox.Pdf.Objects;

internal sealed class CurveToOperator : IDocumentSource2
{
   public CurveToOperator()
      : base()
   {
   }

   [SpecialName]
   public PdfOperator GetMetadata()
   {
      return PdfOperator.CurveTo;
   }

   [SpecialName]
   public CompatibilityLevel GetColorSpace()
   {
      return CompatibilityLevel.PathConstruction;
   }

   [SpecialName]
   public int GetObjectCount()
   {
      return 140;
   }

   public void __nea8dcac322bcebc51ac1b747(PdfOperandList operands, IPdfContentWriter writer)
   {
      // Each operand is cast straight to PdfNumber, so an operand of any other type throws
      // InvalidCastException.
      writer.CurveTo(((PdfNumber)operands[0]).Value, ((PdfNumber)operands[1]).Value,
         ((PdfNumber)operands[2]).Value, ((PdfNumber)operands[3]).Value,
         ((PdfNumber)operands[4]).Value, ((PdfNumber)operands[5]).Value);
   }

   public NamedReference GetObject(PdfOperandList operands)
   {
      return OperatorDispatch.ValidateOperands(this, operands, PdfBasicObjectType.Number, 6);
   }
}
