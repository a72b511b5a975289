/*
 * Decodes a fixed 14-byte record into internal fields as soon as the object is constructed.
 * ReadHeader positions btxn at btxq and passes it the buffer before decoding, so the fields hold
 * the record's values once construction completes. ToString produces a labelled dump of the same
 * fields.
 */
using System;
using System.Text;
internal sealed class ProfileHeader : ijj
{
    internal long dataSize = 0;
    internal long dataOffset = 0;
    internal int flags = 0;
    internal short version = 0;
    internal short revision = 0;
    internal bool isEnabled = false;
    internal bool isLocked = false;
    public ProfileHeader(IByteStream stream, int offset) : base(stream, offset) => ReadHeader();
    static ProfileHeader() => btxl = 69686472;
    public override string ToString()
    {
        StringBuilder builder = new StringBuilder("WidthtOneTimeInstructionHints:\n").Append(btxk).Append("\t\t");
        builder.Append("FlowLeft:\t\t\t0x").Append(Convert.ToString(dataSize)).Append(StringTable.bvwc(-1060706604));
        builder.Append("\t\tStemsLeft:\t\t").Append(Convert.ToString(dataOffset)).Append(btxk).Append("\t\t");
        builder.Append("FlowBottom:\t\t").Append(Convert.ToString(flags)).Append(StringTable.bvwc(-1060706604));
        builder.Append("\t\tGlyphZone:\t\t").Append(Convert.ToString(version)).Append(StringTable.bvwc(-1060706604));
        builder.Append("\t\tFlow:\t\t\t0x").Append(Convert.ToString(revision)).Append(btxk).Append("\t\t");
        builder.Append("BottomBeginsGlyph:").Append(new StringBuilder(isEnabled ? "TRUE" : "FALSE").ToString());
        builder.Append("\t\tLastBeginsGlyph:").Append(new StringBuilder(isLocked ? "TRUE" : "FALSE").ToString()).Append("\n\t").Append(']');
        return builder.ToString();
    }
    internal void ReadHeader()
    {
        byte[] buffer = new byte[14];
        btxn.SetPosition(btxq);
        btxn.WriteBytes(buffer, 0, 14);
        // Offsets 0 and 4 go through ByteReader.tbf, offset 8 through tbc, and offsets 10 and 11
        // are taken as single unsigned bytes.
        dataSize = ByteReader.tbf(buffer, 0);
        dataOffset = ByteReader.tbf(buffer, 4);
        flags = ByteReader.tbc(buffer, 8);
        version = (short)(buffer[10] & 0xFF);
        revision = (short)(buffer[11] & 0xFF);
        // isEnabled is true only when byte 12 is zero, while isLocked needs byte 13 to be exactly
        // 1. For example, bytes 0 and 2 give true and false.
        isEnabled = buffer[12] == 0;
        isLocked = buffer[13] == (byte)1;
    }
}
