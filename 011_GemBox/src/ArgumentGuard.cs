/*
 * Builds and throws argument exceptions for callers that have already tested a condition
 * themselves. Every public method throws every time it is called. It composes a message from
 * StringTable fragments, the parameter name, typeof(T) and the values involved. It then hands that
 * message to one of the three raw throw helpers at the end. Call these helpers only on the failure
 * path.
 */
using System;
using System.Runtime.CompilerServices;

internal static class ArgumentGuard
{
	/// <summary>
	/// NoInlining keeps the message-building and throwing code out of any caller the JIT inlines,
	/// so the checking call sites stay small.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowIfNull(string paramsName) => ArgumentGuard.ThrowArgumentNullException(paramsName, StringTable.GetString(-1060751318) + paramsName + StringTable.GetString(-1060751308));

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowIfNullOrInvalid(string value, string paramsName)
	{
		if (value is null)
		{
			ArgumentGuard.ThrowArgumentNullException(paramsName, StringTable.GetString(-1060751318) + paramsName + StringTable.GetString(-1060751308));
			return;
		}

		ArgumentGuard.ThrowArgumentException(StringTable.GetString(-1060751318) + paramsName + StringTable.GetString(-1060751330), paramsName);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowIfEqual<T>(T value, T invalidValue, string paramsName)
	{
		string message = StringTable.GetString(-1060751318) + paramsName + StringTable.GetString(-1060751241) + typeof(T) + StringTable.GetString(-1060751287) + invalidValue + StringTable.GetString(-1060750932) + value;
		ArgumentGuard.ThrowArgumentOutOfRangeException(paramsName, message);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowIfLessThan<T>(T value, T minimum, string paramsName)
	{
		string message = StringTable.GetString(-1060751318) + paramsName + StringTable.GetString(-1060751241) + typeof(T) + StringTable.GetString(-1060750943) + minimum + StringTable.GetString(-1060750932) + value;
		ArgumentGuard.ThrowArgumentOutOfRangeException(paramsName, message);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowIfGreaterThan<T>(T value, T maximum, string paramsName)
	{
		string message = StringTable.GetString(-1060751318) + paramsName + StringTable.GetString(-1060751241) + typeof(T) + StringTable.GetString(-1060750952) + maximum + StringTable.GetString(-1060750932) + value;
		ArgumentGuard.ThrowArgumentOutOfRangeException(paramsName, message);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowIfNotEqual<T>(T value, T expectedValue, string paramsName)
	{
		string message = StringTable.GetString(-1060751318) + paramsName + StringTable.GetString(-1060751241) + typeof(T) + StringTable.GetString(-1060750850) + expectedValue + StringTable.GetString(-1060750932) + value;
		ArgumentGuard.ThrowArgumentOutOfRangeException(paramsName, message);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowIfOutOfRange<T>(T value, T minimum, T maximum, string paramsName)
	{
		string message = StringTable.GetString(-1060751318) + paramsName + StringTable.GetString(-1060751241) + typeof(T) + StringTable.GetString(-1060750896) + minimum + StringTable.GetString(-1060751091) + maximum + StringTable.GetString(-1060750932) + value;
		ArgumentGuard.ThrowArgumentOutOfRangeException(paramsName, message);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowArgument(int value, string paramsName)
	{
		string message = StringTable.GetString(-1060751103) + value + StringTable.GetString(-1060707698);
		ArgumentGuard.ThrowArgumentException(message, paramsName);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowArgumentException(string message, string paramsName) => throw new ArgumentException(message, paramsName);

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowArgumentNullException(string paramsName, string message) => throw new ArgumentNullException(paramsName, message);

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowArgumentOutOfRangeException(string paramsName, string message) => throw new ArgumentOutOfRangeException(paramsName, message);
}
