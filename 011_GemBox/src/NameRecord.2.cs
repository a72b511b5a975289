internal sealed partial class NameRecord : ValueRecord<NameRecord>, IPayload {
    public NameRecord() : base(TypeKey, VersionKey) {
    }

    public string Name() {
        return nameText;
    }

    public void Name(string value) {
        nameText = value;
    }

    public string Value() {
        return valueText;
    }

    public void Value(string value) {
        valueText = value;
    }

    public uint Code() {
        return code;
    }

    public void Code(uint value) {
        code = value;
    }

    public ushort Level() {
        return level;
    }

    public void Level(ushort value) {
        level = value;
    }

    /// <summary>
    /// Each string is length-prefixed: a 32-bit length is read, then ReadString is called with that
    /// length and a null encoding argument. The 32-bit code and the 16-bit level follow.
    /// </summary>
    protected override void ReadContent(DataReader reader) {
        uint nameLength = reader.ReadUInt32();
        Name(reader.ReadString(nameLength, null));
        uint valueLength = reader.ReadUInt32();
        Value(reader.ReadString(valueLength, null));
        Code(reader.ReadUInt32());
        Level(reader.ReadUInt16());
    }

    /// <summary>
    /// Fields are written in the same order ReadContent consumes them: name, value, code, level.
    /// </summary>
    protected override void WriteContent(DataWriter writer) {
        writer.WriteString(Name(), null, true);
        writer.WriteString(Value(), null, true);
        writer.Write(Code());
        writer.Write(Level());
    }

    static NameRecord() {
        TypeKey = new FieldDescriptors<ushort>.Descriptor(StringTable.Get(-392988431), 14);
        // Unlike the other records, the version here uses a named descriptor that is given no
        // fixed value.
        VersionKey = new FieldDescriptors<uint>.NamedDescriptor(StringTable.Get(-393212969));
    }
}
