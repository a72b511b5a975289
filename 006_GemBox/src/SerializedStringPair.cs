/*
 * Holds two strings and stores them in binary form, each ending with a terminator. The first is
 * written through WritePaddedString with a null encoding argument and ends with one zero byte; on
 * reading it is decoded with the reader's encoding. The second is UTF-16 (Encoding.Unicode) and
 * ends with a zero ushort. ReadFrom collects bytes into a pooled buffer that ReadNext enlarges as
 * needed. Clone copies both string references into a new instance.
 */
using System;
using System.Buffers;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;

internal sealed class SerializedStringPair: CloneBase<SerializedStringPair>
{
    string firstValue;
    string secondValue;

    public SerializedStringPair()
    {
    }

    public SerializedStringPair(string firstValue, string secondValue)
    {
        this.SetFirstValue(firstValue);
        this.SetSecondValue(secondValue);
    }

    public string GetFirstValue()
    {
        return firstValue;
    }

    public void SetFirstValue(string value)
    {
        firstValue = value;
    }

    public string GetSecondValue()
    {
        return secondValue;
    }

    public void SetSecondValue(string value)
    {
        secondValue = value;
    }

    public override SerializedStringPair Clone()
    {
        var copy = new SerializedStringPair();
        copy.SetFirstValue(this.GetFirstValue());
        copy.SetSecondValue(this.GetSecondValue());
        return copy;
    }

    public override void ReadFrom(BinaryDataReader reader)
    {
        var state = default(SerializedStringPair.ReadState);
        state.Source = reader;
        // The buffer is rented here and, even after ReadNext has replaced it, the current one is
        // returned in finally.
        state.Buffer = ArrayPool<byte>.Shared.Rent(4096);

        try
        {
            var cursor = default(SerializedStringPair.Cursor);
            cursor.Position = 0;

            // The loop stops after it stores the zero byte, and Position - 1 leaves that byte out.
            // For "AB\0", Position ends at 3 and two bytes are decoded.
            while (ReadNext(ref state, ref cursor) != 0)
            {
            }

            SetFirstValue(state.Source.GetEncoding().GetString(state.Buffer, 0, cursor.Position - 1));

            // The same buffer is reused from the start for the second string.
            cursor.Position = 0;

            // The non-short-circuit | makes each pass read two bytes, so the loop stops only on a
            // pair that is all zero, and Position - 2 drops that pair. For 41 00 00 00, the first
            // pass continues, the second stops at Position 4, and the two bytes 41 00 decode to
            // "A".
            while (ReadNext(ref state, ref cursor) != 0 |
                ReadNext(ref state, ref cursor) != 0)
            {
            }

            this.SetSecondValue(Encoding.Unicode.GetString(state.Buffer, 0, cursor.Position - 2));
        }
        finally
        {
            ArrayPool<byte>.Shared.Return(state.Buffer);
        }
    }

    public override void WriteTo(PaddedStringWriter writer)
    {
        writer.WritePaddedString(GetFirstValue(), null, false, false, 1);
        writer.Write((byte)0);
        writer.WritePaddedString(GetSecondValue(), Encoding.Unicode, false, false, 1);
        writer.Write((ushort)0);
    }

    /// <summary>
    /// Stores the next source byte at the cursor, advances the cursor, and returns that byte.
    /// </summary>
    static byte ReadNext(ref SerializedStringPair.ReadState state, ref SerializedStringPair.Cursor cursor)
    {
        // When full, the method rents an array twice as large, copies only the bytes used so far,
        // and returns the old array. The checked multiply throws OverflowException instead of
        // wrapping around.
        if (cursor.Position >= state.Buffer.Length)
        {
            var larger = ArrayPool<byte>.Shared.Rent(checked(state.Buffer.Length * 2));
            Array.Copy(state.Buffer, 0, larger, 0, cursor.Position);
            ArrayPool<byte>.Shared.Return(state.Buffer);
            state.Buffer = larger;
        }

        return state.Buffer[cursor.Position++] = state.Source.ReadByte();
    }

    [StructLayout(LayoutKind.Auto)]
    struct Cursor
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Position;
    }

    [StructLayout(LayoutKind.Auto)]
    struct ReadState
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public byte[] Buffer;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public BinaryDataReader Source;
    }
}
