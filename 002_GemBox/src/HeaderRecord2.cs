/// <summary>
/// Mutable header record of seven numeric fields that can be read from and written to a binary
/// stream and shown as a multi-line text dump. Read and Write use the same field order and widths,
/// so a written header reads back unchanged. Render draws nothing.
/// </summary>
internal sealed class HeaderRecord2 : IBinarySerializable {
    private MetafileKind fileType;
    private ushort headerSize;
    private ushort version;
    private uint size;
    private ushort objectCount;
    private uint maxRecord;
    private ushort memberCount;
    /// <summary>
    /// Defaults are the memory-metafile type, header size 9 and version 768; the remaining fields
    /// stay 0.
    /// </summary>
    public HeaderRecord2() {
        SetFileType(MetafileKind.MEMORYMETAFILE);
        SetHeaderSize(9);
        SetVersion(768);
    }
    public MetafileKind GetFileType() {
        return fileType;
    }
    public void SetFileType(MetafileKind value) {
        fileType = value;
    }
    public ushort GetHeaderSize() {
        return headerSize;
    }
    public void SetHeaderSize(ushort value) {
        headerSize = value;
    }
    public ushort GetVersion() {
        return version;
    }
    public void SetVersion(ushort value) {
        version = value;
    }
    public uint GetSize() {
        return size;
    }
    public void SetSize(uint value) {
        size = value;
    }
    public ushort GetObjectCount() {
        return objectCount;
    }
    public void SetObjectCount(ushort value) {
        objectCount = value;
    }
    public uint GetMaxRecord() {
        return maxRecord;
    }
    public void SetMaxRecord(uint value) {
        maxRecord = value;
    }
    public ushort GetMemberCount() {
        return memberCount;
    }
    public void SetMemberCount(ushort value) {
        memberCount = value;
    }
    public override string ToString() {
        return GetName();
    }
    /// <summary>
    /// Consumes 18 little-endian bytes: three ushorts, a uint, a ushort, a uint and a ushort. If
    /// the stream ends early, EndOfStreamException is thrown after the earlier fields have already
    /// been set.
    /// </summary>
    public void Read(System.IO.BinaryReader reader) {
        SetFileType((MetafileKind)reader.ReadUInt16());
        SetHeaderSize(reader.ReadUInt16());
        SetVersion(reader.ReadUInt16());
        SetSize(reader.ReadUInt32());
        SetObjectCount(reader.ReadUInt16());
        SetMaxRecord(reader.ReadUInt32());
        SetMemberCount(reader.ReadUInt16());
    }
    public void Write(System.IO.BinaryWriter writer) {
        // The enum is narrowed to ushort so the field takes two bytes, matching Read.
        writer.Write((ushort)GetFileType());
        writer.Write(GetHeaderSize());
        writer.Write(GetVersion());
        writer.Write(GetSize());
        writer.Write(GetObjectCount());
        writer.Write(GetMaxRecord());
        writer.Write(GetMemberCount());
    }
    /// <summary>
    /// Emits a title line and then one line per field. Size and max record also appear doubled, so
    /// a size of 100 prints alongside 200. The doubling is unchecked uint arithmetic, so values of
    /// 2147483648 and above wrap around.
    /// </summary>
    public string GetName() {
        System.Text.StringBuilder builder = new System.Text.StringBuilder(ResourceStrings.ResolveString(1898317455));
        builder.AppendLine();
        builder.AppendFormat(ResourceStrings.ResolveString(1898317498), (ushort)GetFileType(), GetFileType().ToString()).AppendLine();
        builder.AppendFormat(ResourceStrings.ResolveString(1898317522), GetHeaderSize()).AppendLine();
        builder.AppendFormat(ResourceStrings.ResolveString(1898317560), GetVersion()).AppendLine();
        builder.AppendFormat(ResourceStrings.ResolveString(1898317536), GetSize(), GetSize() * 2u).AppendLine();
        builder.AppendFormat(ResourceStrings.ResolveString(1898317630), GetObjectCount()).AppendLine();
        builder.AppendFormat(ResourceStrings.ResolveString(1898317601), GetMaxRecord(), GetMaxRecord() * 2u).AppendLine();
        builder.AppendFormat(ResourceStrings.ResolveString(1898317688), GetMemberCount()).AppendLine();
        return builder.ToString();
    }
    public void Render(DrawingContext2 context) {
    }
}
