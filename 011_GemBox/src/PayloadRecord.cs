/*
 * A record made of a pen-style kind plus references to a body and a trailer. It writes the kind
 * and the two offsets in binary form and can build a readable dump of itself and its parts.
 */
using System.IO;
using System.Text;

[RecordSize(Size = 10)]
internal sealed class PayloadRecord : GlyphRecordBase {
    private PenStyleFlags kind;
    private RecordBody body;
    private RecordTrailer trailer;

    public PayloadRecord() {
    }

    public PenStyleFlags GetKind() => kind;
    public void SetKind(PenStyleFlags value) => kind = value;

    public RecordBody GetBody() => body;
    public void SetBody(RecordBody value) => body = value;

    public RecordTrailer GetTrailer() => trailer;
    public void SetTrailer(RecordTrailer value) => trailer = value;

    /// <summary>
    /// Writes the kind as a ushort, then the body offset, then the trailer offset; a reader must
    /// expect this same order.
    /// </summary>
    public override void Serialize(BinaryWriter writer) {
        writer.Write((ushort)GetKind());
        RecordSerializer.WriteOffset<RecordBody>(writer, GetBody());
        RecordSerializer.WriteOffset<RecordTrailer>(writer, GetTrailer());
    }

    /// <summary>
    /// The base description comes first, then the kind, then the body and the trailer, each after
    /// its own heading line.
    /// </summary>
    public override void AppendDescription(StringBuilder output) {
        base.AppendDescription(output);

        output.AppendLine(StringLookup.Get(-1326185273) + GetKind().ToString());
        output.AppendLine(StringLookup.Get(-1326184675));
        GetBody().AppendDescription(output);

        output.AppendLine(StringLookup.Get(-1326185371));
        GetTrailer().AppendDescription(output);
    }
}
