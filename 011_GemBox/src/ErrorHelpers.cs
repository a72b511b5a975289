/*
 * Non-inlined throw helpers; the generic one is typed T so a throw can stand where a value is
 * expected.
 */
using System.Runtime.CompilerServices;

internal static class ErrorHelpers
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static T ThrowError<T>(ErrorInfo error)
	{
		throw new ErrorException(error);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowInvalid()
	{
		throw new InvalidOperationError(StringLookup.Get(-1326012022));
	}
}
