/*
 * Record header made of a kind, a payload and a trailer, written in that order and described as
 * labelled text.
 */
using System.IO;
using System.Text;

[Layout(Size = 10)]
internal sealed class RecordHeader2 : StructureBase {
    private RecordKind recordType;
    /// <summary>
    /// Payload and trailer start null; Describe calls methods on both, so they must be set before
    /// describing.
    /// </summary>
    private ShortPairRecord payload = null;
    private RgbColor3 trailer = null;

    public RecordHeader2() {}

    public RecordKind GetRecordType() {
        return recordType;
    }

    public void SetRecordType(RecordKind value) {
        recordType = value;
    }

    public ShortPairRecord GetPayload() {
        return payload;
    }

    public void SetPayload(ShortPairRecord value) {
        payload = value;
    }

    public RgbColor3 GetTrailer() {
        return trailer;
    }

    public void SetTrailer(RgbColor3 value) {
        trailer = value;
    }

    public override void Write(BinaryWriter writer) {
        // Writes the kind as 16 bits; the unchecked cast keeps only the low 16 bits of its
        // underlying value.
        writer.Write(unchecked((ushort)GetRecordType()));
        BinaryWriterExtensions.WriteItem(writer, GetPayload());
        BinaryWriterExtensions.WriteItem(writer, GetTrailer());
    }

    public override void Describe(StringBuilder builder) {
        // The base description comes first, followed by the labelled kind, payload and trailer
        // sections.
        base.Describe(builder);
        builder.AppendLine(ResourceStrings.ResolveString(1898319518) + GetRecordType().ToString());

        builder.AppendLine(ResourceStrings.ResolveString(1898318496));
        GetPayload().Describe(builder);

        builder.AppendLine(ResourceStrings.ResolveString(1898319416));
        GetTrailer().Describe(builder);
    }
}
