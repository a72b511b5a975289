using System;
using System.Runtime.CompilerServices;

internal static class HashExtensions {

    /// <summary>
    /// Indicates whether this instance and a specified object are equal.
    /// </summary>
    /// <typeparam name="T">The type of the object.</typeparam>
    /// <param name="x">The first object instance.</param>
    /// <param name="y">The second object instance to compare.</param>
    /// <returns><c>true</c> if the current instance and value are equal; <c>false</c> otherwise.</returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool ReferenceOrValueEquals<T>(this T x, T y) where T : class, IEquatable<T> =>
        x == y || (x != null && x.Equals(y));

    /// <summary>
    /// Returns the hash code for object instance.
    /// </summary>
    /// <param name="instance">The object instance for which a hash code is returned.</param>
    /// <returns>A 32-bit signed hash code calculated from the value parameter.</returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int SafeHashCode<T>(this T instance) where T : class => instance == null ? 0 : instance.GetHashCode();

    /// <summary>
    /// Returns the hash code of a <c>String</c> instance.
    /// </summary>
    /// <param name="instance">The string instance for which a hash code is returned.</param>
    /// <returns>A 32-bit signed hash code calculated from the value parameter.</returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int OrdinalHashCode(this string instance) => StringComparer.Ordinal.GetHashCode(instance);

    /// <summary>
    /// Returns the hash code of a <c>String</c> instance ignoring its case.
    /// </summary>
    /// <param name="instance">The string instance for which a hash code ignoring its case is returned.</param>
    /// <returns>A 32-bit signed hash code calculated from the value parameter.</returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int OrdinalIgnoreCaseHashCode(this string instance) => StringComparer.OrdinalIgnoreCase.GetHashCode(instance);

    /// <summary>
    /// Returns the hash code of a <c>String</c> instance if it's not <c>null</c> or <c>0</c> otherwise.
    /// </summary>
    /// <param name="instance">The string instance for which a hash code is returned or <c>null</c>.</param>
    /// <returns>A 32-bit signed hash code calculated from the value parameter or <c>0</c> if the value is <c>null</c>.</returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int NullSafeOrdinalHashCode(this string instance) => instance == null ? 0 : instance.OrdinalHashCode();

    /// <summary>
    /// Returns the hash code of a <c>String</c> instance ignoring its case if it's not <c>null</c> or <c>0</c> otherwise.
    /// </summary>
    /// <param name="instance">The string instance for which a hash code ignoring its case is returned or <c>null</c>.</param>
    /// <returns>A 32-bit signed hash code calculated from the value parameter or <c>0</c> if the value is <c>null</c>.</returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int NullSafeOrdinalIgnoreCaseHashCode(this string instance) => instance == null ? 0 : instance.OrdinalIgnoreCaseHashCode();
}
