/*
 * Holds two unsigned counters, read and written only through plain get and set methods with no
 * checks.
 */
#region CounterPair

internal sealed class CounterPair
{
	private uint first;
	private uint second;

	public uint GetFirst()
	{
		return first;
	}

	public void SetFirst(uint value)
	{
		first = value;
	}

	public uint GetSecond()
	{
		return second;
	}

	public void SetSecond(uint value)
	{
		second = value;
	}
}

#endregion
