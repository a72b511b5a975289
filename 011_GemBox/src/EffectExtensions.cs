/// <summary>
/// Shorthand overloads that build an Effect, with or without an amount, and pass it, optionally
/// with bounds, to the target's WithEffect.
/// </summary>
internal static class EffectExtensions
{
	public static CacheBase ApplyEffect(this CacheBase target)
	{
		return target.WithEffect(new Effect());
	}

	public static CacheBase ApplyEffect(this CacheBase target, float amount)
	{
		return target.WithEffect(new Effect(amount));
	}

	public static CacheBase ApplyEffect(this CacheBase target, float amount, BoxRect bounds)
	{
		return target.WithEffect(new Effect(amount), bounds);
	}
}
