/*
 * Builds argument exception messages from resource strings plus the argument name, type, bounds
 * and value, then throws them. Every public method ends in one of the three bottom methods, which
 * always throw, so none returns normally. The range methods differ only in the resource string
 * placed before the bound.
 */
using System;
using System.Runtime.CompilerServices;

internal static class ThrowHelper2
{
	// "NoInlining" is required for argument check to work predictably.

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowNullArgument(string name)
	{
		// Gives the same message as the null branch of ThrowNullOrArgument.
		ThrowArgumentNullException(name, ResourceStrings.ResolveString(1898387905) + name + ResourceStrings.ResolveString(1898387955));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowNullOrArgument(string? value, string name)
	{
		// A null value gets ArgumentNullException; any other value gets ArgumentException with a
		// different closing string. The return is never reached, because the call above always
		// throws.
		if (value is null)
		{
			ThrowArgumentNullException(name, ResourceStrings.ResolveString(1898387905) + name + ResourceStrings.ResolveString(1898387955));
			return;
		}

		ThrowArgumentException(ResourceStrings.ResolveString(1898387905) + name + ResourceStrings.ResolveString(1898389013), name);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowValueNotInRange<T>(T value, T bound, string name)
	{
		// The type of T, the bound and the value are put into the message through their ToString.
		ThrowArgumentOutOfRange(name,
			$"{ResourceStrings.ResolveString(1898387905)}{name}{ResourceStrings.ResolveString(1898389038)}{typeof(T)}{ResourceStrings.ResolveString(1898389024)}{bound}{ResourceStrings.ResolveString(1898389067)}{value}");
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowValueNotAtLeast<T>(T value, T bound, string name)
	{
		ThrowArgumentOutOfRange(name,
			$"{ResourceStrings.ResolveString(1898387905)}{name}{ResourceStrings.ResolveString(1898389038)}{typeof(T)}{ResourceStrings.ResolveString(1898389112)}{bound}{ResourceStrings.ResolveString(1898389067)}{value}");
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowValueNotAtMost<T>(T value, T bound, string name)
	{
		ThrowArgumentOutOfRange(name,
			$"{ResourceStrings.ResolveString(1898387905)}{name}{ResourceStrings.ResolveString(1898389038)}{typeof(T)}{ResourceStrings.ResolveString(1898389143)}{bound}{ResourceStrings.ResolveString(1898389067)}{value}");
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowValueNotGreaterThan<T>(T value, T bound, string name)
	{
		ThrowArgumentOutOfRange(name,
			$"{ResourceStrings.ResolveString(1898387905)}{name}{ResourceStrings.ResolveString(1898389038)}{typeof(T)}{ResourceStrings.ResolveString(1898389173)}{bound}{ResourceStrings.ResolveString(1898389067)}{value}");
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowValueNotBetween<T>(T value, T min, T max, string name)
	{
		// This form puts both min and max into the message.
		ThrowArgumentOutOfRange(name,
			$"{ResourceStrings.ResolveString(1898387905)}{name}{ResourceStrings.ResolveString(1898389038)}{typeof(T)}{ResourceStrings.ResolveString(1898389199)}{min}{ResourceStrings.ResolveString(1898389220)}{max}{ResourceStrings.ResolveString(1898389067)}{value}");
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowInvalidIndex(int index, string name)
	{
		// The message holds the index but not the name; the name goes only to the exception's
		// parameter name.
		ThrowArgumentException($"{ResourceStrings.ResolveString(1898389272)}{index}{ResourceStrings.ResolveString(1898442004)}", name);
	}

	/// <summary>
	/// Parameter order follows each framework constructor: message first here, name first for
	/// ArgumentNullException and ArgumentOutOfRangeException.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowArgumentException(string message, string name)
	{
		throw new ArgumentException(message, name);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowArgumentNullException(string name, string message)
	{
		throw new ArgumentNullException(name, message);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowArgumentOutOfRange(string name, string message)
	{
		throw new ArgumentOutOfRangeException(name, message);
	}
}
