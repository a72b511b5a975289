/*
 * Argument and state guards that throw the matching exception when a check fails. Every public
 * check is marked Conditional("DEBUG"), so the compiler removes each call site from builds where
 * DEBUG is not defined, along with its argument expressions. Release builds then run no checks at
 * all. The argument checks send their throws through three private helpers marked NoInlining. The
 * state and disposal checks and the two span-to-span comparisons throw in place.
 * DebuggerStepThrough makes the debugger step over these methods rather than into them.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace GemBox.Spreadsheet;

[DebuggerStepThrough]
internal static class DebugChecks
{
	/// <summary>
	/// The caller passes the condition that must hold; a false condition throws
	/// InvalidOperationException with the given message.
	/// </summary>
	[Conditional("DEBUG")]
	public static void ValidateState(bool condition, string message)
	{
		if (!condition)
		{
			throw new InvalidOperationException(message);
		}
	}

	[Conditional("DEBUG")]
	public static void ValidateNotDisposed(bool disposed, string objectName)
	{
		if (disposed)
		{
			throw new ObjectDisposedException(objectName);
		}
	}

	/// <summary>
	/// The lengths must match exactly, so a longer span on either side fails.
	/// </summary>
	[Conditional("DEBUG")]
	public static void CheckSameLength<T>(ReadOnlySpan<T> first, ReadOnlySpan<T> second, string paramName) where T : struct
	{
		if (first.Length != second.Length)
		{
			throw new ArgumentException(StringTable.GetLabel(-535608808), paramName);
		}
	}

	/// <summary>
	/// Passes when span is at least as long as other. A span of 10 against other of 8 passes and
	/// one of 7 fails; the message embeds other.Length.
	/// </summary>
	[Conditional("DEBUG")]
	public static void CheckMinLengthSpans<T>(ReadOnlySpan<T> span, ReadOnlySpan<T> other, string paramName) where T : struct
	{
		if (span.Length < other.Length)
		{
			throw new ArgumentException(StringTable.GetLabel(-535608772) + other.Length + StringTable.GetLabel(-535622726), paramName);
		}
	}

	[Conditional("DEBUG")]
	public static void CheckNotNull<TValue>(TValue value, string paramName) where TValue : class
	{
		if (value == null)
		{
			ThrowArgumentNull(paramName);
		}
	}

	/// <summary>
	/// Null is tested first and raises ArgumentNullException. Only non-null empty or whitespace
	/// strings reach the ArgumentException branch.
	/// </summary>
	[Conditional("DEBUG")]
	public static void CheckNotNullOrWhiteSpace(string value, string paramName)
	{
		if (value == null)
		{
			ThrowArgumentNull(paramName);
		}
		if (string.IsNullOrWhiteSpace(value))
		{
			ThrowArgument(StringTable.GetLabel(-535608747), paramName);
		}
	}

	/// <summary>
	/// The bound is strict: a value equal to limit fails, so 5 against a limit of 5 throws while 4
	/// passes.
	/// </summary>
	[Conditional("DEBUG")]
	public static void CheckLessThan<TValue>(TValue value, TValue limit, string paramName) where TValue : IComparable<TValue>
	{
		if (value.CompareTo(limit) >= 0)
		{
			ThrowArgumentOutOfRange(paramName, StringTable.GetLabel(-535608724) + value + StringTable.GetLabel(-535607911) + limit + StringTable.GetLabel(-535607933));
		}
	}

	/// <summary>
	/// The bound is inclusive: 5 against a limit of 5 passes and 6 throws.
	/// </summary>
	[Conditional("DEBUG")]
	public static void CheckLessOrEqual<TValue>(TValue value, TValue limit, string paramName) where TValue : IComparable<TValue>
	{
		if (value.CompareTo(limit) > 0)
		{
			ThrowArgumentOutOfRange(paramName, StringTable.GetLabel(-535608724) + value + StringTable.GetLabel(-535607877) + limit + StringTable.GetLabel(-535607933));
		}
	}

	/// <summary>
	/// The bound is strict, so a value equal to limit throws.
	/// </summary>
	[Conditional("DEBUG")]
	public static void CheckGreaterThan<TValue>(TValue value, TValue limit, string paramName) where TValue : IComparable<TValue>
	{
		if (value.CompareTo(limit) <= 0)
		{
			ThrowArgumentOutOfRange(paramName, StringTable.GetLabel(-535608724) + value + StringTable.GetLabel(-535607855) + limit + StringTable.GetLabel(-535607933));
		}
	}

	[Conditional("DEBUG")]
	public static void CheckGreaterOrEqual<TValue>(TValue value, TValue limit, string paramName) where TValue : IComparable<TValue>
	{
		if (value.CompareTo(limit) < 0)
		{
			ThrowArgumentOutOfRange(paramName, StringTable.GetLabel(-535608724) + value + StringTable.GetLabel(-535607810) + limit + StringTable.GetLabel(-535607933));
		}
	}

	/// <summary>
	/// Both ends are inclusive. With minimum 0 and maximum 10, the values 0 and 10 pass while -1
	/// and 11 throw. Either failure produces the same message, which quotes both bounds.
	/// </summary>
	[Conditional("DEBUG")]
	public static void CheckInRange<TValue>(TValue value, TValue minimum, TValue maximum, string paramName) where TValue : IComparable<TValue>
	{
		if (value.CompareTo(minimum) < 0 || value.CompareTo(maximum) > 0)
		{
			ThrowArgumentOutOfRange(paramName, StringTable.GetLabel(-535608724) + value + StringTable.GetLabel(-535607810) + minimum + StringTable.GetLabel(-535608041) + maximum + StringTable.GetLabel(-535607933));
		}
	}

	/// <summary>
	/// Throws when condition is false, so the caller passes the condition the argument must
	/// satisfy.
	/// </summary>
	[Conditional("DEBUG")]
	public static void RejectArgumentIf(bool condition, string paramName, string message)
	{
		if (!condition)
		{
			ThrowArgument(message, paramName);
		}
	}

	/// <summary>
	/// Throws when condition is true, the reverse of RejectArgumentIf.
	/// </summary>
	[Conditional("DEBUG")]
	public static void RejectArgumentUnless(bool condition, string paramName, string message)
	{
		if (condition)
		{
			ThrowArgument(message, paramName);
		}
	}

	[Conditional("DEBUG")]
	public static void CheckMinLength<T>(ReadOnlySpan<T> span, int minLength, string paramName)
	{
		if (span.Length < minLength)
		{
			ThrowArgument(StringTable.GetLabel(-535608772) + minLength + StringTable.GetLabel(-535622726), paramName);
		}
	}

	[Conditional("DEBUG")]
	public static void CheckMinMutableLength<T>(Span<T> span, int minLength, string paramName)
	{
		if (span.Length < minLength)
		{
			ThrowArgument(StringTable.GetLabel(-535608023) + minLength + StringTable.GetLabel(-535607933), paramName);
		}
	}

	/// <summary>
	/// The destination may be longer than the source; only a shorter destination fails.
	/// </summary>
	[Conditional("DEBUG")]
	public static void CheckDestinationLength<TSource, TDest>(ReadOnlySpan<TSource> source, Span<TDest> destination, string paramName)
	{
		if (destination.Length < source.Length)
		{
			ThrowArgument(StringTable.GetLabel(-535607990), paramName);
		}
	}

	[Conditional("DEBUG")]
	public static void CheckSpanDestinationLength<TSource, TDest>(Span<TSource> source, Span<TDest> destination, string paramName)
	{
		if (destination.Length < source.Length)
		{
			ThrowArgument(StringTable.GetLabel(-535607990), paramName);
		}
	}

	/// <summary>
	/// NoInlining keeps the exception construction out of each check's body, so only a call remains
	/// at the throw site.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static void ThrowArgument(string message, string paramName)
	{
		throw new ArgumentException(message, paramName);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static void ThrowArgumentOutOfRange(string paramName, string message)
	{
		throw new ArgumentOutOfRangeException(paramName, message);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static void ThrowArgumentNull(string paramName)
	{
		throw new ArgumentNullException(paramName);
	}
}
