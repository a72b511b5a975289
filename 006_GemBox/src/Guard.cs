// Argument checks in the shape their callers use (Guard and ArgumentValidator under the names each caller knows them by).
using System;
using System.Collections.Generic;

internal static class Guard
{
    internal static T NotNull<T>(T value, string name) => value is null ? throw new ArgumentNullException(name) : value;

    internal static T IfNull<T>(T value, string name) => NotNull(value, name);

    internal static T AssertNotNull<T>(T value, string name) => NotNull(value, name);

    internal static T ccmj<T>(T value, string name) => NotNull(value, name);

    internal static T ccml<T>(T value, string name) => NotNull(value, name);

    internal static void IsTrue(bool condition, string name, string message)
    {
        if (!condition)
            throw new ArgumentException(message, name);
    }

    internal static void ArgumentIsTrue(bool condition, string name, string message) => IsTrue(condition, name, message);

    internal static void ArgumentIsFalse(bool condition, string name, string message) => IsTrue(!condition, name, message);

    internal static void IsFalse(bool condition, string name, string message) => IsTrue(!condition, name, message);

    internal static void MustBeGreaterThanOrEqualTo<T>(T value, T min, string name) where T : IComparable<T>
    {
        if (value.CompareTo(min) < 0)
            throw new ArgumentOutOfRangeException(name, value, null);
    }

    internal static void NotLessThan<T>(T value, T min, string name) where T : IComparable<T> => MustBeGreaterThanOrEqualTo(value, min, name);

    internal static void NotLess<T>(T value, T min, string name) where T : IComparable<T> => MustBeGreaterThanOrEqualTo(value, min, name);

    internal static void EnsureNotLessThan<T>(T value, T min, string name) where T : IComparable<T> => MustBeGreaterThanOrEqualTo(value, min, name);

    internal static void ccmo<T>(T value, T min, string name) where T : IComparable<T> => MustBeGreaterThanOrEqualTo(value, min, name);

    internal static void MustBeLessThanOrEqualTo<T>(T value, T max, string name) where T : IComparable<T>
    {
        if (value.CompareTo(max) > 0)
            throw new ArgumentOutOfRangeException(name, value, null);
    }

    internal static void NotGreaterThan<T>(T value, T max, string name) where T : IComparable<T> => MustBeLessThanOrEqualTo(value, max, name);

    internal static void LessThan<T>(T value, T max, string name) where T : IComparable<T>
    {
        if (value.CompareTo(max) >= 0)
            throw new ArgumentOutOfRangeException(name, value, null);
    }

    internal static void EnsureInRange<T>(T value, T min, T max, string name) where T : IComparable<T>
    {
        MustBeGreaterThanOrEqualTo(value, min, name);
        MustBeLessThanOrEqualTo(value, max, name);
    }

    internal static void InRange<T>(T value, T min, T max, string name) where T : IComparable<T> => EnsureInRange(value, min, max, name);

    internal static void CheckCopyTo<T>(T[] array, int arrayIndex, int count)
    {
        NotNull(array, nameof(array));
        if (arrayIndex < 0 || arrayIndex > array.Length)
            throw new ArgumentOutOfRangeException(nameof(arrayIndex));
        if (array.Length - arrayIndex < count)
            throw new ArgumentException(null, nameof(array));
    }
}

internal static class ArgumentValidator
{
    internal static T NotNull<T>(T value, string name) => value is null ? throw new ArgumentNullException(name) : value;

    internal static T ThrowIfNull<T>(T value, string name) => NotNull(value, name);

    internal static T CheckNotNull<T>(T value, string name) => NotNull(value, name);

    internal static T CheckArgumentNull<T>(T value, string name) => NotNull(value, name);

    internal static T IsNull<T>(T value, string name) => NotNull(value, name);

    internal static T EnsureNotNull<T>(T value, string name) => NotNull(value, name);

    internal static T CheckNonNull<T>(T value, string name) => NotNull(value, name);

    internal static T CheckIsNonNullElement<T>(T value, string name) => NotNull(value, name);
}

// ICC tag signature; the callers name only Unknown and cast read tag values to it.
internal enum FixedDataKind : uint
{
    Unknown = 0,
}
