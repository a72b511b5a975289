/*
 * Dictionary from T0 to EncodedPayload values, each wrapping a T1 and an optional PixelConverter.
 */
using System.Collections.Generic;

internal sealed class BiMap<T0, T1> : Dictionary<T0, EncodedPayload<T1>>
{
	public BiMap()
	{
	}

	public void AddEntry(T0 key, T1 value)
	{
		// Dictionary.Add throws on a duplicate key, and the converter is null here.
		base.Add(key, new EncodedPayload<T1>(value, null));
	}

	public void AddEntry(T0 key, T1 value, PixelConverter converter)
	{
		base.Add(key, new EncodedPayload<T1>(value, converter));
	}
}
