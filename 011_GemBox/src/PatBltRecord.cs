/*
 * Represents a WMF META_PATBLT record: a 32-bit raster operation followed by four 16-bit values
 * for height, width, top and left, each kept in a field with plain accessors. The read method
 * fills the fields from a BinaryReader in that order. The write method emits them in the same
 * order after the base class writes. AppendFields adds one labelled line per field for text
 * output.
 */
using System;
using System.IO;
using System.Text;
using External.Wmf;

/// <summary>
/// Size 9 counts 16-bit words: 3 for the WMF record header, 2 for the raster operation and 1 for
/// each of the four shorts.
/// </summary>
[WmfRecord(Type = WmfRecordType.META_PATBLT, Size = 9u)]
internal sealed class PatBltRecord : WmfRecordBase
{
	private RasterOperation2 rasterOperation;
	private short height;
	private short width;
	private short top;
	private short left;
	public PatBltRecord() : base()
	{
	}
	public RasterOperation2 GetRasterOperation() { return this.rasterOperation; }
	public void SetRasterOperation(RasterOperation2 value) { this.rasterOperation = value; }
	public short GetHeight() { return this.height; }
	public void SetHeight(short value) { this.height = value; }
	public short GetWidth() { return this.width; }
	public void SetWidth(short value) { this.width = value; }
	public short GetTop() { return this.top; }
	public void SetTop(short value) { this.top = value; }
	public short GetLeft() { return this.left; }
	public void SetLeft(short value) { this.left = value; }
	public override void __n3feeae33f01038b13b820d0b(BinaryReader reader)
	{
		// This order must match the write method below; swapping two reads would put height into
		// width, and so on.
		this.SetRasterOperation((RasterOperation2)(int)reader.ReadUInt32());
		this.SetHeight((short)reader.ReadInt16());
		this.SetWidth((short)reader.ReadInt16());
		this.SetTop((short)reader.ReadInt16());
		this.SetLeft((short)reader.ReadInt16());
	}
	public override void __n4566adbcecd4dc6d93a4fb75(BinaryWriter writer)
	{
		// The base writes first, so the fields follow whatever it emits.
		base.__n4566adbcecd4dc6d93a4fb75(writer);
		writer.Write((uint)(int)this.GetRasterOperation());
		writer.Write((short)this.GetHeight());
		writer.Write((short)this.GetWidth());
		writer.Write((short)this.GetTop());
		writer.Write((short)this.GetLeft());
	}
	protected override void AppendFields(System.Text.StringBuilder builder)
	{
		// The field lines come after the base class's lines, in stream order.
		base.AppendFields(builder);
		builder.AppendLine((string)StringTable.bvwc(-1060895820) + (string)this.GetRasterOperation().ToString());
		builder.AppendLine((string)StringTable.bvwc(-1060895770) + (string)this.GetHeight().ToString());
		builder.AppendLine((string)StringTable.bvwc(-1060895755) + (string)this.GetWidth().ToString());
		builder.AppendLine((string)StringTable.bvwc(-1060890526) + (string)this.GetTop().ToString());
		builder.AppendLine((string)StringTable.bvwc(-1060890512) + (string)this.GetLeft().ToString());
	}
}
