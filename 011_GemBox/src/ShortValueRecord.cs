/// <summary>
/// A record built on the type descriptor, whose default is 0x25. Clone makes a new record and
/// copies only the value across, so any other state starts at its defaults.
/// </summary>
internal sealed class ShortValueRecord : TypedBase<ShortValueRecord>
{
	private static readonly FieldDescriptor<ushort>.Descriptor typeDescriptor = new(StringTable.GetString(-1060855130), 0x25);

	private static readonly FieldDescriptor<uint>.Descriptor valueDescriptor = new(StringTable.GetString(-1061034847), 0u);

	public ShortValueRecord() : base(typeDescriptor) { }

	protected override void WriteBody(RecordWriter writer)
	{
		// Writes the value set through SetValue.
		writer.Write(this.GetValue());
	}

	public override ShortValueRecord Clone()
	{
		ShortValueRecord result = new();
		result.SetValue(this.GetValue());
		return result;
	}
}
