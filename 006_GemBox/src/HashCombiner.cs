// Hash-code combiner in the shape its callers use (static Combine/Of/Hash, and an accumulating struct), built on System.HashCode.
using System;

internal struct HashCombiner
{
    private HashCode hash;

    internal void Add<T>(T value) => hash.Add(value);

    internal void Update<T>(T value) => hash.Add(value);

    internal int ToHashCode() => hash.ToHashCode();

    internal static int Combine(params int[] values)
    {
        var combiner = new HashCombiner();
        foreach (int value in values)
            combiner.Add(value);
        return combiner.ToHashCode();
    }

    internal static int Combine<T1>(T1 v1) => HashCode.Combine(v1);

    internal static int Combine<T1, T2>(T1 v1, T2 v2) => HashCode.Combine(v1, v2);

    internal static int Combine<T1, T2, T3>(T1 v1, T2 v2, T3 v3) => HashCode.Combine(v1, v2, v3);

    internal static int Combine<T1, T2, T3, T4>(T1 v1, T2 v2, T3 v3, T4 v4) => HashCode.Combine(v1, v2, v3, v4);

    internal static int Combine<T1, T2, T3, T4, T5>(T1 v1, T2 v2, T3 v3, T4 v4, T5 v5) => HashCode.Combine(v1, v2, v3, v4, v5);

    internal static int Combine<T1, T2, T3, T4, T5, T6>(T1 v1, T2 v2, T3 v3, T4 v4, T5 v5, T6 v6) => HashCode.Combine(v1, v2, v3, v4, v5, v6);

    internal static int Combine<T1, T2, T3, T4, T5, T6, T7>(T1 v1, T2 v2, T3 v3, T4 v4, T5 v5, T6 v6, T7 v7) => HashCode.Combine(v1, v2, v3, v4, v5, v6, v7);

    internal static int Combine<T1, T2, T3, T4, T5, T6, T7, T8>(T1 v1, T2 v2, T3 v3, T4 v4, T5 v5, T6 v6, T7 v7, T8 v8) => HashCode.Combine(v1, v2, v3, v4, v5, v6, v7, v8);

    internal static int Of<T1>(T1 v1) => HashCode.Combine(v1);

    internal static int Of<T1, T2>(T1 v1, T2 v2) => HashCode.Combine(v1, v2);

    internal static int Of<T1, T2, T3>(T1 v1, T2 v2, T3 v3) => HashCode.Combine(v1, v2, v3);

    internal static int Of<T1, T2, T3, T4>(T1 v1, T2 v2, T3 v3, T4 v4) => HashCode.Combine(v1, v2, v3, v4);

    internal static int Of<T1, T2, T3, T4, T5>(T1 v1, T2 v2, T3 v3, T4 v4, T5 v5) => HashCode.Combine(v1, v2, v3, v4, v5);

    internal static int Of<T1, T2, T3, T4, T5, T6>(T1 v1, T2 v2, T3 v3, T4 v4, T5 v5, T6 v6) => HashCode.Combine(v1, v2, v3, v4, v5, v6);

    internal static int Of<T1, T2, T3, T4, T5, T6, T7>(T1 v1, T2 v2, T3 v3, T4 v4, T5 v5, T6 v6, T7 v7) => HashCode.Combine(v1, v2, v3, v4, v5, v6, v7);

    internal static int Of<T1, T2, T3, T4, T5, T6, T7, T8>(T1 v1, T2 v2, T3 v3, T4 v4, T5 v5, T6 v6, T7 v7, T8 v8) => HashCode.Combine(v1, v2, v3, v4, v5, v6, v7, v8);

    internal static int Hash<T1>(T1 v1) => HashCode.Combine(v1);

    internal static int Hash<T1, T2>(T1 v1, T2 v2) => HashCode.Combine(v1, v2);

    internal static int Hash<T1, T2, T3>(T1 v1, T2 v2, T3 v3) => HashCode.Combine(v1, v2, v3);

    internal static int Hash<T1, T2, T3, T4>(T1 v1, T2 v2, T3 v3, T4 v4) => HashCode.Combine(v1, v2, v3, v4);

    internal static int Hash<T1, T2, T3, T4, T5>(T1 v1, T2 v2, T3 v3, T4 v4, T5 v5) => HashCode.Combine(v1, v2, v3, v4, v5);

    internal static int Hash<T1, T2, T3, T4, T5, T6>(T1 v1, T2 v2, T3 v3, T4 v4, T5 v5, T6 v6) => HashCode.Combine(v1, v2, v3, v4, v5, v6);

    internal static int Hash<T1, T2, T3, T4, T5, T6, T7>(T1 v1, T2 v2, T3 v3, T4 v4, T5 v5, T6 v6, T7 v7) => HashCode.Combine(v1, v2, v3, v4, v5, v6, v7);

    internal static int Hash<T1, T2, T3, T4, T5, T6, T7, T8>(T1 v1, T2 v2, T3 v3, T4 v4, T5 v5, T6 v6, T7 v7, T8 v8) => HashCode.Combine(v1, v2, v3, v4, v5, v6, v7, v8);
}
