/*
 * Throw helpers for argument checks. Each builds a message from StringResources pieces joined with
 * the parameter name and, where given, the type and values, then throws ArgumentException,
 * ArgumentNullException or ArgumentOutOfRangeException. No helper tests a condition itself: every
 * call throws, so callers must make the check first and call only on failure. NoInlining keeps
 * each helper a separate call and stops it from being inlined into callers.
 */
using System;
using System.Runtime.CompilerServices;

internal static class ArgumentGuard
{
	/// <summary>
	/// Always throws ArgumentNullException, whatever the caller passes.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowIfNull(string paramName)
	{
		ThrowArgumentNull(paramName, StringResources.GetString(1104308360) + paramName + StringResources.GetString(1104308410));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowIfMissingOrInvalid(string value, string paramName)
	{
		// A null value gives ArgumentNullException. Any other value, including an empty string,
		// gives ArgumentException with a different closing text. The value itself is never put in
		// the message.
		if (value == null)
		{
			ThrowArgumentNull(paramName, StringResources.GetString(1104308360) + paramName + StringResources.GetString(1104308410));
		}
		else
		{
			ThrowArgument(StringResources.GetString(1104308360) + paramName + StringResources.GetString(1104308444), paramName);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowIfNotEqual<T>(T value, T other, string paramName)
	{
		// The message is built in this order: prefix, paramName, text, typeof(T), text, other,
		// text, value. For T = int, other = 5 and value = 7, it contains "System.Int32", then 5,
		// then 7.
		ThrowArgumentOutOfRange(paramName, $"{StringResources.GetString(1104308360)}{paramName}{StringResources.GetString(1104308455)}{typeof(T)}{StringResources.GetString(1104308457)}{other}{StringResources.GetString(1104308226)}{value}");
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowIfLessThan<T>(T value, T other, string paramName)
	{
		ThrowArgumentOutOfRange(paramName, $"{StringResources.GetString(1104308360)}{paramName}{StringResources.GetString(1104308455)}{typeof(T)}{StringResources.GetString(1104308273)}{other}{StringResources.GetString(1104308226)}{value}");
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowIfGreaterThan<T>(T value, T other, string paramName)
	{
		ThrowArgumentOutOfRange(paramName, $"{StringResources.GetString(1104308360)}{paramName}{StringResources.GetString(1104308455)}{typeof(T)}{StringResources.GetString(1104308318)}{other}{StringResources.GetString(1104308226)}{value}");
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowIfNotComparable<T>(T value, T other, string paramName)
	{
		ThrowArgumentOutOfRange(paramName, $"{StringResources.GetString(1104308360)}{paramName}{StringResources.GetString(1104308455)}{typeof(T)}{StringResources.GetString(1104308348)}{other}{StringResources.GetString(1104308226)}{value}");
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowIfNotInRange<T>(T value, T min, T max, string paramName)
	{
		// Puts both bounds in the message, min first and then max, followed by the actual value.
		ThrowArgumentOutOfRange(paramName, $"{StringResources.GetString(1104308360)}{paramName}{StringResources.GetString(1104308455)}{typeof(T)}{StringResources.GetString(1104308614)}{min}{StringResources.GetString(1104308653)}{max}{StringResources.GetString(1104308226)}{value}");
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowIfNegative(int count, string paramName)
	{
		// Throws plain ArgumentException rather than ArgumentOutOfRangeException, with the count
		// included in the text.
		ThrowArgument($"{StringResources.GetString(1104308689)}{count}{StringResources.GetString(1104336830)}", paramName);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowArgument(string? message, string? paramName)
	{
		throw new ArgumentException(message, paramName);
	}

	/// <summary>
	/// ArgumentNullException takes the parameter name first, while ArgumentException takes the
	/// message first. Each wrapper matches its exception's own argument order.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowArgumentNull(string paramName, string message)
	{
		throw new ArgumentNullException(paramName, message);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowArgumentOutOfRange(string paramName, string message)
	{
		throw new ArgumentOutOfRangeException(paramName, message);
	}
}
