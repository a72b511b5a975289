/*
 * Throws exceptions from helpers marked NoInlining, so callers don't inline the throw code.
 */
using System.Runtime.CompilerServices;

internal static class ThrowHelper
{
	/// <summary>
	/// Generic T lets callers use this call as a value; it never returns.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static T ThrowException<T>(GlyphId glyphId)
	{
		throw new FailureException(glyphId);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowFailure()
	{
		throw new FontFormatException(StringTable.bvwc(-1060724176));
	}
}
