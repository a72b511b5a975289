/*
 * Throw points that each raise ValidationException, with either a caller's message and optional
 * inner exception or a fixed resource message for the unsupported and invalid-state cases.
 * NoInlining keeps the throw code in these methods rather than in their callers.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

/// <summary>Provides static methods that throw validation exceptions.</summary>
internal static class ThrowHelper
{
	#region Public Methods

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void Fail(string message)
		=> throw new ValidationException(message);

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void Fail(string message, Exception inner)
		=> throw new ValidationException(message, inner);

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void FailUnsupported()
		=> throw new ValidationException(ResourceStrings.GetString(-1865273820));

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void FailInvalidState()
		=> throw new ValidationException(ResourceStrings.GetString(-1865273754));

	#endregion
}
