/// <summary>
/// Record holding an enabled bit, a 7-bit count, a kind byte, a 16-bit flags value and a four-byte
/// extension record, read and written in that same order. The four byte accessors pass through to
/// the extension record. Each setter first creates an empty extension when none exists, while each
/// getter needs one already present.
/// </summary>
internal sealed class ExtendedHeaderRecord : RecordBase5, ISharedStyleProvider
{
	private bool enabled;
	private int count;
	private byte kind;
	private short flags;
	private FourByteRecord extension;

	/// <summary>
	/// The enabled bit and the 7-bit count are read as consecutive bits ahead of the byte-wide
	/// fields, so this order must match the order in WriteTo.
	/// </summary>
	public ExtendedHeaderRecord(BinaryRecordReader reader)
	{
		this.SetEnabled(reader.ReadBit());

		this.SetCount(reader.ReadBits(7));
		this.SetKind(reader.ReadByte());
		this.SetFlags(reader.ReadInt16());

		this.SetExtension(new FourByteRecord(reader));
	}

	/// <summary>
	/// Leaves the extension null; a byte setter or WriteTo supplies an empty one when needed.
	/// </summary>
	public ExtendedHeaderRecord()
		: base()
	{
	}

	#region Properties

	public bool GetEnabled()
	{
		return this.enabled;
	}

	public void SetEnabled(bool value)
	{
		this.enabled = value;
	}

	public int GetCount()
	{
		return this.count;
	}

	public void SetCount(int value)
	{
		this.count = value;
	}

	public byte GetKind()
	{
		return this.kind;
	}

	public void SetKind(byte value)
	{
		this.kind = value;
	}

	public short GetFlags()
	{
		return this.flags;
	}

	public void SetFlags(short value)
	{
		this.flags = value;
	}

	public byte GetFirstByte()
	{
		return this.GetExtension().GetFirstByte();
	}

	public void SetFirstByte(byte value)
	{
		if (this.GetExtension() == null)
			this.SetExtension(new FourByteRecord());

		this.GetExtension().SetFirstByte(value);
	}

	public byte GetSecondByte()
	{
		return this.GetExtension().GetSecondByte();
	}

	public void SetSecondByte(byte value)
	{
		if (this.GetExtension() == null)
			this.SetExtension(new FourByteRecord());

		this.GetExtension().SetSecondByte(value);
	}

	public byte GetThirdByte()
	{
		return this.GetExtension().GetThirdByte();
	}

	public void SetThirdByte(byte value)
	{
		if (this.GetExtension() == null)
			this.SetExtension(new FourByteRecord());

		this.GetExtension().SetThirdByte(value);
	}

	public byte GetFourthByte()
	{
		return this.GetExtension().GetFourthByte();
	}

	public void SetFourthByte(byte value)
	{
		if (this.GetExtension() == null)
			this.SetExtension(new FourByteRecord());

		this.GetExtension().SetFourthByte(value);
	}

	public FourByteRecord GetExtension()
	{
		return this.extension;
	}

	public void SetExtension(FourByteRecord value)
	{
		this.extension = value;
	}

	#endregion

	#region Methods

	/// <summary>
	/// Fields go out in the reading constructor's order. A null extension is written as a new empty
	/// FourByteRecord, so a record built with the parameterless constructor still writes an
	/// extension.
	/// </summary>
	public override void WriteTo(BinaryBitWriter writer)
	{
		writer.WriteBit(this.GetEnabled());
		writer.WriteBits(this.GetCount(), 7);

		writer.Write(this.GetKind());
		writer.Write(this.GetFlags());

		(this.GetExtension() ?? new FourByteRecord()).WriteTo(writer);
	}

	#endregion
}
