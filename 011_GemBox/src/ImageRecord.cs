/// <summary>
/// A variable-size record holding origin X, width, height, dots per unit, a marker byte, bits per
/// pixel and raw pixel rows. It reads and writes these fields in that order through BinaryReader
/// and BinaryWriter, and appends them as labelled lines for display. Reading throws FormatException
/// when the marker byte is not 1. The pixel byte count on read is derived from width, bits per
/// pixel and height.
/// </summary>
[SizeAttribute(SizeIsVariable = true)]
internal sealed class ImageRecord : WmfRecordBase2 {
	private short originX;
	private short width;
	private short height;
	private short dotsPerUnit;
	private byte bitsPerPixel;
	private byte[] pixelData;
	public ImageRecord() {
	}
	public short GetOriginX() {
		return originX;
	}
	public void SetOriginX(short value) {
		originX = value;
	}
	public short GetWidth() {
		return width;
	}
	public void SetWidth(short value) {
		width = value;
	}
	public short GetHeight() {
		return height;
	}
	public void SetHeight(short value) {
		height = value;
	}
	public short GetDotsPerUnit() {
		return dotsPerUnit;
	}
	public void SetDotsPerUnit(short value) {
		dotsPerUnit = value;
	}
	public byte GetExpectedMarker() {
		return 0x01;
	}
	public byte GetBitsPerPixel() {
		return bitsPerPixel;
	}
	public void SetBitsPerPixel(byte value) {
		bitsPerPixel = value;
	}
	public byte[] GetPixelData() {
		return pixelData;
	}
	public void SetPixelData(byte[] value) {
		pixelData = value;
	}
	public override int GetSize() {
		// 10 is four shorts (8 bytes) plus the marker byte and the bits-per-pixel byte. Null pixel
		// data counts as 0.
		return 10 + (GetPixelData() != null ? GetPixelData().Length : 0);
	}
	public override void __n3feeae33f01038b13b820d0b(System.IO.BinaryReader reader) {
		SetOriginX(reader.ReadInt16());
		SetWidth(reader.ReadInt16());
		SetHeight(reader.ReadInt16());
		SetDotsPerUnit(reader.ReadInt16());
		if (reader.ReadByte() != GetExpectedMarker()) {
			throw new FormatException(StringTable.bvwc(-1060893851));
		}
		SetBitsPerPixel(reader.ReadByte());
		// Each row is rounded up to whole 16-bit words: (width*bpp + 15) >> 4 words, << 1 bytes,
		// times height. For example, width 10 at 1 bpp gives (10 + 15) >> 4 = 1 word = 2 bytes,
		// and height 3 gives 6 bytes. ReadBytes returns fewer bytes if the stream ends early.
		int dataLength = (GetWidth() * GetBitsPerPixel() + 15 >> 4 << 1) * GetHeight();
		SetPixelData(reader.ReadBytes(dataLength));
	}
	public override void __n4566adbcecd4dc6d93a4fb75(System.IO.BinaryWriter writer) {
		writer.Write(GetOriginX());
		writer.Write(GetWidth());
		writer.Write(GetHeight());
		writer.Write(GetDotsPerUnit());
		writer.Write(GetExpectedMarker());
		writer.Write(GetBitsPerPixel());
		// Pixel data must be set before writing, because BinaryWriter.Write throws on a null
		// array.
		writer.Write(GetPixelData());
	}
	public override void AppendDetails(System.Text.StringBuilder builder) {
		base.AppendDetails(builder);
		builder.AppendLine(StringTable.bvwc(-1060893871) + GetOriginX().ToString());
		builder.AppendLine(StringTable.bvwc(-1060893529) + GetWidth().ToString());
		builder.AppendLine(StringTable.bvwc(-1060893514) + GetHeight().ToString());
		builder.AppendLine(StringTable.bvwc(-1060893562) + GetDotsPerUnit().ToString());
		builder.AppendLine(StringTable.bvwc(-1060893550) + GetExpectedMarker().ToString());
		builder.AppendLine(StringTable.bvwc(-1060893470) + GetBitsPerPixel().ToString());
		builder.AppendLine(StringTable.bvwc(-1060893491) + HexEncoder.rxf(GetPixelData()));
	}
}
