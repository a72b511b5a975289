/*
 * Throws CryptoException with a given message, a message and inner exception, or a fixed
 * string-table message.
 */
using System;
using System.Runtime.CompilerServices;

internal static class ThrowHelper3
{
    /// <summary>
    /// NoInlining keeps each throw out of the calling method's body.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ThrowError(string a)
	{
		throw new CryptoException(a);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowErrorWithInner(string a, Exception b)
	{
		throw new CryptoException(a, b);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowGenericError()
	{
		throw new CryptoException(StringTable.bvwc(-1060740403));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowAlternateError()
	{
		throw new CryptoException(StringTable.bvwc(-1060740557));
	}
}
