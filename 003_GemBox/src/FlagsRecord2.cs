/*
 * Record with id 477 that holds four boolean flags, stored as four single bits followed by 12 zero
 * bits, 16 bits in all. The reading constructor takes the flags in the same order that
 * ProcessRecord writes them.
 */
using System.Runtime.CompilerServices;

internal sealed class FlagsRecord2 : RecordBase4
{
	private bool flagOne;

	private bool flagTwo;

	private bool flagThree;

	private bool flagFour;

	public FlagsRecord2(BinaryRecordReader record)
	{
		SetFlagOne(record.bmzs());
		SetFlagTwo(record.bmzs());
		SetFlagThree(record.bmzs());
		SetFlagFour(record.bmzs());
		// bmzt(12) pairs with the 12 zero bits that ProcessRecord writes after the flags.
		record.bmzt(12);
	}

	/// <summary>
	/// Leaves all four flags false.
	/// </summary>
	public FlagsRecord2()
	{
	}

	[SpecialName]
	public override int GetRecordId()
	{
		return 477;
	}

	public bool GetFlagOne()
	{
		return flagOne;
	}

	public void SetFlagOne(bool value)
	{
		flagOne = value;
	}

	public bool GetFlagTwo()
	{
		return flagTwo;
	}

	public void SetFlagTwo(bool value)
	{
		flagTwo = value;
	}

	public bool GetFlagThree()
	{
		return flagThree;
	}

	public void SetFlagThree(bool value)
	{
		flagThree = value;
	}

	public bool GetFlagFour()
	{
		return flagFour;
	}

	public void SetFlagFour(bool value)
	{
		flagFour = value;
	}

	protected override void ProcessRecord(BinaryBitWriter output)
	{
		output.WriteBit(GetFlagOne());
		output.WriteBit(GetFlagTwo());
		output.WriteBit(GetFlagThree());
		output.WriteBit(GetFlagFour());
		output.WriteZeroBits(12);
	}
}
