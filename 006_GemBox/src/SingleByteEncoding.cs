/*
 * Abstract base for encodings that map each char to exactly one byte. Subclasses supply the
 * lookups: GetCharCode for encoding, and TryDecode or TryGetEntry for decoding. The sealed
 * ByteReaderFactory overrides follow from that. Round-tripping is reported as possible, the char
 * count equals the input length, and encoding writes one byte per char, with 63 in place of an
 * unmapped char.
 */
using System;

internal abstract class SingleByteEncoding : ByteReaderFactory
{
	public abstract bool IsSingleByte();

	public abstract GlyphEncoding GetGlyphEncoding();

	internal abstract char[] GetSpecialChars();
	internal abstract bool TryGetEntry(int code, out ByteSlice entry);
	internal abstract Operand GetDefaultValue();
	internal abstract CharsetInfo GetTranscoder();
    internal abstract int GetCharCode(char c);
    internal abstract bool TryDecode(int code, out char c, out ByteSlice entry);
    
    public abstract bool IsValidBytes(byte[] bytes, int offset, int count);

    /// <summary>
    /// private protected: only derived classes in this assembly can inherit.
    /// </summary>
    private protected SingleByteEncoding() { }

    /// <summary>
    /// Walks all 256 codes with a byte counter that ends the loop when it wraps from 255 to 0.
    /// Reports whether any code that decodes yields a char the standard encoding from
    /// EncodingTables cannot encode.
    /// </summary>
    internal bool ContainsUnmappedChar()
    {
        var validLatin1 = EncodingTables.GetStandardEncoding();
        byte i = 0;
        do
        {
            if (TryDecode(i, out var c, out _) && validLatin1.GetCharCode(c) < 0)
                return true;
            
            i++;
        } while (i > 0);

        return false;
    }

	/// <summary>
	/// Exposed under the indexer name Entry; a missing code yields null instead of throwing.
	/// </summary>
	[System.Runtime.CompilerServices.IndexerName("Entry")]
	public Utf8Sequence this[int a] 
	{
		get
        {
	        if (!TryGetEntry(a, out var v))
	            return null;

	        return Utf8Sequence.FromSegment(v);
        }
	}

    /// <summary>
    /// An empty span is valid; a single char with a negative code makes the whole text invalid.
    /// </summary>
    public bool IsValidText(ReadOnlySpan<char> a)
    {
        for (int i = 0; i < a.Length; i++)
        {
            if (GetCharCode(a[i]) < 0)
                return false;
        }

		return true;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private protected sealed override bool CanRoundTrip() { return true; }
    private protected sealed override int MapCodePoint(int a) { return a; }

    private protected sealed override int GetCharCount(ReadOnlySpan<char> a) { return a.Length; }

    /// <summary>
    /// Writes a.Length bytes into b starting at c, so b must have room for them. An unmapped char
    /// is reported through EncodingExtensions.FillChars with its position and written as 63, so "a"
    /// followed by an unmapped char becomes the byte for 'a' and then 63.
    /// </summary>
    private protected sealed override int EncodeChars(ReadOnlySpan<char> a, byte[] b, int c)
    {
        for (int d = 0; d < a.Length; d++)
        {
            char invalidChar = a[d];
            int index = GetCharCode(invalidChar);
            if (index < 0)
            {
                EncodingExtensions.FillChars(this, '\0', invalidChar, d);
                index = 63; // '?'
            }
            b[c + d] = (byte)index;
        }

        return a.Length;
    }
}
