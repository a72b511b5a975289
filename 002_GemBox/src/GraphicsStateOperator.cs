/*
 * Describes the set-graphics-state content operator, which validates one name operand and forwards
 * it to IPdfContentWriter.SetGraphicsState.
 */
using System.Runtime.CompilerServices;
using GemBox.Pdf.Objects;

internal sealed class GraphicsStateOperator : IDocumentSource2
{
   public GraphicsStateOperator()
      : base()
   {
   }

   [SpecialName]
   public PdfOperator GetMetadata()
   {
      return PdfOperator.SetExtGState;
   }

   [SpecialName]
   public CompatibilityLevel GetColorSpace()
   {
      return CompatibilityLevel.GeneralGraphicsState;
   }

   [SpecialName]
   public int GetObjectCount()
   {
      return 136;
   }

   public void __nea8dcac322bcebc51ac1b747(PdfOperandList operands, IPdfContentWriter writer)
   {
      // The operand is cast directly to PdfName, so any other type throws InvalidCastException.
      writer.SetGraphicsState((PdfName)operands[0]);
   }

   public NamedReference GetObject(PdfOperandList operands)
   {
      return OperatorDispatch.ValidateOperands(this, operands, PdfBasicObjectType.Name);
   }
}
