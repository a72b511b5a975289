/*
 * Holds one bitmap glyph: bearing, width, height and advance as 16-bit values, a format byte, a
 * bit depth and the pixel bytes. ReadFrom and WriteTo use the same field order, and the size
 * method counts 10 fixed bytes plus the pixel array, or 0 for a null array.
 */
using System.IO;
using System.Text;

[bfx(SizeIsVariable = true)]
internal sealed class BitmapGlyphRecord : GlyphRecordBase {
    private short bearingX;
    private short width;
    private short height;
    private short advance;
    private byte bitDepth;
    private byte[] pixels;
    public BitmapGlyphRecord() {
    }
    public short GetBearingX() {
        return bearingX;
    }
    public void SetBearingX(short value) {
        bearingX = value;
    }
    public short GetWidth() {
        return width;
    }
    public void SetWidth(short value) {
        width = value;
    }
    public short GetHeight() {
        return height;
    }
    public void SetHeight(short value) {
        height = value;
    }
    public short GetAdvance() {
        return advance;
    }
    public void SetAdvance(short value) {
        advance = value;
    }
    public byte ExpectedFormat() {
        return 1;
    }
    public byte GetBitDepth() {
        return bitDepth;
    }
    public void SetBitDepth(byte value) {
        bitDepth = value;
    }
    public byte[] GetPixels() {
        return pixels;
    }
    public void SetPixels(byte[] value) {
        pixels = value;
    }
    public override int __nceb93d98b5709ca85327de5b() {
        return 10 + ((GetPixels() != null) ? GetPixels().Length : 0);
    }
    public override void ReadFrom(BinaryReader reader) {
        SetBearingX(reader.ReadInt16());
        SetWidth(reader.ReadInt16());
        SetHeight(reader.ReadInt16());
        SetAdvance(reader.ReadInt16());
        // The format byte is not stored. Any value other than 1 throws ikt, and WriteTo writes 1
        // back.
        if (reader.ReadByte() != ExpectedFormat()) {
            throw new ikt(StringLookup.ogo(-1326186273));
        }
        SetBitDepth(reader.ReadByte());
        // Each row is padded to whole 16-bit units, and addition binds tighter than the shift.
        // Example: width 10 at depth 1 gives (10 + 15) >> 4 = 1 unit, which is 2 bytes per row, so
        // a height of 8 needs 16 bytes.
        int byteCount = (GetWidth() * GetBitDepth() + 15 >> 4) * 2 * GetHeight();
        // BinaryReader.ReadBytes returns fewer bytes if the stream ends early, so the array can be
        // shorter than byteCount.
        SetPixels(reader.ReadBytes(byteCount));
    }
    public override void WriteTo(BinaryWriter writer) {
        writer.Write(GetBearingX());
        writer.Write(GetWidth());
        writer.Write(GetHeight());
        writer.Write(GetAdvance());
        writer.Write(ExpectedFormat());
        writer.Write(GetBitDepth());
        // No length is written; the reader works it out again from width, depth and height.
        writer.Write(GetPixels());
    }
    public override void AppendDescription(StringBuilder builder) {
        base.AppendDescription(builder);
        builder.AppendLine(StringLookup.ogo(-1326186261) + GetBearingX());
        builder.AppendLine(StringLookup.ogo(-1326184675) + GetWidth());
        builder.AppendLine(StringLookup.ogo(-1326184692) + GetHeight());
        builder.AppendLine(StringLookup.ogo(-1326184644) + GetAdvance());
        builder.AppendLine(StringLookup.ogo(-1326184664) + ExpectedFormat());
        builder.AppendLine(StringLookup.ogo(-1326184616) + GetBitDepth());
        builder.AppendLine(StringLookup.ogo(-1326184585) + fnm.ayjr(GetPixels()));
    }
}
