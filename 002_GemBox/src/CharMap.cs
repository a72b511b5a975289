/*
 * Builds a dictionary from a table at offset b. The table holds a count, followed by that many key
 * and offset pairs. Each offset is added to b, and ayo.vxi parses an entry there.
 */
using System.Collections.Generic;
using System.IO;

internal sealed class CharMap : Dictionary<FourCharCode, ayo>
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly FourCharCode firstKey;
	private CharMap(FourCharCode a)
	{
		firstKey = a;
	}
	public static CharMap Read(ByteReader a, long b)
	{
		a.lag(b, SeekOrigin.Begin);
		ushort num = a.lar();
		var array = new FourCharCode[num];
		var array2 = new ushort[num];
		for (var i = 0; i < array.Length; i++)
		{
			array[i] = (FourCharCode)a.laz();
			array2[i] = a.lar();
		}
		CharMap result = null;
		var num2 = 0;
		while (num2 < num)
		{
			var key = array[num2];
			// The first key in the table becomes firstKey, which GetFirst returns. If the count is
			// zero, Read returns null, and a repeated key makes Add throw.
			if (num2 == 0)
			{
				result = new CharMap(key);
			}
			var value = ayo.vxi(key, a, b + array2[num2]);
			result.Add(key, value);
			num2++;
		}
		return result;
	}
	public ayo GetFirst()
	{
		return base[firstKey];
	}
}
