/*
 * Describes one element with fixed values, template ColorSpace2.S, registry
 * ClippingKind.PathPainting and version 143; writing ignores the operands and makes one call on
 * the writer, and Lookup passes itself and the operands to OperandFactory.chnx.
 */
using System.Runtime.CompilerServices;

#nullable disable
internal sealed class PathPaintDescriptor : IElementStore
{
  [SpecialName]
  public ColorSpace2 GetTemplate() => ColorSpace2.S;

  [SpecialName]
  public ClippingKind GetRegistry() => ClippingKind.PathPainting;

  [SpecialName]
  public int GetVersion() => 143;

  public void __nff746b11ce04fafd0e72961b(OperandList operands, ContentWriter2 writer) => writer.__n1de12297d107a6f275af26b6();

  public Operand2 Lookup(OperandList operands) => OperandFactory.chnx((IElementStore) this, operands);
}
