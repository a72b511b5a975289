/// <summary>
/// Caches the factory's result only if the condition holds right after it runs; otherwise every
/// call reruns the factory until a result is kept or Reset clears it.
/// </summary>
internal sealed class ConditionalCache<T>
{
    private readonly System.Func<T> factory;
    private readonly System.Func<bool> canCache;
    private bool hasValue;
    private T value;

    public ConditionalCache(System.Func<T> valueFactory, System.Func<bool> cacheCondition)
    {
        factory = valueFactory;
        canCache = cacheCondition;
    }

    public T GetValue()
    {
        if (hasValue)
            return value;

        T result = factory();

        // The condition is checked after the factory runs, so an uncached result is still
        // returned.
        if (canCache())
        {
            hasValue = true;
            value = result;
        }

        return result;
    }

    public void Reset()
    {
        hasValue = false;
        value = default(T);
    }
}
