/*
 * Keeps one StringBuilder per thread for reuse. Acquire hands out the cached builder, emptied and
 * taken out of the slot, when both the request and the builder's capacity are at most 260;
 * otherwise it returns a new one. Release caches any builder with capacity of at most 260,
 * replacing an earlier one.
 */
using System;
using System.Text;

internal static class StringBuilderPool
{
    [ThreadStatic]
    static StringBuilder threadStaticStringBuilder;

    public static StringBuilder Acquire(int capacity)
    {
        if (capacity <= 260)
        {
            var stringBuilder = threadStaticStringBuilder;
            if (stringBuilder is not null && capacity <= stringBuilder.Capacity)
            {
                threadStaticStringBuilder = null;
                stringBuilder.Length = 0;
                return stringBuilder;
            }
        }
        return new(capacity);
    }

    public static void Release(StringBuilder builder)
    {
        if (builder.Capacity <= 260)
            threadStaticStringBuilder = builder;
    }

    public static string GetStringAndRelease(StringBuilder builder)
    {
        // Releasing before ToString is fine, because only a later Acquire on this same thread
        // could take the builder back.
        Release(builder);
        return builder.ToString();
    }
}
