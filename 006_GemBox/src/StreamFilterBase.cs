/// <summary>
/// Base for filters bound to one EffectContext, which is fixed at construction.
/// </summary>
internal abstract class StreamFilterBase
{
    protected StreamFilterBase(EffectContext owner) => this.owner = owner;

    private readonly EffectContext owner;

    /// <summary>
    /// Gets the owner context.
    /// </summary>
    public EffectContext GetOwner() => owner;

    /// <summary>
    /// Applies the filter.
    /// </summary>
    public abstract bool Apply(GlyphContext context, ElementInfo element, RenderOptions2 options, CaptureSet captures, int start, int length);
}
