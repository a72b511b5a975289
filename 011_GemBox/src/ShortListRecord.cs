internal sealed partial class ShortListRecord : RecordBase<ShortListRecord> {
    public ShortListRecord() : base(TypeKeys) {
    }

    /// <summary>
    /// Two record types, 33 and 34, are accepted when matching, but Create always uses the second
    /// one, 34.
    /// </summary>
    static ShortListRecord() {
        TypeKeys = new FieldDescriptors<ushort>.ArrayDescriptor(StringTable.Get(-392988431), new ushort[] {33, 34});
        FlagKey = new FieldDescriptors<uint>.Descriptor(StringTable.Get(-392751556), 0);
    }

    public static ShortListRecord Create() {
        ShortListRecord record = new ShortListRecord();
        record.SetRecordId(TypeKeys.Values()[1]);
        return record;
    }

    /// <summary>
    /// The content is only the FlagKey constant; no per-instance state is written.
    /// </summary>
    protected override void WriteContent(DataWriter writer) {
        writer.Write(FlagKey.Value());
    }
}
