/*
 * Describes a text-showing operator that takes one string operand and reports version 0x102.
 * Execution casts operand 0 to ByteSequence for ContentWriter2, and Lookup builds its operand
 * through OperandFactory.chnx.
 */
using System.Diagnostics.CodeAnalysis;

internal sealed class TextShowingOperator2 : IElementStore
{
    public TextShowingOperator2()
    {
    }

    public ColorSpace2 GetTemplate() => ColorSpace2._apos;
    public ClippingKind GetRegistry() => ClippingKind.TextShowing;
    public int GetVersion() => 0x102;

    public void __nff746b11ce04fafd0e72961b(OperandList operands, ContentWriter2 state)
    {
        state.__n92f88b0c70b3e31bed6810ec((ByteSequence)operands[0]);
    }

    public Operand2 Lookup(OperandList operands)
    {
        return OperandFactory.chnx(this, operands, PdfObjectType.String);
    }
}
