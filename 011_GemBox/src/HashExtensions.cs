using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

#nullable enable
internal static class HashExtensions
{
    /// <summary>
    /// Returns a value indicating whether the specified <see cref="IEquatable{T}"/> object is equal to the
    /// current <see cref="IEquatable{T}"/> object.
    /// <para>Handles <c>null</c> references in <paramref name="a"/>.</para>
    /// </summary>
    /// <typeparam name="T"><see cref="IEquatable{T}"/> type.</typeparam>
    /// <param name="a">The first object.</param>
    /// <param name="b">The second object.</param>
    /// <returns><c>true</c> if the specified object is equal to the current object; otherwise, <c>false</c>.</returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool EqualsSafe<T>(this T? a, T? b) where T : class, IEquatable<T>
    {
        // Reference equality covers both-null and same-instance; a null a with a non-null b gives
        // false without calling Equals.
        return a == b || a is not null && a.Equals(b);
    }

    /// <summary>
    /// Returns a hash code for this object.
    /// <para>Handles <c>null</c> references in <paramref name="obj"/>.</para>
    /// </summary>
    /// <typeparam name="T">Object type.</typeparam>
    /// <param name="obj">The first object.</param>
    /// <returns>A hash code for this object.</returns>
    /// <seealso cref="EqualityComparer{T}.Default"/>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int GetReferenceHashOrZero<T>(this T? obj) where T : class
    {
        // Null hashes to 0, so null and non-null values can be mixed in combined hashes.
        if (obj is null)
            return 0;

        return obj.GetHashCode();
    }

    /// <summary>
    /// Returns a hash code of the specified <see cref="string"/> using an ordinal comparison.
    /// </summary>
    /// <param name="str">The string instance to compute the hash code of.</param>
    /// <returns>The hash code for the current string.</returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int GetOrdinalHash(this string str)
    {
        // Ordinal hashing must match ordinal equality used alongside it; a culture-sensitive hash
        // could split equal keys.
        return str.GetHashCode(StringComparison.Ordinal);
    }

    /// <summary>
    /// Returns a hash code of the specified <see cref="string"/> using a <see cref="StringComparer.OrdinalIgnoreCase"/> comparison.
    /// </summary>
    /// <param name="str">The string instance to compute the hash code of.</param>
    /// <returns>The hash code for the current string.</returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int GetIgnoreCaseHash(this string str)
    {
        // Pair with case-insensitive ordinal equality, so "Abc" and "ABC" hash the same.
        return str.GetHashCode(StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Returns a hash code of the specified <see cref="string"/> using an ordinal comparison.
    /// <para>Handles <c>null</c> references in <paramref name="str"/>.</para>
    /// </summary>
    /// <param name="str">The string instance to compute the hash code of.</param>
    /// <returns>The hash code for the current string.</returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int GetOrdinalHashOrZero(this string? str)
    {
        if (str is null)
            return 0;

        return str.GetOrdinalHash();
    }

    /// <summary>
    /// Returns a hash code of the specified <see cref="string"/> using a <see cref="StringComparer.OrdinalIgnoreCase"/> comparison.
    /// <para>Handles <c>null</c> references in <paramref name="str"/>.</para>
    /// </summary>
    /// <param name="str">The string instance to compute the hash code of.</param>
    /// <returns>The hash code for the current string.</returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int GetIgnoreCaseHashOrZero(this string? str)
    {
        if (str is null)
            return 0;

        return str.GetIgnoreCaseHash();
    }
}
