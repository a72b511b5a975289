/*
 * Writes one image component to a raw file: a text header with a sign marker, the bit depth, the
 * width and the height, then the samples row by row. Each sample takes 1, 2 or 4 bytes depending
 * on the bit depth and is stored high byte first. WriteRegion pulls a block of integer samples
 * from the source, shifts and offsets them, clamps them to the bit depth's range and seeks to each
 * row's place in the file, so regions can arrive in any order. WriteAll covers the whole component
 * in bands of 64 lines, and Dispose pads the file with zeros up to its full size before closing
 * it.
 */
using System;
using System.IO;
using System.Text;

internal sealed class RasterWriter : ImageWriterBase
{

	/// <summary>
	/// MaxValue and MinValue bound every written sample, and Offset is added before clamping.
	/// </summary>
	internal int MaxValue;
	internal int MinValue;
	internal int Offset;
	internal bool IsSigned;
	private int bitDepth;
	private Stream baseStream;
	/// <summary>
	/// Header length in bytes; every sample position in the file is counted from here.
	/// </summary>
	private int fileSize;
	/// <summary>
	/// Right shift from source.MapIndex applied to each sample. A value of zero takes the branch
	/// that skips the shift call.
	/// </summary>
	private int shift;
	private int component;
	private int bytesPerSample;
	private byte[] buffer;
	private IntPixelGrid pixelGrid = new IntPixelGrid();
	public RasterWriter(DataSource output, IGeometryProcessor source, int component, bool isSigned)
	{
		this.component = component;
		// A data source that is enabled but not writable is rejected before any stream is opened.
		if (output.IsEnabled() && !output.IsWritable())
		{
			throw new IOException(StringTable.GetString(-1060661502));
		}
		this.baseStream = ByteConverter.Instance.OpenStream(output, StringTable.GetString(-1060661403));
		this.IsSigned = isSigned;
		this.source = source;
		this.width = this.source.GetRightMargin();
		this.height = this.source.GetBottomMargin();
		this.shift = source.MapIndex(component);
		this.bitDepth = this.source.GetOrdinal(this.component);
		// A depth of 1 to 31 keeps every 1 << depth below within a positive int.
		if (this.bitDepth <= 0 || this.bitDepth > 31)
		{
			throw new IOException(StringTable.GetString(-1060661861));
		}
		// For example, depth 8 stores 1 byte per sample, depth 12 stores 2 and depth 20 stores 4.
		if (this.bitDepth <= 8)
		{
			this.bytesPerSample = 1;
		}
		else if (this.bitDepth <= 16)
		{
			this.bytesPerSample = 2;
		}
		else
		{
			this.bytesPerSample = 4;
		}
		string headerString = StringTable.GetString(-1060673399) + (this.IsSigned ? StringTable.GetString(-1060673385) : StringTable.GetString(-1060673378)) + this.bitDepth.ToString() + StringTable.GetString(-1060707010) + this.width.ToString() + StringTable.GetString(-1060707010) + this.height.ToString() + StringTable.GetString(-1060706939);
		byte[] headerBytestream = Encoding.UTF8.GetBytes(headerString);
		for (int i = 0; i < headerBytestream.Length; i++)
		{
			this.baseStream.WriteByte(headerBytestream[i]);
		}
		// Recorded so that sample offsets and the size check in Dispose skip the header.
		this.fileSize = headerBytestream.Length;
		// The shift binds looser than subtraction, so 1 << depth - 1 means 1 << (depth - 1).
		// Unsigned depth 8 gives Max 255, Min 0 and Offset 128; signed depth 8 gives Max 127, Min
		// -128 and Offset 0.
		this.MaxValue = this.IsSigned ? (1 << this.source.GetOrdinal(component) - 1) - 1 : (1 << this.source.GetOrdinal(component)) - 1;
		this.MinValue = this.IsSigned ? -1 * (1 << this.source.GetOrdinal(component) - 1) : 0;
		this.Offset = this.IsSigned ? 0 : 1 << this.source.GetOrdinal(component) - 1;
	}

	public RasterWriter(string filename, IGeometryProcessor source, int component, bool isSigned) : this(FileDataSource.Create(filename), source, component, isSigned)
	{
	}

