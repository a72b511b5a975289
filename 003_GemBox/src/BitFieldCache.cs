/*
 * Hands out one shared BitField per mask: the first request for a mask builds it and stores it in
 * the static Hashtable, and later calls with that mask get the same instance.
 */
#pragma warning disable
using System.Collections;
using global::NPOI.Util;

internal sealed class BitFieldCache
{
	public BitFieldCache()
	{
	}

	public static BitField GetBitField(int mask)
	{
		BitField bitField = (BitField)BitFieldCache.cache[mask];
		if (bitField == null)
		{
			bitField = new BitField(mask);
			BitFieldCache.cache[mask] = bitField;
		}
		return bitField;
	}

	private static Hashtable cache = new Hashtable();
}
