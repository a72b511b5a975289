/*
 * A BinaryWriter that keeps a default encoding for WriteString. WriteString writes text with an
 * optional length prefix and a terminator made of zero bytes.
 */
using System.Diagnostics;
using System.IO;
using System.Text;

internal sealed class ExtendedBinaryWriter : BinaryWriter
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Encoding stringEncoding;

	public ExtendedBinaryWriter(Stream output) : base(output)
	{
		SetEncoding(Encoding.UTF8);
	}

	public ExtendedBinaryWriter(Stream output, Encoding encoding) : base(output, encoding)
	{
		SetEncoding(encoding);
	}

	public Encoding GetEncoding()
	{
		return stringEncoding;
	}

	public void SetEncoding(Encoding value)
	{
		stringEncoding = value;
	}

	public void WriteString(string text, Encoding encoding, bool writeLength, bool writeNull, int size)
	{
		// With empty text, a requested length prefix writes an int 0 and nothing else. Otherwise a
		// single char '\0' is written if writeNull is set.
		if (text.Length == 0)
		{
			if (writeLength)
			{
				Write(0);
				return;
			}
			if (writeNull)
			{
				Write('\0');
			}
			return;
		}
		var rent = System.Buffers.ArrayPool<byte>.Shared;
		// The buffer is sized at four bytes per char plus one. Rent may hand back a larger array.
		var array = rent.Rent(text.Length * 4 + 1);
		try
		{
			if (encoding == null)
			{
				encoding = GetEncoding();
			}
			var bytes = encoding.GetBytes(text, 0, text.Length, array, 0);
			if (writeLength)
			{
				// The prefix counts units of size bytes, plus one unit for the terminator, e.g. 10
				// bytes with size 2 and writeNull gives 6.
				Write(bytes / size + (writeNull ? 1 : 0));
			}
			Write(array, 0, bytes);
			if (writeNull)
			{
				// The terminator is size zero bytes, matching the one unit added to the prefix.
				for (var i = 0; i < size; i++)
				{
					Write((byte)0);
				}
			}
		}
		finally
		{
			rent.Return(array, false);
		}
	}
}
