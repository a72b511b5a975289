/*
 * Base for maps from flag names to bit values that Decode fills from an integer.
 */
using System.Collections.Generic;

internal abstract class FlagMapBase
{
	protected int flagBits;

	protected Dictionary<string, int> nameToBit = new Dictionary<string, int>();

	protected FlagMapBase()
	{
	}

	public int GetBit(string name)
	{
		// Throws KeyNotFoundException for a name that Decode did not store.
		return nameToBit[name];
	}

	public abstract void Decode(int value);
}
