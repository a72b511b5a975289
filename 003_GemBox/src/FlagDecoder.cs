/*
 * Decodes an integer into two named one-bit flags and keeps the raw value.
 */
using System;

internal sealed class FlagDecoder : FlagMapBase
{
	public FlagDecoder()
	{
	}

	public override void Decode(int value)
	{
		// Keeps the raw value, then stores bit 0 and bit 1 under two names. For example, 2 stores
		// 0 and 1.
		flagBits = value;
		nameToBit[StringTable.GetLabel(-535570933)] = value & 1;
		nameToBit[StringTable.GetLabel(-535571631)] = (value >> 1) & 1;
		if (RecordParser2.ckag)
		{
			Console.WriteLine(nameToBit);
		}
	}
}
