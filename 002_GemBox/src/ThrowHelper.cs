/*
 * Throw helpers that build exceptions from ResourceStrings messages or caller text. Every helper
 * except ThrowNotSupported throws ProcessingException2.
 */
using System;
using System.Runtime.CompilerServices;

/// <summary>Provides methods for throwing <c>GemBox.Pdf</c> exceptions.</summary>
internal static class ThrowHelper
{
	/// <summary>
	/// NoInlining keeps each throw out of its callers' bodies. None of these methods ever returns
	/// normally.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowWrapped(string message, Exception innerException)
	{
		throw new ProcessingException2(message, innerException);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowMissingValue()
	{
		throw new ProcessingException2(ResourceStrings.ResolveString(1898402513));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowInvalidValue()
	{
		throw new ProcessingException2(ResourceStrings.ResolveString(1898402529));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowUnsupported()
	{
		throw new ProcessingException2(ResourceStrings.ResolveString(1898402615));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowDefault()
	{
		throw new ProcessingException2(ResourceStrings.ResolveString(1898402624));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowWithMessage(string message)
	{
		throw new ProcessingException2(message);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowWithDetail(string detail)
	{
		// The caller's detail text is placed between two resource strings.
		throw new ProcessingException2(ResourceStrings.ResolveString(1898402664) + detail + ResourceStrings.ResolveString(1898402710));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowNotSupported()
	{
		// Unlike the other helpers, this one raises NotSupportedException.
		throw new NotSupportedException(ResourceStrings.ResolveString(1898402751));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowFailure()
	{
		throw new ProcessingException2(ResourceStrings.ResolveString(1898402776));
	}
}
