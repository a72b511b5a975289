/*
 * Copies bytes unchanged from a DisposableResource to a stream for the 7-bit transfer encoding,
 * and does so for both encoding and decoding. In strict mode a zero byte or one above 127 throws
 * FormatException; otherwise such bytes are written through.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;

internal sealed class SevenBitEncoder : ContentEncoder
{
	private readonly bool isStrict;

	public SevenBitEncoder(bool isStrict)
	{
		this.isStrict = isStrict;
	}

	[SpecialName]
	public override ContentTransferEncoding GetEncoding()
	{
		return ContentTransferEncoding.SevenBit;
	}

	public bool IsStrict()
	{
		return this.isStrict;
	}

	/// <summary>
	/// The source's end index is taken as the current byte and CanRelease advances it, so the
	/// do-while writes the value already present before asking for the next; a source that starts
	/// negative writes nothing. Bytes go out in 1024-byte blocks, and the remainder is written at
	/// the end.
	/// </summary>
	private void CopyBytes(DisposableResource source, Stream output)
	{
		if (source.GetEndIndex() < 0)
		{
			return;
		}
		int count = 0;
		byte[] buffer = new byte[1024];
		do
		{
			buffer[count] = (byte)source.GetEndIndex();
			if (buffer[count] == 0 || buffer[count] > 127)
			{
				if (this.IsStrict())
				{
					throw new FormatException(string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865058389), new object[]
					{
						buffer[count]
					}));
				}
			}
			if (++count == buffer.Length)
			{
				output.Write(buffer, 0, count);
				count = 0;
			}
		}
		while (source.CanRelease());
		if (count > 0)
		{
			output.Write(buffer, 0, count);
		}
	}

	public override void Encode(DisposableResource source, Stream output)
	{
		this.CopyBytes(source, output);
	}

	/// <summary>
	/// Returns how far the source's start index moved during the copy.
	/// </summary>
	public override int Decode(DisposableResource source, Stream output)
	{
		int start = source.GetStartIndex();
		this.CopyBytes(source, output);
		return source.GetStartIndex() - start;
	}
}
