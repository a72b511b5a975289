/*
 * Splits a packed integer into named fields stored in mCompoundArray, with keys taken from
 * ResourceStrings. SetPosition keeps the raw value in position and extracts each field by shift
 * and mask, reading bits 0 through 15.
 */
using System;

#pragma warning disable 1591

internal sealed class BitFieldDecoder : NamedIndexBase
{
	#region ctor

    public BitFieldDecoder()
    {
    }

	#endregion

	#region Methods

	public override void SetPosition(int i_Val)
	{
		position = i_Val;
		mCompoundArray[ResourceStrings.GetString(-1865162978)] = i_Val & 1;
		mCompoundArray[ResourceStrings.GetString(-1865163008)] = (i_Val >> 1) & 1;
		mCompoundArray[ResourceStrings.GetString(-1865162896)] = (i_Val >> 2) & 3;
		mCompoundArray[ResourceStrings.GetString(-1865162901)] = (i_Val >> 4) & 3;
		mCompoundArray[ResourceStrings.GetString(-1865162918)] = (i_Val >> 6) & 1;
		mCompoundArray[ResourceStrings.GetString(-1865162935)] = (i_Val >> 7) & 3;
		mCompoundArray[ResourceStrings.GetString(-1865162824)] = (i_Val >> 9) & 1;

		// Bits 10–14 form a five-bit signed number: when its top bit is set, ORing with -16
		// sign-extends it, so 30 (0b11110) becomes -2 and the range is -16..15.
		int nColorTint = (i_Val >> 10) & 31;
		if (((nColorTint & 16) != 0))
			nColorTint |= -16;

		mCompoundArray[ResourceStrings.GetString(-1865162859)] = nColorTint;

		mCompoundArray[ResourceStrings.GetString(-1865162878)] = (i_Val >> 15) & 1;

		if (SegmentReader2.DebugLog)
			Console.WriteLine((object)mCompoundArray);
	}

	#endregion

}
