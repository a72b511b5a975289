internal static partial class ProcessorExtensions
{
    /// <summary>
    /// Wraps options in a new EffectProcessor and returns what __n008d837d91db9d0538987f45 returns
    /// for it.
    /// </summary>
    public static Element3 AddEffect(this Element3 element, EffectOptions options)
    {
        return element.__n008d837d91db9d0538987f45(new EffectProcessor(options));
    }
}
