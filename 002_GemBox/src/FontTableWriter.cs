/*
 * Writes a boxed image file over a stream. Encode first reads dataLength bytes through the codec
 * and moves back to position 0. It then writes, in order, a fixed 12-byte box, the header box, the
 * block box with its header fields, colour spec and, when needed, a per-component depth box, and
 * finally a data box holding the bytes read earlier. Every box begins with a UInt32 holding its
 * own total length, counting the 8 bytes of length and type. The value Encode returns is the
 * number of bytes written before the raw data.
 */
using System;
using System.IO;

internal sealed class FontTableWriter
{
	private FlateCodec writer;

	private readonly int width;

	private readonly int height;

	private readonly int componentCount;

	private readonly int[] bitsPerComponent;

	private readonly bool hasVaryingDepths;

	private Stream? stream;

	private readonly int dataLength;

	/// <summary>
	/// Parameters: stream, width, height, component count, bits per component and data length.
	/// Depths are "varying" when any component differs from the first; for example, {8,8,8} gives
	/// false and {8,8,16} gives true.
	/// </summary>
	public FontTableWriter(Stream? a, int b, int c, int d, int[] e, int f)
	{
		width = b;
		height = c;
		componentCount = d;
		bitsPerComponent = e;
		stream = a;
		dataLength = f;
		hasVaryingDepths = false;
		int num = e[0];
		for (int num2 = d - 1; num2 > 0; num2--)
		{
			if (e[num2] != num)
			{
				hasVaryingDepths = true;
			}
		}
	}

	public int Encode()
	{
		try
		{
			writer = new FlateCodec(stream, false);
			// The source bytes are buffered before the writer returns to position 0, because the
			// boxes written next overwrite the start of the stream.
			byte[] array = new byte[dataLength];
			writer.Read(array, 0, dataLength);
			writer.SetPosition(0);
			writer.WriteUInt32(12u);
			writer.WriteUInt32(1783636000u);
			writer.WriteUInt32(218793738u);
			WriteHeader();
			WriteBlockHeader();
			WriteData(array);
			writer.Flush();
		}
		catch (Exception ex)
		{
			// Any failure is rethrown as InvalidOperationException carrying the original message
			// and stack trace.
			throw new InvalidOperationException(ResourceStrings.ResolveString(1898364070) + ex.Message + ResourceStrings.ResolveString(1898437200) + ex.StackTrace);
		}
		if (hasVaryingDepths)
		{
			// Byte count before the data: 12 + 20 + 45 + 8 = 85; the depth box adds 8 +
			// componentCount, so three components give 96.
			return 85 + componentCount + 8;
		}
		return 85;
	}

	public void WriteHeader()
	{
		writer.WriteUInt32(20u);
		writer.WriteUInt32(1718909296u);
		writer.WriteUInt32(1785737760u);
		writer.WriteUInt32(0u);
		writer.WriteUInt32(1785737760u);
	}

	public void WriteBlockHeader()
	{
		if (hasVaryingDepths)
		{
			// Length 45 is 8 for this box's own length and type, 22 for the header fields and 15
			// for the colour spec; the depth box adds 8 + componentCount.
			writer.WriteUInt32((uint)(53 + componentCount));
		}
		else
		{
			writer.WriteUInt32(45u);
		}
		writer.WriteUInt32(1785737832u);
		WriteHeaderFields();
		WriteColorSpec();
		if (hasVaryingDepths)
		{
			WritePaletteEntries();
		}
	}

	public void WritePaletteEntries()
	{
		writer.WriteUInt32((uint)(8 + componentCount));
		writer.WriteUInt32(1651532643u);
		for (int i = 0; i < componentCount; i++)
		{
			// Each depth is stored as bits minus one, so 8 bits become 7.
			writer.WriteByte((byte)(bitsPerComponent[i] - 1));
		}
	}

	public void WriteColorSpec()
	{
		writer.WriteUInt32(15u);
		writer.WriteUInt32(1668246642u);
		writer.WriteByte(1);
		writer.WriteByte(0);
		writer.WriteByte(0);
		if (componentCount > 1)
		{
			writer.WriteUInt32(16u);
		}
		else
		{
			writer.WriteUInt32(17u);
		}
	}

	public void WriteHeaderFields()
	{
		writer.WriteUInt32(22u);
		writer.WriteUInt32(1768449138u);
		writer.WriteUInt32((uint)width);
		writer.WriteUInt32((uint)height);
		writer.WriteUInt16((ushort)componentCount);
		if (hasVaryingDepths)
		{
			// 255 marks depths as varying; the actual per-component values then go in the depth
			// box.
			writer.WriteByte(byte.MaxValue);
		}
		else
		{
			writer.WriteByte((byte)(bitsPerComponent[0] - 1));
		}
		writer.WriteByte(7);
		writer.WriteByte(1);
		writer.WriteByte(0);
	}

	public void WriteData(byte[] a)
	{
		// The length includes the 8 bytes of this length word and the type word.
		writer.WriteUInt32((uint)(dataLength + 8));
		writer.WriteUInt32(1785737827u);
		for (int i = 0; i < dataLength; i++)
		{
			writer.WriteByte(a[i]);
		}
	}
}
