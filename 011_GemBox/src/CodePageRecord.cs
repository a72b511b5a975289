/*
 * Holds a 16-bit code page number as a record payload. Reading takes the number from the stream
 * and at once switches the reader's text encoding to it, so text read later from that reader is
 * decoded with it. Writing emits the number back unchanged.
 */
using System.Text;

internal sealed partial class CodePageRecord : ValueRecord<CodePageRecord> {
    public CodePageRecord() : base(TypeKey, VersionKey) {
    }

    public ushort CodePage() {
        return codePage;
    }

    public void CodePage(ushort value) {
        codePage = value;
    }

    protected override void ReadContent(DataReader reader) {
        CodePage(reader.ReadUInt16());
        // Encoding.GetEncoding throws for a code page the runtime does not support, so an unknown
        // value makes the read fail here.
        reader.SetEncoding(Encoding.GetEncoding(CodePage()));
    }

    protected override void WriteContent(DataWriter writer) {
        writer.Write(CodePage());
    }

    public static CodePageRecord Create() {
        CodePageRecord record = new CodePageRecord();
        record.SetRecordId(TypeKey.Value());
        record.SetVersion(VersionKey.Value());
        record.CodePage(1252);
        return record;
    }

    static CodePageRecord() {
        TypeKey = new FieldDescriptors<ushort>.Descriptor(StringTable.Get(-392988431), 3);
        VersionKey = new FieldDescriptors<uint>.Descriptor(StringTable.Get(-393212969), 2);
    }
}
