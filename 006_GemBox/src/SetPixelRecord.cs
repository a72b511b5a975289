/*
 * Models a metafile set-pixel record that holds one colour and one 16-bit point. ReadFrom and
 * WriteTo use the same 8-byte payload layout, and AppendDetails adds labelled lines for a text
 * dump.
 */
using System;
using System.Text;
using System.IO;
using System.Drawing;
using External.Wmf;

[WmfRecord(Type = MetafileRecordType.META_SETPIXEL, Size = 7u)]
internal sealed class SetPixelRecord : WmfRecord2
{
	private Color color;
	private short x;
	private short y;

	public Color GetColor()
	{
		return this.color;
	}

	public void SetColor(Color value)
	{
		this.color = value;
	}

	public short GetX()
	{
		return this.x;
	}

	public void SetX(short value)
	{
		this.x = value;
	}

	public short GetY()
	{
		return this.y;
	}

	public void SetY(short value)
	{
		this.y = value;
	}

	/// <summary>
	/// Reads the payload that follows the header. The four colour bytes are taken as red, green and
	/// blue plus a fourth byte that is ignored, then X and Y are read as little-endian 16-bit
	/// values.
	/// </summary>
	public override void ReadFrom(BinaryReader reader)
	{
		var bytes = reader.ReadBytes(4);
		this.SetColor(Color.FromArgb(bytes[0], bytes[1], bytes[2]));
		this.SetX(reader.ReadInt16());
		this.SetY(reader.ReadInt16());
	}

	/// <summary>
	/// The base call writes the header first. The fourth colour byte is always written as zero, so
	/// alpha is never stored.
	/// </summary>
	public override void WriteTo(BinaryWriter writer)
	{
		base.WriteTo(writer);

		writer.Write(this.GetColor().R);
		writer.Write(this.GetColor().G);
		writer.Write(this.GetColor().B);
		writer.Write((byte)0);
		writer.Write(this.GetX());
		writer.Write(this.GetY());
	}

	protected override void AppendDetails(StringBuilder builder)
	{
		base.AppendDetails(builder);

		builder.AppendLine(ResourceStrings.GetString(-1865298242) + this.GetColor().ToString());
		builder.AppendLine(ResourceStrings.GetString(-1865301234) + this.GetX().ToString());
		builder.AppendLine(ResourceStrings.GetString(-1865301132) + this.GetY().ToString());
	}
}
