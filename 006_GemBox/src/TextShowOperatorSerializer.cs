/*
 * Describes the Tj text-showing operator: its operator code, its clipping kind, a fixed number,
 * how its operand is written, and that the operand is created as a string.
 */
#pragma warning disable 1591

internal sealed class TextShowOperatorSerializer : IElementStore
{
    public ColorSpace2 GetTemplate()
    {
        return ColorSpace2.Tj;
    }

    public ClippingKind GetRegistry()
    {
        return ClippingKind.TextShowing;
    }

    public int GetVersion()
    {
        return 258;
    }

    public void Write(OperandList operands, ContentWriter2 writer)
    {
        // The first operand is cast through object, so it must already be a ByteSequence or the
        // cast throws.
        writer.WriteText((ByteSequence)(object)operands[0]);
    }

    public Operand2 Lookup(OperandList operands)
    {
        return OperandFactory.Create(this, operands, PdfObjectType.String);
    }
}
