// Argument checks in the shape and under the names their callers use (the first string names the argument, the second is the message).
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

	public static void AssertNotNull<T>(T value, string paramName) => NotNull(value, paramName);

	public static void AssertArgumentNotNull<T>(T value, string paramName) => NotNull(value, paramName);

	public static void AssertNotNullOrEmpty(string value, string paramName)
	{
		NotNull(value, paramName);
		if (value.Length == 0)
			throw new ArgumentException(null, paramName);
	}

	public static void IsTrue(bool condition, string paramName, string message)
	{
		if (!condition)
			throw new ArgumentException(message, paramName);
	}

	public static void Require(bool condition, string paramName, string message) => IsTrue(condition, paramName, message);

	public static void IsFalse(bool condition, string paramName, string message) => IsTrue(!condition, paramName, message);

	public static void AtLeast<T>(T value, T min, string paramName) where T : IComparable<T>
	{
		if (value.CompareTo(min) < 0)
			throw new ArgumentOutOfRangeException(paramName, value, null);
	}

	public static void NotLessThan<T>(T value, T min, string paramName) where T : IComparable<T> => AtLeast(value, min, paramName);

	public static void MustBeGreaterThanOrEqual<T>(T value, T min, string paramName) where T : IComparable<T> => AtLeast(value, min, paramName);

	public static void AtMost<T>(T value, T max, string paramName) where T : IComparable<T>
	{
		if (value.CompareTo(max) > 0)
			throw new ArgumentOutOfRangeException(paramName, value, null);
	}

	public static void InRange<T>(T value, T min, T max, string paramName) where T : IComparable<T>
	{
		AtLeast(value, min, paramName);
		AtMost(value, max, paramName);
	}
}

[DebuggerStepThrough]
internal static class Guard2
{
	public static void NotNull<T>(T value, string paramName)
	{
		if (value == null)
			throw new ArgumentNullException(paramName);
	}

	public static void ThrowIfNull<T>(T value, string paramName) => NotNull(value, paramName);

	public static void CheckNotNull<T>(T value, string paramName) => NotNull(value, paramName);

	public static void AssertArgumentNotNull<T>(T value, string paramName) => NotNull(value, paramName);
}
