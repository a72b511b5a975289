/// <summary>
/// Handler for one path-painting operator: Execute ignores its operands and has the writer close,
/// fill and stroke with the even-odd rule.
/// </summary>
internal sealed class PathPainter : IElementStore
{
    public PathPainter()
    {
    }

    public ColorSpace2 GetTemplate()
    {
        return ColorSpace2.b_star;
    }
    public ClippingKind GetRegistry()
    {
        return ClippingKind.PathPainting;
    }
    public int GetVersion()
    {
        return 143;
    }
    public void Execute(OperandList operands, ContentWriter2 writer)
    {
        writer.CloseFillStrokeEvenOdd();
    }
    public Operand2 Lookup(OperandList operands)
    {
        return OperandFactory.Create(this, operands);
    }
}
