/*
 * Reads and writes a bitmap record made of height, width, two bearing values, a format byte, a bit
 * depth and packed image rows. Read takes the fields in that order and derives the image byte
 * count from width, bit depth and height. Write emits the fields in the same order, and GetSize
 * reports the matching byte total. The format byte must equal the constant returned by
 * GetImageFormat.
 */
using System.Text;

[VariableSize(SizeIsVariable = true)]
internal sealed class EmbeddedBitmap : BinaryRecord2
{
	private short height;

	private short width;

	private short bearingX;

	private short bearingY;

	private byte bitDepth;

	private byte[] imageData;

	public EmbeddedBitmap()
	{
	}

	public short GetHeight()
	{
		return this.height;
	}

	public void SetHeight(short value)
	{
		this.height = value;
	}

	public short GetWidth()
	{
		return this.width;
	}

	public void SetWidth(short value)
	{
		this.width = value;
	}

	public short GetBearingX()
	{
		return this.bearingX;
	}

	public void SetBearingX(short value)
	{
		this.bearingX = value;
	}

	public short GetBearingY()
	{
		return this.bearingY;
	}

	public void SetBearingY(short value)
	{
		this.bearingY = value;
	}

	public byte GetImageFormat()
	{
		return 1;
	}

	public byte GetBitDepth()
	{
		return this.bitDepth;
	}

	public void SetBitDepth(byte value)
	{
		this.bitDepth = value;
	}

	public byte[] GetImageData()
	{
		return this.imageData;
	}

	public void SetImageData(byte[] value)
	{
		this.imageData = value;
	}

	public override int GetSize()
	{
		// The ten bytes are the four 16-bit fields plus the format and bit-depth bytes. Null image
		// data counts as zero, so 12 data bytes give a size of 22.
		return 10 + (this.GetImageData() == null ? 0 : this.GetImageData().Length);
	}

	public override void Read(System.IO.BinaryReader reader)
	{
		this.SetHeight(reader.ReadInt16());
		this.SetWidth(reader.ReadInt16());
		this.SetBearingX(reader.ReadInt16());
		this.SetBearingY(reader.ReadInt16());
		// Any format byte other than 1 stops reading with FontFormatException before the bit depth
		// is consumed.
		if (reader.ReadByte() != this.GetImageFormat())
		{
			throw new FontFormatException(ResourceStrings.GetString(-1865296259));
		}

		this.SetBitDepth(reader.ReadByte());
		// The row stride is width times bit depth rounded up to whole 16-bit words, then expressed
		// in bytes. For example, width 10 at depth 1 gives (10 + 15) >> 4 << 1 = 2 bytes. That
		// stride is multiplied by the value returned by GetHeight.
		int count = (this.GetWidth() * (int)this.GetBitDepth() + 15 >> 4 << 1) * (int)this.GetHeight();
		// BinaryReader.ReadBytes returns fewer bytes when the stream ends early, so the image data
		// can be shorter than the computed count.
		this.SetImageData(reader.ReadBytes(count));
	}

	public override void Write(System.IO.BinaryWriter writer)
	{
		writer.Write(this.GetHeight());
		writer.Write(this.GetWidth());
		writer.Write(this.GetBearingX());
		writer.Write(this.GetBearingY());
		writer.Write(this.GetImageFormat());
		writer.Write(this.GetBitDepth());
		// Image data must be set before writing, because BinaryWriter rejects a null array.
		writer.Write(this.GetImageData());
	}

	public override void AppendDescription(StringBuilder builder)
	{
		base.AppendDescription(builder);
		builder.AppendLine(ResourceStrings.GetString(-1865296311) + this.GetHeight().ToString());
		builder.AppendLine(ResourceStrings.GetString(-1865296197) + this.GetWidth().ToString());
		builder.AppendLine(ResourceStrings.GetString(-1865296212) + this.GetBearingX().ToString());
		builder.AppendLine(ResourceStrings.GetString(-1865296228) + this.GetBearingY().ToString());
		builder.AppendLine(ResourceStrings.GetString(-1865296248) + this.GetImageFormat().ToString());
		builder.AppendLine(ResourceStrings.GetString(-1865296136) + this.GetBitDepth().ToString());
		builder.AppendLine(ResourceStrings.GetString(-1865296171) + WmfRecordRegistry.DescribeBytes(this.GetImageData()));
	}
}
