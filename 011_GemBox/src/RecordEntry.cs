/*
 * Reads and writes an entry made of an optional tag followed by one payload. The record type
 * peeked after the tag selects an OleObjectRecord, TextBlock, FormatRecordC or NameRecord payload,
 * and any other type throws InvalidDataException.
 */
using System.IO;

internal sealed partial class RecordEntry : CompositeBase<RecordEntry> {
    public RecordEntry() {
    }

    public Tag Tag {
        get => tagValue;

        set {
            tagValue = value;
        }
    }

    public IPayload Payload() {
        return payload;
    }

    public void Payload(IPayload value) {
        payload = value;
    }

    public override void ReadFrom(DataReader reader) {
        // ReadIfMatch leaves Tag null when the next record is not a tag, and the switch below then
        // peeks that same record.
        Tag = RecordBase<Tag>.ReadIfMatch(reader);
        IPayload content;
        switch (reader.PeekRecordType()) {
            case 47:
                content = CompositeBase<OleObjectRecord>.Read(reader);
                break;
            case 51:
                content = CompositeBase<TextBlock>.Read(reader);
                break;
            case 13:
                content = CompositeBase<FormatRecordC>.Read(reader);
                break;
            case 14:
                content = CompositeBase<NameRecord>.Read(reader);
                break;
            default:
                throw new InvalidDataException();
        }
        Payload(content);
    }

    public override void Serialize(DataWriter writer) {
        Tag?.Serialize(writer);
        ((ISerializable)Payload()).Serialize(writer);
    }
}
