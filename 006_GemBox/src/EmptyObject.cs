/// <summary>
/// Layout stage on a default EffectContext; TryPlace always returns false and places nothing.
/// </summary>
internal sealed class EmptyObject : LayoutStage
{
	public EmptyObject() : base(default(EffectContext))
	{
	}

	public override bool TryPlace(GlyphContext context, GlyphLayoutReader reader, GlyphSequence glyphs, CaptureSet captures, int start, int count)
	{
		return false;
	}
}
