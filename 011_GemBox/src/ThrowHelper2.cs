/*
 * Throws exceptions from separate methods marked NoInlining, keeping the throw code out of the
 * callers' bodies. Both format methods throw CryptoException, the data method throws
 * DataException, and the last throws NotSupportedException.
 */
using System;
using System.Runtime.CompilerServices;

internal static class ThrowHelper2
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowFormatError(string message)
	{
		throw new CryptoException(message);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowDataError(string message)
	{
		throw new DataException(message);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowNotSupported(string message)
	{
		throw new NotSupportedException(message);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowFormatFailure(string message)
	{
		throw new CryptoException(message);
	}
}
