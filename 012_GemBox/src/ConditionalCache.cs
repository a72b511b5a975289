internal sealed class ConditionalCache<IMapping>
{
    private readonly System.Func<IMapping> factory;
    private readonly System.Func<bool> canCache;
    private bool hasValue;
    private IMapping value;

    public ConditionalCache(System.Func<IMapping> valueFactory, System.Func<bool> cacheCondition)
    {
        factory = valueFactory;
        canCache = cacheCondition;
    }

    /// <summary>
    /// A factory result is kept only if canCache returns true right after it is built; otherwise
    /// the next call runs the factory again.
    /// </summary>
    public IMapping GetValue()
    {
        if (hasValue)
            return value;

        IMapping result = factory();

        if (canCache())
        {
            hasValue = true;
            value = result;
        }

        return result;
    }

    /// <summary>
    /// Clears the cached value so the next GetValue rebuilds it.
    /// </summary>
    public void Reset()
    {
        hasValue = false;
        value = default(IMapping);
    }
}
