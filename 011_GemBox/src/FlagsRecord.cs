internal sealed partial class FlagsRecord : ValueRecord<FlagsRecord> {
    public FlagsRecord() : base(TypeKey, VersionKey) {
    }

    public uint Flags() {
        return flags;
    }

    public void Flags(uint value) {
        flags = value;
    }

    protected override void WriteContent(DataWriter writer) {
        writer.Write(Flags());
    }

    public static FlagsRecord Create() {
        FlagsRecord record = new FlagsRecord();
        record.SetRecordId(TypeKey.Value());
        record.SetVersion(VersionKey.Value());
        // New records take their initial flags from FlagKey's constant, so every created record
        // writes the same value until Flags(uint) is called.
        record.Flags(FlagKey.Value());
        return record;
    }

    /// <summary>
    /// The type, version and flag constants are fixed once per type here, before any Create call
    /// can read them.
    /// </summary>
    static FlagsRecord() {
        TypeKey = new FieldDescriptors<ushort>.Descriptor(StringTable.Get(-392988431), 20);
        VersionKey = new FieldDescriptors<uint>.Descriptor(StringTable.Get(-393212969), 4);
        FlagKey = new FieldDescriptors<uint>.Descriptor(StringTable.Get(-392751455), 1033);
    }
}
