/*
 * Writes a name and a label around a fixed 16-bit value. The label is encoded explicitly as UTF-16
 * through Encoding.Unicode, while the name is given no encoding.
 */
using System.Text;

internal sealed partial class StringRecord : RecordBase<StringRecord> {
    public StringRecord() : base(TypeKey) {
    }

    static StringRecord() {
        TypeKey = new FieldDescriptors<ushort>.Descriptor(StringTable.Get(-392988431), 28);
        LengthKey = new FieldDescriptors<ushort>.Descriptor(StringTable.Get(-392751556), 72);
    }

    public string Name() {
        return name;
    }

    public void Name(string value) {
        name = value;
    }

    public string Label() {
        return label;
    }

    public void Label(string value) {
        label = value;
    }

    public static StringRecord Create() {
        StringRecord record = new StringRecord();
        record.SetRecordId(TypeKey.Value());
        // Both strings start empty, so Serialize works on a new record before either is set.
        record.Name(string.Empty);
        record.Label(string.Empty);
        return record;
    }

    protected override void WriteContent(DataWriter writer) {
        writer.WriteString(Name(), null, true);
        writer.Write(LengthKey.Value());
        writer.WriteString(Label(), Encoding.Unicode, true);
    }
}
