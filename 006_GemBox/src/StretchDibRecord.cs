/*
 * Holds one stretch-bitmap metafile record: a raster operation, a colour-usage value, source and
 * destination rectangles as 16-bit values, and an optional bitmap. WriteTo sets the record length,
 * lets the base class write first, then writes the fields in a fixed binary order followed by the
 * bitmap. AppendDetails prints the same fields as text, in the same order.
 */
using System;
using System.IO;
using System.Text;
using External.Wmf;
using GemBox.Document;

[WmfRecord(Type = MetafileRecordType.META_STRETCHDIB, SizeIsVariable = true)]
internal sealed class StretchDibRecord : WmfRecord2
{
	private RasterOperation rasterOperation;
	public RasterOperation GetRasterOperation() => rasterOperation;
	public void SetRasterOperation(RasterOperation value) => rasterOperation = value;

	private BrushHatch colorUsage;
	public BrushHatch GetColorUsage() => colorUsage;
	public void SetColorUsage(BrushHatch value) => colorUsage = value;

	private short srcHeight;
	public short GetSrcHeight() => srcHeight;
	public void SetSrcHeight(short value) => srcHeight = value;

	private short srcWidth;
	public short GetSrcWidth() => srcWidth;
	public void SetSrcWidth(short value) => srcWidth = value;

	private short srcY;
	public short GetSrcY() => srcY;
	public void SetSrcY(short value) => srcY = value;

	private short srcX;
	public short GetSrcX() => srcX;
	public void SetSrcX(short value) => srcX = value;

	private short destHeight;
	public short GetDestHeight() => destHeight;
	public void SetDestHeight(short value) => destHeight = value;

	private short destWidth;
	public short GetDestWidth() => destWidth;
	public void SetDestWidth(short value) => destWidth = value;

	private short destY;
	public short GetDestY() => destY;
	public void SetDestY(short value) => destY = value;

	private short destX;
	public short GetDestX() => destX;
	public void SetDestX(short value) => destX = value;

	private BitmapImage bitmapData;
	public BitmapImage GetBitmapData() => bitmapData;
	public void SetBitmapData(BitmapImage value) => bitmapData = value;

	/// <summary>
	/// The length is 28 plus the bitmap size, with 0 added when no bitmap is set; a bitmap of size
	/// 1000 gives 1028. The length is set before base.WriteTo is called. The fields written here
	/// take 22 bytes: a 4-byte operation, a 2-byte usage and eight 2-byte values.
	/// </summary>
	public override void WriteTo(BinaryWriter writer)
	{
		SetByteLength((uint)(28 + (GetBitmapData() == null ? 0 : GetBitmapData().GetSize())));

		base.WriteTo(writer);

		writer.Write((uint)GetRasterOperation());
		writer.Write((ushort)GetColorUsage());
		// Each rectangle is written as height, width, Y, X, so reordering these writes changes the
		// binary layout of the record.
		writer.Write(GetSrcHeight());
		writer.Write(GetSrcWidth());
		writer.Write(GetSrcY());
		writer.Write(GetSrcX());
		writer.Write(GetDestHeight());
		writer.Write(GetDestWidth());
		writer.Write(GetDestY());
		writer.Write(GetDestX());
		BinaryWriterExtensions.WriteItem(writer, GetBitmapData());
	}

	/// <summary>
	/// Appends the base details first, then one labelled line per field in WriteTo order. A heading
	/// line follows, and the bitmap's description is added only when a bitmap is set.
	/// </summary>
	protected override void AppendDetails(StringBuilder builder)
	{
		base.AppendDetails(builder);
		builder.AppendLine(ResourceStrings.GetString(-1865298002) + GetRasterOperation().ToString());
		builder.AppendLine(ResourceStrings.GetString(-1865298806) + GetColorUsage().ToString());
		builder.AppendLine(ResourceStrings.GetString(-1865298713) + GetSrcHeight().ToString());
		builder.AppendLine(ResourceStrings.GetString(-1865298731) + GetSrcWidth().ToString());
		builder.AppendLine(ResourceStrings.GetString(-1865298042) + GetSrcY().ToString());
		builder.AppendLine(ResourceStrings.GetString(-1865298039) + GetSrcX().ToString());
		builder.AppendLine(ResourceStrings.GetString(-1865298748) + GetDestHeight().ToString());
		builder.AppendLine(ResourceStrings.GetString(-1865301199) + GetDestWidth().ToString());
		builder.AppendLine(ResourceStrings.GetString(-1865297953) + GetDestY().ToString());
		builder.AppendLine(ResourceStrings.GetString(-1865297983) + GetDestX().ToString());
		builder.AppendLine(ResourceStrings.GetString(-1865301810));
		GetBitmapData()?.AppendDescription(builder);
	}
}
