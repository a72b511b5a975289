/// <summary>
/// Abstract placement step tied to an EffectContext set at construction; subclasses implement
/// TryPlace over a start and count.
/// </summary>
internal abstract class LayoutStage
{
	private readonly EffectContext owner;

	public abstract bool TryPlace(GlyphContext context, GlyphLayoutReader reader, GlyphSequence sequence, CaptureSet captures, int start, int count);

	protected LayoutStage(EffectContext owner)
	{
		this.owner = owner;
	}

	public EffectContext GetOwner()
	{
		return owner;
	}
}
