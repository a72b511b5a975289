/*
 * An immutable pair of ints. ToString formats both values with the invariant culture between three
 * resource strings, so the output does not depend on the current culture.
 */
using System.Globalization;

internal readonly struct IntPair
{
	internal IntPair(int first, int second)
	{
		this.first = first;
		this.second = second;
	}

	public int GetFirst() => first;
	public int GetSecond() => second;

	public override string ToString() =>
		ResourceStrings.GetString(-1865221118) + GetFirst().ToString(CultureInfo.InvariantCulture) +
		ResourceStrings.GetString(-1865220891) + GetSecond().ToString(CultureInfo.InvariantCulture) +
		ResourceStrings.GetString(-1865221033);

	private readonly int first;
	private readonly int second;
}
