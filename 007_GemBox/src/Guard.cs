/*
 * Null argument checks; the attributes tell nullable flow analysis that value is non-null after
 * ThrowIfNull returns and that ThrowArgumentNull never returns.
 */
#nullable disable

internal
static
class Guard
{
	public static void ThrowIfNull([System.Diagnostics.CodeAnalysis.NotNull] object value, string name)
	{
		if (value == null)
			ThrowArgumentNull(name);
	}

	[System.Diagnostics.CodeAnalysis.DoesNotReturn]
	internal static void ThrowArgumentNull(string name)
	{
		throw new System.ArgumentNullException(name);
	}
}
