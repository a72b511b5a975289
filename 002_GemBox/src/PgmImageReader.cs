/*
 * Reads sample rows from a stream whose header holds a two-byte signature and three decimal
 * integers, separated by whitespace or comment lines. The constructor parses that header and
 * counts the bytes consumed in streamOffset. It stores the first two integers in startIndex and
 * endIndex and skips the third. ApplyStep then seeks to and reads whole rows of raw bytes after
 * the header, shifting each by SampleOffset into an int buffer. Only series index 0 is accepted.
 */
using System;
using System.IO;

internal sealed class PgmImageReader : BoundedRangeBase
{
	/// <summary>
	/// Subtracted from every raw byte, so 200 becomes 72 and 0 becomes -128. It is static and
	/// writable, so a change affects every reader.
	/// </summary>
	public static int SampleOffset = 128;

	private Stream stream;

	/// <summary>
	/// Counts the header bytes consumed, which gives the offset where sample data begins.
	/// </summary>
	private int streamOffset = 0;

	private int bitDepth;

	private byte[] rowBuffer;

	private IntArray intBuffer;

	public PgmImageReader(IStringInfo fileName)
		: this(Parsing.bne.zka(fileName, ResourceStrings.ResolveString(1898438987)))
	{
	}

	public PgmImageReader(string fileName)
		: this(Parsing.bne.zka(fileName, ResourceStrings.ResolveString(1898438987)))
	{
	}

	public PgmImageReader(Stream fileStream)
	{
		stream = fileStream;
		CheckMagic();
		SkipWhitespace();
		startIndex = ReadHeaderInt();
		SkipWhitespace();
		endIndex = ReadHeaderInt();
		SkipWhitespace();
		ReadHeaderInt();
		count = 1;
		bitDepth = 8;
	}

	public override void Reset()
	{
		stream.Dispose();
		stream = null;
	}

	public override int GetMappedIndex(int imageSeriesIndex)
	{
		if (imageSeriesIndex != 0)
		{
			throw new ArgumentException();
		}
		return bitDepth;
	}

	public override int ConvertIndex(int imageSeriesIndex)
	{
		if (imageSeriesIndex != 0)
		{
			throw new ArgumentException();
		}
		return 0;
	}

	public override PixelFormat4 ApplyStep(PixelFormat4 buff, int imageSeriesIndex)
	{
		if (imageSeriesIndex != 0)
		{
			throw new ArgumentException();
		}
		// A buffer whose format code is not 3 is replaced by the reader's own reused IntArray with
		// the same dimensions. The returned buffer may therefore not be the one passed in.
		if (buff.GetFormatCode() != 3)
		{
			if (intBuffer == null)
			{
				intBuffer = new IntArray(buff.width, buff.height, buff.pitch, buff.channels);
			}
			else
			{
				intBuffer.width = buff.width;
				intBuffer.height = buff.height;
				intBuffer.pitch = buff.pitch;
				intBuffer.channels = buff.channels;
			}
			buff = intBuffer;
		}
		// Both backing arrays grow only when too small; otherwise they are reused between calls.
		int[] array = (int[])buff.GetValue();
		if (array == null || array.Length < buff.pitch * buff.channels)
		{
			array = new int[buff.pitch * buff.channels];
			buff.SetValue(array);
		}
		if (rowBuffer == null || rowBuffer.Length < buff.pitch)
		{
			rowBuffer = new byte[buff.pitch];
		}
		try
		{
			// Reads rows buff.height through buff.height + buff.channels - 1. Each row starts at
			// streamOffset + row * startIndex + buff.width and spans buff.pitch bytes. The bytes
			// are copied from last to first into the row's slot in the array.
			int endRow = buff.height + buff.channels;
			int row = buff.height;
			while (row < endRow)
			{
				stream.Seek(streamOffset + row * startIndex + buff.width, SeekOrigin.Begin);
				stream.Read(rowBuffer, 0, buff.pitch);
				int target = (row - buff.height) * buff.pitch + buff.pitch - 1;
				int source = buff.pitch - 1;
				while (source >= 0)
				{
					array[target] = (rowBuffer[source] & 0xFF) - SampleOffset;
					source--;
					target--;
				}
				row++;
			}
		}
		catch (IOException ex)
		{
			air.Fail(ex);
		}
		buff.isPlanar = false;
		buff.precision = 0;
		buff.offset = buff.pitch;
		return buff;
	}

	public override PixelFormat4 ApplyInverseStep(PixelFormat4 buff, int imageSeriesIndex)
	{
		return ApplyStep(buff, imageSeriesIndex);
	}

	/// <summary>
	/// Every header read goes through here, so streamOffset stays equal to the bytes consumed. End
	/// of stream throws EndOfStreamException.
	/// </summary>
	private byte ReadHeaderByte()
	{
		streamOffset++;
		int value = stream.ReadByte();
		if (value < 0)
		{
			throw new EndOfStreamException();
		}
		return (byte)value;
	}

	/// <summary>
	/// Checks the first two bytes against the expected signature. A second byte of 50 gets a
	/// different error message from any other mismatch.
	/// </summary>
	private void CheckMagic()
	{
		byte[] array = new byte[2] { 80, 53 };
		for (int i = 0; i < 2; i++)
		{
			byte b = ReadHeaderByte();
			if (b != array[i])
			{
				if (i == 1 && b == 50)
				{
					throw new ArgumentException(ResourceStrings.ResolveString(1898362255));
				}
				throw new ArgumentException(ResourceStrings.ResolveString(1898362306));
			}
		}
	}

	/// <summary>
	/// Skips bytes 9, 10, 13 and 32, and comments that start with byte 35 and run to byte 10 or 13.
	/// It then steps back one byte and seeks there, so ReadHeaderInt reads the first non-whitespace
	/// byte again.
	/// </summary>
	private void SkipWhitespace()
	{
		bool done = false;
		while (!done)
		{
			byte b = ReadHeaderByte();
			if (b == 35)
			{
				for (; b != 10 && b != 13; b = ReadHeaderByte())
				{
				}
			}
			else if (b != 9 && b != 10 && b != 13 && b != 32)
			{
				done = true;
			}
		}
		streamOffset--;
		stream.Seek(streamOffset, SeekOrigin.Begin);
	}

	/// <summary>
	/// Builds a decimal number from digits until a whitespace byte, which is consumed. For example,
	/// bytes 50 and 53 give 2, then 2 * 10 + 5 = 25. A separator as the first byte gives 0.
	/// </summary>
	private int ReadHeaderInt()
	{
		int value = 0;
		byte b = 0;
		for (b = ReadHeaderByte(); b != 32 && b != 10 && b != 9 && b != 13; b = ReadHeaderByte())
		{
			value = value * 10 + b - 48;
		}
		return value;
	}

	public override bool HasIndex(int imageSeriesIndex)
	{
		if (imageSeriesIndex != 0)
		{
			throw new ArgumentException();
		}
		return false;
	}

	public override string ToString()
	{
		return ResourceStrings.ResolveString(1898362347) + startIndex.ToString() + ResourceStrings.ResolveString(1898420862) + endIndex.ToString() + ResourceStrings.ResolveString(1898359310) + stream.ToString();
	}
}
