internal sealed partial class NameRecord : TaggedRecord<NameRecord> {
    /// <summary>
    /// The base record is constructed with the shared tag descriptor, and Create or a caller
    /// assigns the actual tag value.
    /// </summary>
    public NameRecord() : base(TagField) {
    }
    static NameRecord() {
        // The tag field accepts only the value 25, which Create stamps onto each new record.
        TagField = new FieldDescriptor<ushort>.Single(StringTable.Get(-693174557), 25);
    }
    public string Text() {
        return text;
    }
    public void Text(string value) {
        text = value;
    }
    /// <summary>
    /// Builds a record ready for writing, with its tag set from the descriptor and its text
    /// starting empty rather than null.
    /// </summary>
    public static NameRecord Create() {
        NameRecord record = new NameRecord();
        record.SetTag(TagField.Value());
        record.Text(string.Empty);
        return record;
    }
    /// <summary>
    /// A 32-bit unsigned length is read first and passed to BinaryText.ReadString, so the body is
    /// length-prefixed text.
    /// </summary>
    protected override void ReadBody(System.IO.BinaryReader reader) {
        uint length = reader.ReadUInt32();
        Text(BinaryText.ReadString(reader, length, null));
    }
    /// <summary>
    /// ReadBody expects a 32-bit length before the text, so whatever WriteString emits here must
    /// keep that layout.
    /// </summary>
    protected override void WriteBody(System.IO.BinaryWriter writer) {
        BinaryText.WriteString(writer, Text(), null, true);
    }
}
internal sealed partial class CountRecord : TaggedRecord<CountRecord> {
    public CountRecord() : base(TagField) {
    }
    static CountRecord() {
        // Two tag values, 33 and 34, are accepted, and CreateDefault picks the second one, 34.
        TagField = new FieldDescriptor<ushort>.Choice(StringTable.Get(-693174557), new ushort[]{33, 34});
        CountField = new FieldDescriptor<uint>.Single(StringTable.Get(-693461301), 0u);
    }
    public static CountRecord CreateDefault() {
        CountRecord record = new CountRecord();
        record.SetTag(TagField.Values()[1]);
        return record;
    }
    /// <summary>
    /// The body is just the count field's value, written as an unsigned 32-bit integer.
    /// </summary>
    protected override void WriteBody(System.IO.BinaryWriter writer) {
        writer.Write(CountField.Value());
    }
}
