/// <summary>
/// Immutable pair of two 16-bit values, read through GetFirst and GetSecond.
/// </summary>
readonly struct ShortPair2
{
	readonly short _first;
	readonly short _second;

	public ShortPair2(short first, short second)
	{
		_first = first;
		_second = second;
	}

	public short GetFirst()
	{
		return _first;
	}

	public short GetSecond()
	{
		return _second;
	}
}
