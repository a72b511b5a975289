/*
 * Holds a key string and a value string and moves them to and from a binary stream. The key is
 * stored as bytes ending in one zero byte and is decoded with the reader's cgha() encoding. The
 * value is stored as UTF-16 ending in a two-byte zero. The read method and Write must keep this
 * layout in step.
 */
using System.Buffers;
using System.Text;

internal sealed class Item3 : ChunkBase<Item3>
{
    private string keyText;
    private string valueText;

    public Item3()
    {
    }

    public Item3(string title, string titleTranslation)
    {
        this.SetKeyText(title);
        this.SetValueText(titleTranslation);
    }

    public string GetKeyText()
    {
        return this.keyText;
    }
    public void SetKeyText(string value)
    {
        this.keyText = value;
    }
    public string GetValueText()
    {
        return this.valueText;
    }
    public void SetValueText(string value)
    {
        this.valueText = value;
    }

    public override Item3 Clone()
    {
        Item3 clone = new Item3();
        clone.SetKeyText(this.GetKeyText());
        clone.SetValueText(this.GetValueText());
        return clone;
    }

    /// <summary>
    /// One pooled buffer serves both strings. The finally block returns it to the pool even if a
    /// read throws.
    /// </summary>
    public override void __n0901b397232aadef4b66a7a3(Reader reader)
    {
        ReaderState state;
        state.reader = reader;
        state.buffer = ArrayPool<byte>.Shared.Rent(4096);
        try
        {
            ReaderCursor cursor;
            cursor.position = 0;
            // Reads byte by byte until a zero byte. The zero is stored too, so position ends one
            // past it.
            do
            {
            } while (ReadNext(ref state, ref cursor) != 0);

            // Drops the terminator: a two-byte key plus its zero leaves position at 3, so 2 bytes
            // are decoded.
            this.SetKeyText(state.reader.cgha().GetString(state.buffer, 0, cursor.position - 1));

            // Rewinds so the value's bytes overwrite the key's from the start of the buffer.
            cursor.position = 0;
            // Reads two bytes per pass and stops only when both are zero. The non-short-circuit |
            // makes the second read happen even when the first byte is non-zero, which keeps the
            // UTF-16 pairs aligned.
            do
            {
            } while (ReadNext(ref state, ref cursor) != 0 | ReadNext(ref state, ref cursor) != 0);

            // For "AB" the bytes 41 00 42 00 00 00 leave position at 6, and subtracting 2 decodes
            // the 4 character bytes.
            this.SetValueText(Encoding.Unicode.GetString(state.buffer, 0, cursor.position - 2));
        }
        finally
        {
            ArrayPool<byte>.Shared.Return(state.buffer, false);
        }
    }

    /// <summary>
    /// Mirrors the read layout: the key then one zero byte, then the value as UTF-16 then a
    /// two-byte zero.
    /// </summary>
    public override void Write(BinaryStringWriter writer)
    {
        writer.agrt(GetKeyText(), null, false, false, 1);
        writer.Write((byte)0);
        writer.agrt(GetValueText(), Encoding.Unicode, false, false, 1);
        writer.Write((ushort)0);
    }

    /// <summary>
    /// Reads the next byte into the buffer and advances the position.
    /// </summary>
    /// <returns>The byte value</returns>
    private static byte ReadNext(ref ReaderState state, ref ReaderCursor cursor)
    {
        // Stores the byte at the current position, advances it, and returns the byte so callers
        // can test for the terminator.
        return state.buffer[cursor.position++] = state.reader.ReadByte();
    }

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    private struct ReaderState
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public byte[] buffer;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public Reader reader;
    }

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    private struct ReaderCursor
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public int position;
    }
}
