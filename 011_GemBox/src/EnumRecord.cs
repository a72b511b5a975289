internal sealed partial class EnumRecord : ValueRecord<EnumRecord> {
    public EnumRecord() : base(TypeKey, VersionKey) {
    }

    public EnumRecord.Mode2 Mode() {
        return mode;
    }

    public void Mode(EnumRecord.Mode2 value) {
        mode = value;
    }

    protected override void ReadContent(DataReader reader) {
        // The raw 32-bit value is cast with no range check, so a number outside Mode2's named
        // members is kept as is.
        Mode((EnumRecord.Mode2) reader.ReadUInt32());
    }

    protected override void WriteContent(DataWriter writer) {
        writer.Write((int) Mode());
    }

    public static EnumRecord Create() {
        EnumRecord record = new EnumRecord();
        record.SetRecordId(TypeKey.Value());
        record.SetVersion(VersionKey.Value());
        // New records start at Default; records that are read take the stored value instead.
        record.Mode(EnumRecord.Mode2.Default);
        return record;
    }

    static EnumRecord() {
        TypeKey = new FieldDescriptors<ushort>.Descriptor(StringTable.Get(-392988431), 1);
        VersionKey = new FieldDescriptors<uint>.Descriptor(StringTable.Get(-393212969), 4);
    }
}
