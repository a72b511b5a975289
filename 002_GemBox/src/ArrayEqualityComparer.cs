/*
 * Compares two arrays element by element; two nulls are equal, and a single null is unequal.
 */
using System;
using System.Collections.Generic;

internal sealed partial class ArrayEqualityComparer<T> : IEqualityComparer<T[]>
{
    public bool Equals(T[] x, T[] y)
    {
        if (x == null || y == null)
            return x == y;

        return new ReadOnlySpan<T>(x).SequenceEqual(y, null);
    }
}
