/*
 * Reads and writes record 174, a typed value in a fixed layout: a kind byte, a flags byte, then an
 * 8-byte slot. Numeric kinds fill the slot with a double. Boolean kinds use one byte, 1 for true,
 * followed by 7 padding bytes. Every other kind leaves the slot as padding, and the string kind
 * adds its text after the slot. The constructor and ProcessRecord follow the same order, so a
 * record written by ProcessRecord is read back by the constructor.
 */
using System.Runtime.CompilerServices;

internal sealed class VariantValue: RecordBase4
{
    const byte NumericKind = 4;
    const byte StringKind = 6;
    const byte BooleanKind = 8;

    byte kind;
    byte flags;
    object value;
    string text;

    public VariantValue(BinaryRecordReader reader)
    {
        this.SetKind(reader.bmzc());
        this.SetFlags(reader.bmzc());

        switch (this.GetKind())
        {
            case NumericKind:
                this.SetValue(reader.bmze());
                break;
            case BooleanKind:
                // Any byte other than 1 reads as false.
                this.SetValue(reader.bmzc() == 1);
                reader.bmzd(7);
                break;
            default:
                reader.bmzd(8);
                break;
        }

        // The string kind carries no value in the slot; its text comes after the padding.
        if (this.GetKind() == StringKind)
        {
            this.SetText(reader.bmzo());
        }
    }

    public VariantValue()
    {}

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetRecordId() => 174;

    public byte GetKind() { return kind; }
    public void SetKind(byte value) { kind = value; }
    public byte GetFlags() { return flags; }
    public void SetFlags(byte value) { flags = value; }
    public object GetValue() { return this.value; }
    public void SetValue(object value) { this.value = value; }
    public string GetText() { return text; }
    public void SetText(string value) { text = value; }

    protected override void ProcessRecord(BinaryBitWriter writer)
    {
        writer.Write(this.GetKind());
        writer.Write(this.GetFlags());

        switch (this.GetKind())
        {
            case NumericKind:
                // The cast requires Value to hold a double when Kind is numeric, and likewise a
                // bool for the boolean kind below.
                writer.Write((double)this.GetValue());
                break;
            case BooleanKind:
                writer.Write((byte)((bool)this.GetValue() ? 1 : 0));
                writer.WritePadding(7);
                break;
            default:
                writer.WritePadding(8);
                break;
        }

        if (this.GetKind() == StringKind)
        {
            writer.WriteString(this.GetText());
        }
    }
}
