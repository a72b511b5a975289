/*
 * Content-stream operator handler whose template, registry and version are fixed at scn,
 * ClippingKind.Color and 180. If the last operand is a number, all operands are written as
 * components. Otherwise the last operand is written as a name together with the operands before
 * it.
 */
using System.Runtime.CompilerServices;

#pragma warning disable 1591

internal sealed class ShapeOperator : IElementStore
{
    public ShapeOperator() { }

    [SpecialName]
    public ColorSpace2 GetTemplate() => ColorSpace2.scn;

    [SpecialName]
    public ClippingKind GetRegistry() => ClippingKind.Color;

    [SpecialName]
    public int GetVersion() => 180;

    public void __nff746b11ce04fafd0e72961b(OperandList operands, ContentWriter2 result)
    {
        Operand values = operands[operands.Count - 1];
        if (values.__nda47f2794ab49e1b1fb9b293() == PdfObjectType.Number)
        {
            result.__n3c63f3435ca1b9b85cc9fa1a(operands, null);
        }
        else
        {
            // When the name is the only operand, null is passed instead of a component list.
            result.__n3c63f3435ca1b9b85cc9fa1a(
                operands.Count > 1 ? operands.arvt(operands.Count - 1) : null,
                (Utf8Sequence)(object)values
            );
        }
    }

    public Operand2 Lookup(OperandList operands) => OperandFactory.chnz(this, operands, PdfObjectType.Number, PdfObjectType2.NumberOrName);
}
#pragma warning restore 1591
