/// <summary>
/// Shaping processor whose TryProcess returns false and never reads or changes its arguments.
/// </summary>
internal sealed class RejectingFilter : ProcessorBase
{
    public RejectingFilter()
        : base(ParseContext2.None) { }

    public override bool TryProcess(ShapingContext context, ByteSource source, GlyphRun3 glyphRun, FourCharCode tag, int start, int count)
        => false;
}
