/// <summary>
/// Big-endian UTF-16 PDF encoding that writes the byte order mark before the encoded text and
/// strips it when decoding. A single shared Instance wraps a UnicodeEncoding, the byte counts add
/// the preamble length, and AppendDecodedSegment decodes raw byte pairs without the inner encoding.
/// </summary>
internal sealed class UnicodeBigEndianEncoding:SystemPdfEncoding
{
	/// <summary>
	/// Arguments select big-endian order, a byte order mark from GetPreamble, and no exception on
	/// invalid bytes.
	/// </summary>
	private UnicodeBigEndianEncoding()
		: base(new System.Text.UnicodeEncoding(true, true, false))
	{
	}

	#region Static fields

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public static readonly UnicodeBigEndianEncoding Instance = new UnicodeBigEndianEncoding();

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public static readonly byte[] Preamble = Instance.InnerEncoding.GetPreamble();

	#endregion

	#region Overrides

	[System.Runtime.CompilerServices.SpecialName]
	private protected override bool RequiresSpaceCheck()
	{
		return false;
	}

	private protected override int GetByteCountCore(int byteCount)
	{
		// Worst case for the buffer: for 3 characters UTF-16 allows (3+1)*2 = 8 bytes, and the
		// 2-byte preamble makes 10.
		return InnerEncoding.GetMaxByteCount(byteCount) + Preamble.Length;
	}

	private protected override int GetByteCountCore(System.ReadOnlySpan<char> s)
	{
		return InnerEncoding.GetByteCount(s) + Preamble.Length;
	}

	private protected override int GetBytesCore(System.ReadOnlySpan<char> s, byte[] bytes, int byteIndex)
	{
		Preamble.CopyTo(bytes, byteIndex);
		// The text is encoded into the slice after the preamble, and the returned count includes
		// the preamble.
		return InnerEncoding.GetBytes(s, System.MemoryExtensions.AsSpan(bytes)[(byteIndex + Preamble.Length)..]) + Preamble.Length;
	}

	private protected override string GetStringCore(byte[] bytes, int byteIndex, int byteCount)
	{
		// The input is taken to start with the preamble; removing its length leaves the text
		// bytes, so a buffer holding only the preamble yields an empty string.
		byteCount -= Preamble.Length;
		if (byteCount == 0)
		{
			return string.Empty;
		}
		return InnerEncoding.GetString(bytes, byteIndex + Preamble.Length, byteCount);
	}

	public override string ToString()
	{
		return ResourceStrings.ResolveString(1898113624);
	}

	#endregion

	#region Decoding

	internal static int AppendDecodedSegment(System.Text.StringBuilder sb, ByteSegment segment)
	{
		// Each step joins two bytes high byte first into one char, for example 0x00 then 0x41
		// gives 'A'; the returned count is the byte length halved.
		for (int index = segment.Start; index < segment.End; index += 2)
		{
			sb.Append((char)((segment.Bytes[index] << 8) | segment.Bytes[index + 1]));
		}
		return segment.GetLength() >> 1;
	}

	#endregion
}
