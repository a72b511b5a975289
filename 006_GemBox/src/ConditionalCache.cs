/*
 * Caches a factory result only when a condition delegate approves it right after the value is
 * created; otherwise each call builds a fresh value.
 */
using System;

internal sealed class ConditionalCache<T0>
{
    private readonly Func<T0> factory;
    private readonly Func<bool> condition;
    private bool hasValue;
    private T0 value;

    public ConditionalCache(Func<T0> factory, Func<bool> condition)
    {
        this.factory = factory;
        this.condition = condition;
    }

    public T0 GetValue()
    {
        if (this.hasValue)
        {
            return this.value;
        }

        T0 a = this.factory();

        // The condition runs after the factory, so a rejected value is still returned; it just
        // isn't stored.
        if (this.condition())
        {
            this.hasValue = true;
            this.value = a;
        }

        return a;
    }

    public void Reset()
    {
        this.hasValue = false;
        this.value = default(T0);

    }
}
