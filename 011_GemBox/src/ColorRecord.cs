/*
 * Holds a four-byte color record made of red, green and blue bytes plus one padding byte. The
 * record is read from and written to binary streams in that byte order, and it can also be listed
 * as labelled text lines.
 */
using System.IO;
using System.Text;

[SizeAttribute(Size = 4)]
internal sealed class ColorRecord : WmfRecordBase2 {
    private byte red;
    private byte green;
    private byte blue;

    public ColorRecord() { }

    public byte GetRed() {
        return red;
    }

    public void SetRed(byte value) {
        red = value;
    }

    public byte GetGreen() {
        return green;
    }

    public void SetGreen(byte value) {
        green = value;
    }

    public byte GetBlue() {
        return blue;
    }

    public void SetBlue(byte value) {
        blue = value;
    }

    public byte GetPadding() {
        return 0;
    }

    /// <summary>
    /// Consumes exactly four bytes in red, green, blue order. The fourth byte is read only to move
    /// the reader past the padding, and its value is dropped.
    /// </summary>
    public override void __n3feeae33f01038b13b820d0b(BinaryReader reader) {
        SetRed(reader.ReadByte());
        SetGreen(reader.ReadByte());
        SetBlue(reader.ReadByte());
        reader.ReadByte();
    }

    /// <summary>
    /// Writes the same four-byte layout. The padding byte is always written as 0, whatever byte was
    /// read.
    /// </summary>
    public override void __n4566adbcecd4dc6d93a4fb75(BinaryWriter writer) {
        writer.Write(GetRed());
        writer.Write(GetGreen());
        writer.Write(GetBlue());
        writer.Write(GetPadding());
    }

    /// <summary>
    /// Adds each channel and the padding on its own line, after whatever the base class appends.
    /// Each line is prefixed by a label taken from StringTable.
    /// </summary>
    public override void AppendDetails(StringBuilder builder) {
        base.AppendDetails(builder);
        builder.AppendLine(StringTable.bvwc(-1060892745) + GetRed().ToString());
        builder.AppendLine(StringTable.bvwc(-1060892768) + GetGreen().ToString());
        builder.AppendLine(StringTable.bvwc(-1060893101) + GetBlue().ToString());
        builder.AppendLine(StringTable.bvwc(-1060892974) + GetPadding().ToString());
    }
}
