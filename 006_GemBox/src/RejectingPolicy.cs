/// <summary>
/// A StreamFilterBase built with a default EffectContext, whose Apply always returns false.
/// </summary>
internal sealed class RejectingPolicy : StreamFilterBase
{
    public RejectingPolicy()
        : base(default(EffectContext))
    {
    }

    public override bool Apply(GlyphContext element, ElementInfo page, RenderOptions2 layout, CaptureSet captures, int x, int y)
        => false;
}
