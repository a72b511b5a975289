/// <summary>
/// Record holding one string, with its RecordKind descriptor passed to the base constructor.
/// Reading takes a 32-bit length and then that string, and writing hands the text to WriteString.
/// </summary>
internal sealed class TextBlock : RecordBase<TextBlock>, IPayload {
	private static readonly FieldDescriptors<ushort>.Descriptor RecordKind;
	private string text;

	public TextBlock() : base(RecordKind) {
	}

	static TextBlock() {
		RecordKind = new FieldDescriptors<ushort>.Descriptor("LINESPACING", 51);
	}

	public string GetText() {
		return text;
	}

	public void SetText(string value) {
		text = value;
	}

	protected override void ReadContent(DataReader reader) {
		uint length = reader.ReadUInt32();
		SetText(reader.ReadString(length, null));
	}

	protected override void WriteContent(DataWriter writer) {
		writer.WriteString(GetText(), null, true);
	}
}
