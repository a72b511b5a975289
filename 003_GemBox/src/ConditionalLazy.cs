/*
 * Caches the factory's result only when the shouldCache check passes right after that call. Until
 * then, every GetValue runs the factory again, and Reset drops any cached value so the next call
 * recomputes it.
 */
#nullable disable
using System;

internal sealed class ConditionalLazy<T>
{
    private readonly Func<T> factory;

    private readonly Func<bool> shouldCache;

    private bool hasValue;

    private T value;

    public ConditionalLazy(Func<T> factory, Func<bool> shouldCache)
    {
        this.factory = factory;
        this.shouldCache = shouldCache;
    }

    public T GetValue()
    {
        if (this.hasValue)
        {
            return this.value;
        }
        T result = this.factory();
        // The check runs after the factory, so it can depend on state the factory just changed.
        if (this.shouldCache())
        {
            this.hasValue = true;
            this.value = result;
        }
        return result;
    }

    public void Reset()
    {
        this.hasValue = false;
        this.value = default(T);
    }
}
