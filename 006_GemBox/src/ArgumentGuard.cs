using System;
using System.Collections.Generic;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Xml;

/// <summary>
/// Each throw helper is NoInlining so the throw path stays out of its callers. Every method here
/// throws unconditionally; callers test the condition first and call only on failure.
/// </summary>
internal static class ArgumentGuard
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowIfNull(string paramName)
	{
		// The message is built as a resource prefix, then the parameter name, then a resource
		// suffix.
		ThrowArgumentNull(paramName, ResourceStrings.GetString(-1865162706) + paramName + ResourceStrings.GetString(-1865162724));
	}

	/// <summary>
	/// A null argument raises ArgumentNullException. Any other argument reaching this method raises
	/// ArgumentException.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowIfNullOrInvalid(string argument, string paramName)
	{
		if (argument == null)
		{
			ThrowArgumentNull(paramName, ResourceStrings.GetString(-1865162706) + paramName + ResourceStrings.GetString(-1865162724));
		}
		else
		{
			ThrowArgument(ResourceStrings.GetString(-1865162706) + paramName + ResourceStrings.GetString(-1865162638), paramName);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowIfNotEqual<T>(T value, T validValue, string paramName)
	{
		// The message holds the parameter name, its type, the expected value and the actual value,
		// in that order.
		ThrowArgumentOutOfRange(paramName, $"{ResourceStrings.GetString(-1865162706)}{paramName}{ResourceStrings.GetString(-1865162663)}{typeof(T)}{ResourceStrings.GetString(-1865162673)}{validValue}{ResourceStrings.GetString(-1865162588)}{value}");
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowIfEqual<T>(T value, T invalidValue, string paramName)
	{
		ThrowArgumentOutOfRange(paramName, $"{ResourceStrings.GetString(-1865162706)}{paramName}{ResourceStrings.GetString(-1865162663)}{typeof(T)}{ResourceStrings.GetString(-1865162601)}{invalidValue}{ResourceStrings.GetString(-1865162588)}{value}");
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowIfGreater<T>(T value, T limit, string paramName)
	{
		ThrowArgumentOutOfRange(paramName, $"{ResourceStrings.GetString(-1865162706)}{paramName}{ResourceStrings.GetString(-1865162663)}{typeof(T)}{ResourceStrings.GetString(-1865162512)}{limit}{ResourceStrings.GetString(-1865162588)}{value}");
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowIfLess<T>(T value, T limit, string paramName)
	{
		ThrowArgumentOutOfRange(paramName, $"{ResourceStrings.GetString(-1865162706)}{paramName}{ResourceStrings.GetString(-1865162663)}{typeof(T)}{ResourceStrings.GetString(-1865162542)}{limit}{ResourceStrings.GetString(-1865162588)}{value}");
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowIfOutOfRange<T>(T value, T min, T max, string paramName)
	{
		// The message lists both bounds, min and then max, before the actual value.
		ThrowArgumentOutOfRange(paramName, $"{ResourceStrings.GetString(-1865162706)}{paramName}{ResourceStrings.GetString(-1865162663)}{typeof(T)}{ResourceStrings.GetString(-1865160904)}{min}{ResourceStrings.GetString(-1865160957)}{max}{ResourceStrings.GetString(-1865162588)}{value}");
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowIfNegative(int value, string paramName)
	{
		// This raises ArgumentException, not ArgumentOutOfRangeException like the other range
		// helpers.
		ThrowArgument($"{ResourceStrings.GetString(-1865160841)}{value}{ResourceStrings.GetString(-1865220801)}", paramName);
	}

	/// <summary>
	/// Argument order is message first, then paramName, as in ArgumentException's constructor.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowArgument(string message, string paramName)
	{
		throw new ArgumentException(message, paramName);
	}

	/// <summary>
	/// Argument order is paramName first, then message; the reverse of ThrowArgument.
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
