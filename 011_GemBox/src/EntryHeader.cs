/// <summary>
/// Holds a record whose body is a single 16-bit entry value, while the base record is built from
/// one 16-bit and one 32-bit field descriptor. CreateDefault takes the two base values from those
/// descriptors and sets the entry to 0xFFFF. Clone copies both base values and the entry. Reading
/// and writing the body move only the 16-bit entry.
/// </summary>
internal sealed class EntryHeader : RecordBase<EntryHeader>
{
	private ushort toc;

	public EntryHeader() : base(UInt16Param, UInt32Param)
	{

	}

	private static readonly FieldDescriptor<ushort>.Descriptor UInt16Param = new FieldDescriptor<ushort>.Descriptor(StringTable.bvwc(-1060855130), 44);
	private static readonly FieldDescriptor<uint>.Descriptor UInt32Param = new FieldDescriptor<uint>.Descriptor(StringTable.bvwc(-1060905710), 2u);

	public ushort GetEntryValue() => this.toc;

	public void SetEntryValue(ushort value)
	{
		this.toc = value;
	}

	public static EntryHeader CreateDefault()
	{
		EntryHeader bar = new EntryHeader();
		bar.__n592ff25a8c100359db146ec6(UInt16Param.bmtt());
		bar.__n45ab453974e537fd20837710(UInt32Param.bmtt());

		bar.SetEntryValue(0xFFFF);

		return bar;
	}

	public override EntryHeader Clone()
	{
		EntryHeader bar = new EntryHeader();
		bar.__n592ff25a8c100359db146ec6(this.__n4c2562484e7cecb63bc03a2e());
		bar.__n45ab453974e537fd20837710(this.GetReservedValue());
		bar.SetEntryValue(this.GetEntryValue());

		return bar;
	}

	protected override void __nadb60fb28f991052ba880f57(ExtendedBinaryReader data)
	{
		this.SetEntryValue(data.ReadUInt16());
	}

	protected override void WriteBody(RecordWriter data)
	{
		data.Write(this.GetEntryValue());
	}
}
