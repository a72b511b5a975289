/*
 * Reads, writes and replays a WMF brush-creation record holding a style, an RGB color and a hatch.
 * Read and Write use the same field order, so the three color bytes round-trip, but alpha is
 * forced to opaque on read and never written. WriteTo hands the color to the player's object
 * table.
 */
using System;
using System.IO;
using System.Text;
using External.Wmf;

[WmfRecord(Type = WmfRecordType.META_CREATEBRUSHINDIRECT, Size = 7u)]
internal sealed class CreateBrushIndirectRecord : WmfRecord2
{
	private BrushStyle brushStyle;

	private Brush3 color;

	private HatchStyle hatch;

	/// <summary>
	/// Defaults apply when the record is built rather than read: solid style, default color,
	/// horizontal hatch.
	/// </summary>
	public CreateBrushIndirectRecord()
	{
		SetColor(BorderColor.Default);
		SetBrushStyle(BrushStyle.BS_SOLID);
		SetHatch(HatchStyle.HS_HORIZONTAL);
	}

	public BrushStyle GetBrushStyle()
	{
		return brushStyle;
	}

	public void SetBrushStyle(BrushStyle value)
	{
		brushStyle = value;
	}

	public Brush3 GetColor()
	{
		return color;
	}

	public void SetColor(Brush3 value)
	{
		color = value;
	}

	public HatchStyle GetHatch()
	{
		return hatch;
	}

	public void SetHatch(HatchStyle value)
	{
		hatch = value;
	}

	public override void Read(BinaryReader reader)
	{
		SetBrushStyle((BrushStyle)reader.ReadUInt16());
		// The color takes four bytes; the first three become the color components and the fourth
		// is ignored.
		byte[] array = reader.ReadBytes(4);
		SetColor(new Brush3(byte.MaxValue, array[0], array[1], array[2]));
		SetHatch((HatchStyle)reader.ReadUInt16());
	}

	public override void Write(BinaryWriter writer)
	{
		base.Write(writer);
		writer.Write((ushort)GetBrushStyle());
		GetColor().GetComponents(out var _, out var r, out var g, out var b);
		writer.Write(r);
		writer.Write(g);
		writer.Write(b);
		writer.Write((byte)0);
		writer.Write((ushort)GetHatch());
	}

	protected override void Describe(StringBuilder builder)
	{
		base.Describe(builder);
		builder.AppendLine(StringTable.GetLabel(-535788560) + GetBrushStyle());
		builder.AppendLine(StringTable.GetLabel(-535788573) + GetColor());
		builder.AppendLine(StringTable.GetLabel(-535788780) + GetHatch());
	}

	public override void WriteTo(MetafilePlayer document)
	{
		// A null-style brush is registered as the empty color, whatever color bytes the record
		// carries.
		Brush3 brushColor = GetBrushStyle() == BrushStyle.BS_NULL ? Brush3.EmptyColor : GetColor();
		document.AddObject(brushColor);
	}
}
