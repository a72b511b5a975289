/// <summary>
/// Record 141, stored as one enabled bit, 15 zero padding bits, then the unsigned sequence and the
/// signed count. The reading constructor consumes fields in the same order that ProcessRecord
/// writes them, so the two must change together.
/// </summary>
internal sealed class HeaderRecord4 : RecordBase4
{
	private bool enabled;
	private uint sequence;
	private int count;

	public HeaderRecord4(BinaryRecordReader f_czk)
	{
		SetEnabled(f_czk.bmzs());
		f_czk.bmzt(15);
		SetSequence(f_czk.bmzj());
		SetCount(f_czk.bmzg());
	}

	public HeaderRecord4()
	{
	}

	public override int GetRecordId()
	{
		return 141;
	}

	public bool GetEnabled()
	{
		return enabled;
	}

	public void SetEnabled(bool value)
	{
		enabled = value;
	}

	public uint GetSequence()
	{
		return sequence;
	}

	public void SetSequence(uint value)
	{
		sequence = value;
	}

	public int GetCount()
	{
		return count;
	}

	public void SetCount(int value)
	{
		count = value;
	}

	protected override void ProcessRecord(BinaryBitWriter w)
	{
		w.WriteBit(GetEnabled());
		w.WriteZeroBits(15);
		w.Write(GetSequence());
		w.Write(GetCount());
	}
}
