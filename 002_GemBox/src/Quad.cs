/*
 * Holds a value of four unsigned words that is read and written in the same field order, each word
 * through its own reader or writer method. Ordering looks at Word0 alone, so a Quad can be
 * compared with another Quad or with a bare uint key.
 */
using System;
using System.Diagnostics;

internal readonly struct Quad : IComparable<Quad>, IComparable<uint>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly uint Word0;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly uint Word1;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly uint Word2;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly uint Word3;

    internal Quad(uint word0, uint word1, uint word2,
                uint word3)
    {
        Word0 = word0;
        Word1 = word1;
        Word2 = word2;
        Word3 = word3;
    }

    internal static Quad Read(FieldReader reader)
    {
        return new Quad(reader.ReadUInt32Other(),
                                    reader.ReadUInt32Unsigned(),
                                    reader.ReadUInt32Value(),
                                    reader.ReadUInt32Unsigned());
    }

    internal void Write(PackedWriter writer)
    {
        writer.WriteUInt32Signed(Word0);
        writer.WriteUInt32AsInt32(Word1);
        writer.WriteUInt32Bits(Word2);
        writer.WriteUInt32AsInt32(Word3);
    }

    public override string ToString()
    {
        // Word0 is formatted through ErrorText.rfc, while the other three words are formatted as
        // plain numbers.
        return string.Format(null, ResourceStrings.ResolveString(1898185586), ErrorText.rfc(Word0), Word1, Word2, Word3);
    }

    /// <summary>
    /// Word1 to Word3 are ignored, so two Quads with equal Word0 compare as 0 even when the other
    /// words differ.
    /// </summary>
    public int CompareTo(Quad value)
    {
        if (Word0 < value.Word0)
        {
            return -1;
        }

        if (Word0 > value.Word0)
        {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Uses the same rule as the Quad overload, which lets a sorted set of Quads be searched by a
    /// Word0 key alone.
    /// </summary>
    public int CompareTo(uint value)
    {
        if (Word0 < value)
        {
            return -1;
        }

        if (Word0 > value)
        {
            return 1;
        }

        return 0;
    }
}