	public override void Dispose()
	{
		// If the stream length differs from header plus width times height times bytesPerSample,
		// zeros are appended at the end until it reaches that size, so unwritten regions read as
		// zero. For example, a 20-byte header with a 4 by 4 image at 2 bytes gives a target of 52.
		if (this.baseStream.Length != this.width * this.height * this.bytesPerSample + this.fileSize)
		{
			this.baseStream.Seek(this.baseStream.Length, SeekOrigin.Begin);
			for (int i = this.fileSize + this.width * this.height * this.bytesPerSample - (int)this.baseStream.Length; i > 0; i--)
			{
				this.baseStream.WriteByte(0);
			}
		}
		this.baseStream.Dispose();
		this.source = null;
		this.baseStream = null;
		this.pixelGrid = null;
	}

	/// <summary>
	/// WriteRegion allocates a new buffer the next time it runs.
	/// </summary>
	public override void ReleaseBuffers()
	{
		this.buffer = null;
	}

	public override void WriteRegion(int xPosition, int lineNo, int size, int lines)
	{
		int pos;
		int increment = this.shift;
		this.pixelGrid.xPosition = xPosition;
		this.pixelGrid.lineNo = lineNo;
		this.pixelGrid.size = size;
		this.pixelGrid.lines = lines;
		// These are added to every column and row before seeking. Each is the component origin
		// minus a rounded-up quotient of two source values.
		int toX = this.source.GetOriginX(this.component) - (int)Math.Ceiling((double)this.source.GetStride() / (double)this.source.GetItemAt(this.component));
		int toY = this.source.GetOriginY(this.component) - (int)Math.Ceiling((double)this.source.GetLength() / (double)this.source.GetOffsetOf(this.component));
		// A pixel array smaller than size times lines is dropped before the grid goes to the
		// source.
		if (this.pixelGrid.pixels != null && this.pixelGrid.pixels.Length < size * lines)
		{
			this.pixelGrid.pixels = null;
		}
		// ApplyTransform is called again until the returned grid has isBufferEmpty false.
		do
		{
			this.pixelGrid = (IntPixelGrid)this.source.ApplyTransform(this.pixelGrid, this.component);
		}
		while (this.pixelGrid.isBufferEmpty);
		// The row buffer only grows and is reused across calls.
		if (this.buffer == null || this.buffer.Length < this.bytesPerSample * size)
		{
			this.buffer = new byte[this.bytesPerSample * size];
		}
		switch (this.bytesPerSample)
		{
		case 1:
			for (int i = 0; i < lines; i++)
			{
				// Each row seeks to header plus (row times width plus column) samples, so the rows
				// of a region need not be contiguous in the file.
				this.baseStream.Seek(this.fileSize + this.width * (lineNo + toY + i) + xPosition + toX, SeekOrigin.Begin);
				if (increment == 0)
				{
					// Pixels are read from the row's last one backwards while the buffer fills
					// from its end, which keeps left-to-right order.
					pos = this.pixelGrid.start + i * this.pixelGrid.pitch + size - 1;
					for (int k = size - 1; k >= 0; )
					{
						int val = this.pixelGrid.pixels[pos] + this.Offset;
						// For unsigned 8-bit data, a sample of 200 plus 128 gives 328, which
						// clamps to 255; a sample of -200 plus 128 gives -72, which clamps to 0.
						val = (val < this.MinValue) ? this.MinValue : ((val > this.MaxValue) ? this.MaxValue : val);
						this.buffer[k--] = (byte)val;
						pos--;
					}
				}
				else
				{
					pos = this.pixelGrid.start + i * this.pixelGrid.pitch + size - 1;
					for (int k = size - 1; k >= 0; )
					{
						int val = ByteConverter.RightShift(this.pixelGrid.pixels[pos], increment) + this.Offset;
						val = (val < this.MinValue) ? this.MinValue : ((val > this.MaxValue) ? this.MaxValue : val);
						this.buffer[k--] = (byte)val;
						pos--;
					}
				}
				this.baseStream.Write(this.buffer, 0, size);
			}
			break;
		case 2:
			for (int i = 0; i < lines; i++)
			{
				this.baseStream.Seek(this.fileSize + 2 * (this.width * (lineNo + toY + i) + xPosition + toX), SeekOrigin.Begin);
				if (increment == 0)
				{
					pos = this.pixelGrid.start + i * this.pixelGrid.pitch + size - 1;
					for (int k = (size << 1) - 1; k >= 0; )
					{
						int val = this.pixelGrid.pixels[pos] + this.Offset;
						val = ((val < this.MinValue) ? this.MinValue : ((val > this.MaxValue) ? this.MaxValue : val));
						// The low byte goes to the higher index, so each pair ends up high byte
						// first.
						this.buffer[k--] = (byte)(val);
						this.buffer[k--] = (byte)(ByteConverter.RightShift(val, 8));
						pos--;
					}
				}
				else
				{
					pos = this.pixelGrid.start + i * this.pixelGrid.pitch + size - 1;
					for (int k = (size << 1) - 1; k >= 0; )
					{
						int val = ByteConverter.RightShift(this.pixelGrid.pixels[pos], increment) + this.Offset;
						val = ((val < this.MinValue) ? this.MinValue : ((val > this.MaxValue) ? this.MaxValue : val));
						this.buffer[k--] = (byte)(val);
						this.buffer[k--] = (byte)(ByteConverter.RightShift(val, 8));
						pos--;
					}
				}
				this.baseStream.Write(this.buffer, 0, size << 1);
			}
			break;
		case 4:
			for (int i = 0; i < lines; i++)
			{
				this.baseStream.Seek(this.fileSize + 4 * (this.width * (lineNo + toY + i) + xPosition + toX), SeekOrigin.Begin);
				if (increment == 0)
				{
					pos = this.pixelGrid.start + i * this.pixelGrid.pitch + size - 1;
					for (int k = (size << 2) - 1; k >= 0; )
					{
						int val = this.pixelGrid.pixels[pos] + this.Offset;
						val = ((val < this.MinValue) ? this.MinValue : ((val > this.MaxValue) ? this.MaxValue : val));
						// The four bytes of a sample are written from low to high at falling
						// indexes, so they appear high byte first.
						this.buffer[k--] = (byte)(val);
						this.buffer[k--] = (byte)(ByteConverter.RightShift(val, 8));
						this.buffer[k--] = (byte)(ByteConverter.RightShift(val, 16));
						this.buffer[k--] = (byte)(ByteConverter.RightShift(val, 24));
						pos--;
					}
				}
				else
				{
					pos = this.pixelGrid.start + i * this.pixelGrid.pitch + size - 1;
					for (int k = (size << 2) - 1; k >= 0; )
					{
						int val = ByteConverter.RightShift(this.pixelGrid.pixels[pos], increment) + this.Offset;
						val = ((val < this.MinValue) ? this.MinValue : ((val > this.MaxValue) ? this.MaxValue : val));
						this.buffer[k--] = (byte)(val);
						this.buffer[k--] = (byte)(ByteConverter.RightShift(val, 8));
						this.buffer[k--] = (byte)(ByteConverter.RightShift(val, 16));
						this.buffer[k--] = (byte)(ByteConverter.RightShift(val, 24));
						pos--;
					}
				}
				this.baseStream.Write(this.buffer, 0, size << 2);
			}
			break;
		default:
			throw new IOException(StringTable.GetString(-1060661861));
		}
	}

	public override void WriteAll()
	{
		int level = this.source.GetHeight();
		int lineWidth = this.source.GetValueAt(level, this.component);
		int numLines = this.source.GetIndexOf(level, this.component);
		for (int i = 0; i < numLines; i += 64)
		{
			this.WriteRegion(0, i, lineWidth, numLines - i < 64 ? numLines - i : 64);
		}
	}
	public override string ToString()
	{
		return StringTable.GetString(-1060673304) + this.width.ToString() + StringTable.GetString(-1060723277) + this.height.ToString() + StringTable.GetString(-1060673293) + this.component.ToString() + StringTable.GetString(-1060673320) + this.bitDepth.ToString() + StringTable.GetString(-1060662011) + this.IsSigned.ToString() + StringTable.GetString(-1060673364) + this.baseStream.ToString();
	}

}
