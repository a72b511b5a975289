/*
 * Parses a fixed 14-byte header at the table's start offset into two times, flags, category, level
 * and two booleans, and renders them as a labelled text block. The constructor calls ReadHeader
 * straight away, so every field is set once construction finishes. The static constructor writes
 * the base class's static Signature, a value shared by all Table3 types, when DocumentHeader is
 * first used.
 */
using System;
using System.Text;

internal sealed class DocumentHeader : Table3
{
    internal long StartTime;
    internal long EndTime;
    internal int Flags;
    internal short Category;
    internal short Level;
    internal bool IsEnabled;
    internal bool IsLocked;

    /// <summary>
    /// The header is read eagerly here, so the stream must already hold the bytes at the offset.
    /// </summary>
    public DocumentHeader(IByteStream stream, int offset) : base(stream, offset)
    {
        ReadHeader();
    }

    /// <summary>
    /// Table3.Signature is static on the base class, so this assignment happens once per process
    /// and affects every Table3 instance from then on.
    /// </summary>
    static DocumentHeader()
    {
        Table3.Signature = 69686472;
    }

    /// <summary>
    /// Each field is written with a label from the string table, with the separator label between
    /// fields on a line and the base LineSeparator plus the line-end label between lines; a closing
    /// bracket ends the text.
    /// </summary>
    public override string ToString()
    {
        string separator = StringTable.GetLabel(-535621664);
        string lineEnd = StringTable.GetLabel(-535569822);

        StringBuilder builder = new StringBuilder(StringTable.GetLabel(-535568241)).Append(Table3.LineSeparator).Append(lineEnd);
        builder.Append(StringTable.GetLabel(-535568202)).Append(Convert.ToString(StartTime)).Append(separator);
        builder.Append(StringTable.GetLabel(-535568219)).Append(Convert.ToString(EndTime)).Append(Table3.LineSeparator).Append(lineEnd);
        builder.Append(StringTable.GetLabel(-535568173)).Append(Convert.ToString(Flags)).Append(separator);
        builder.Append(StringTable.GetLabel(-535568178)).Append(Convert.ToString(Category)).Append(separator);
        builder.Append(StringTable.GetLabel(-535568134)).Append(Convert.ToString(Level)).Append(Table3.LineSeparator).Append(lineEnd);
        builder.Append(StringTable.GetLabel(-535568140)).Append(IsEnabled ? StringTable.GetLabel(-535568371) : StringTable.GetLabel(-535568353));
        builder.Append(StringTable.GetLabel(-535568327)).Append(IsLocked ? StringTable.GetLabel(-535568300) : StringTable.GetLabel(-535568340)).Append(StringTable.GetLabel(-535568316)).Append(']');
        return builder.ToString();
    }

    internal void ReadHeader()
    {
        // Byte layout: 0–3 and 4–7 are unsigned 32-bit values, 8–9 is an unsigned 16-bit value, 10
        // and 11 are single bytes, and 12 and 13 are flag bytes.
        byte[] buffer = new byte[14];
        // The cursor is positioned at StartOffset before the 14 bytes are transferred into the
        // buffer.
        Cursor.SetPosition(StartOffset);
        Cursor.WriteBytes(buffer, 0, 14);

        // The unsigned 32-bit values are stored in long fields, so values above int.MaxValue stay
        // positive.
        StartTime = BinaryHelper.ReadUInt32(buffer, 0);
        EndTime = BinaryHelper.ReadUInt32(buffer, 4);
        Flags = BinaryHelper.ReadUInt16(buffer, 8);
        // Category and Level each hold one byte, so their range is 0 to 255.
        Category = (short)(buffer[10] & 255);
        Level = (short)(buffer[11] & 255);
        // The two flags use different tests: IsEnabled is true only when byte 12 is zero, while
        // IsLocked is true only when byte 13 is exactly 1, so a value such as 2 reads as not
        // locked.
        IsEnabled = buffer[12] == 0;
        IsLocked = buffer[13] == 1;
    }
}
