using System;
using System.IO;
using System.Diagnostics;
using System.Globalization;
using System.Xml;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;

internal sealed class BitFieldDecoder : CounterTableBase
{
	public BitFieldDecoder()
	{
	}

	/// <summary>
	/// Fields by bit: 0, 1, 2-3, 4-5, 6, 7-8, 9, a signed 5-bit field at 10-14, and 15. Bits above
	/// 15 are ignored.
	/// </summary>
	public override void ApplyValue(int value)
	{
		Value = value;
		NameIndex[StringTable.Get(-1060753142)] = value & 1;
		NameIndex[StringTable.Get(-1060753128)] = (value >> 1) & 1;
		NameIndex[StringTable.Get(-1060753048)] = (value >> 2) & 3;
		NameIndex[StringTable.Get(-1060753035)] = (value >> 4) & 3;
		NameIndex[StringTable.Get(-1060753082)] = (value >> 6) & 1;
		NameIndex[StringTable.Get(-1060753065)] = (value >> 7) & 3;
		NameIndex[StringTable.Get(-1060752736)] = (value >> 9) & 1;

		// Sign-extends the 5-bit field: 0b10011 (19) becomes -13, so the range is -16 to 15.
		var q = (value >> 10) & 31;
		if ((q & 16) != 0)
			q |= -16;
		NameIndex[StringTable.Get(-1060752717)] = q;
		NameIndex[StringTable.Get(-1060752738)] = (value >> 15) & 1;

		if (DebugSettings.TraceEnabled)
		{
			System.Console.WriteLine(NameIndex);
		}
	}
}
