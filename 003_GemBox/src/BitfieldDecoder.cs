/*
 * Keeps the raw value and maps three labels to bit 0, bits 1–2 and bit 3, printing the map when
 * RecordParser2.ckag is set.
 */
using System;

internal sealed class BitfieldDecoder : FlagMapBase
{
	public BitfieldDecoder()
	{
	}

	public override void Decode(int value)
	{
		flagBits = value;
		nameToBit[StringTable.GetLabel(-535571659)] = value & 1;
		nameToBit[StringTable.GetLabel(-535571665)] = value >> 1 & 3;
		nameToBit[StringTable.GetLabel(-535571631)] = value >> 3 & 1;
		if (RecordParser2.ckag)
		{
			Console.WriteLine(nameToBit);
		}
	}
}
