/*
 * Handles a content operator with four numeric operands. Lookup asks OperandFactory for four
 * operands of type Number. The other method hands their values to the writer in the same order
 * they arrive.
 */
using System.Linq;

#pragma warning disable 0436

internal sealed class ShapeRecord2 : IElementStore
{
  public ShapeRecord2()
  {
  }
  [System.Runtime.CompilerServices.SpecialName]
  public ColorSpace2 GetTemplate()
  {
    return ColorSpace2.k;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public ClippingKind GetRegistry()
  {
    return ClippingKind.Color;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public int GetVersion()
  {
    return 180;
  }

  public void __nff746b11ce04fafd0e72961b(OperandList operands, ContentWriter2 writer)
  {
    // Each operand is cast to NumericObject, so an operand of any other type fails here with an
    // InvalidCastException.
    writer.__naf96730330524506f52a0d4b
    (((NumericObject)operands[0]).GetValue(), 
    ((NumericObject)operands[1]).GetValue(), 
    ((NumericObject)operands[2]).GetValue(), 
    ((NumericObject)operands[3]).GetValue());
  }

  public Operand2 Lookup(OperandList operands)
  {
    return OperandFactory.chnx(this, operands, PdfObjectType.Number, 4);
  }
}
