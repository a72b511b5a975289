/// <summary>
/// A record with id 475 that stores three byte channels in order, followed by a padding byte. The
/// reading constructor reads the fourth byte and discards it, and ProcessRecord writes a zero in
/// its place, so a written record is always four bytes.
/// </summary>
internal sealed class ColorTripletRecord : RecordBase4
{
	private byte channelOne;

	private byte channelTwo;

	private byte channelThree;

	public ColorTripletRecord(BinaryRecordReader reader)
	{
		SetChannelOne(reader.ReadByte());
		SetChannelTwo(reader.ReadByte());
		SetChannelThree(reader.ReadByte());
		reader.ReadByte();
	}

	public ColorTripletRecord()
	{
	}

	public override int GetRecordId()
	{
		return 475;
	}

	public byte GetChannelOne()
	{
		return channelOne;
	}

	public void SetChannelOne(byte value)
	{
		channelOne = value;
	}

	public byte GetChannelTwo()
	{
		return channelTwo;
	}

	public void SetChannelTwo(byte value)
	{
		channelTwo = value;
	}

	public byte GetChannelThree()
	{
		return channelThree;
	}

	public void SetChannelThree(byte value)
	{
		channelThree = value;
	}

	protected override void ProcessRecord(BinaryBitWriter writer)
	{
		writer.Write(GetChannelOne());
		writer.Write(GetChannelTwo());
		writer.Write(GetChannelThree());
		writer.Write((byte)0);
	}
}
