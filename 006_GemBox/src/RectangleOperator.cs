/*
 * Content-stream operator that takes four numeric operands and passes them, in argument order, to
 * ContentWriter2.AppendRectangle. Lookup checks the operands through OperandFactory.Validate,
 * expecting numbers and a count of 4.
 */
#nullable enable

internal sealed class RectangleOperator : IElementStore
{
    public RectangleOperator()
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ColorSpace2 GetTemplate() => ColorSpace2.v;

    [System.Runtime.CompilerServices.SpecialName]
    public ClippingKind GetRegistry() => ClippingKind.PathConstruction;

    [System.Runtime.CompilerServices.SpecialName]
    public int GetVersion() => 141;

    public void EmitTo(OperandList arguments, ContentWriter2 processor)
    {
        processor.AppendRectangle(((NumericObject) arguments[0]).GetValue(), ((NumericObject) arguments[1]).GetValue(), ((NumericObject) arguments[2]).GetValue(), ((NumericObject) arguments[3]).GetValue());
    }

    public Operand2 Lookup(OperandList arguments) => OperandFactory.Validate(this, arguments, PdfObjectType.Number, 4);
}
