// Argument checks in the shape and under the names their callers use (the first string names the argument, a second one is the message).
using System;
using System.Diagnostics;

[DebuggerStepThrough]
internal static class Guard
{
	public static void NotNull<T>(T value, string paramName)
	{
		if (value == null)
			throw new ArgumentNullException(paramName);
	}

	public static void ThrowIfNull<T>(T value, string paramName) => NotNull(value, paramName);

	public static void IsTrue(bool condition, string paramName, string message)
	{
		if (!condition)
			throw new ArgumentException(message, paramName);
	}

	public static void AtLeast<T>(T value, T min, string paramName) where T : IComparable<T>
	{
		if (value.CompareTo(min) < 0)
			throw new ArgumentOutOfRangeException(paramName, value, null);
	}

	public static void ThrowIfGreaterThan<T>(T value, T max, string paramName) where T : IComparable<T>
	{
		if (value.CompareTo(max) > 0)
			throw new ArgumentOutOfRangeException(paramName, value, null);
	}

	public static void CheckRange<T>(T value, T min, T max, string paramName) where T : IComparable<T>
	{
		AtLeast(value, min, paramName);
		ThrowIfGreaterThan(value, max, paramName);
	}

	public static void CheckDestinationLength<TSource, TDestination>(ReadOnlySpan<TSource> source, Span<TDestination> destination, string paramName)
	{
		if (destination.Length < source.Length)
			throw new ArgumentException(null, paramName);
	}
}
