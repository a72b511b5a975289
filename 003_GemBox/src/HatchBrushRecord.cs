/*
 * Stores an eight-byte brush record made of brush style, color and hatch style, defaulting to
 * black, solid and horizontal. It reads and writes the fields in the same order.
 */
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
[Size(Size = 8)]
internal sealed class HatchBrushRecord : SerializableRecord
{
	private BrushStyle brushStyle;

	private Color color;

	private HatchStyle hatchStyle;

	public HatchBrushRecord()
	{
		SetColor(Color.Black);
		SetBrushStyle(BrushStyle.BS_SOLID);
		SetHatchStyle(HatchStyle.HS_HORIZONTAL);
	}

	public BrushStyle GetBrushStyle()
	{
		return brushStyle;
	}

	public void SetBrushStyle(BrushStyle a)
	{
		brushStyle = a;
	}

	public Color GetColor()
	{
		return color;
	}

	public void SetColor(Color a)
	{
		color = a;
	}

	public HatchStyle GetHatchStyle()
	{
		return hatchStyle;
	}

	public void SetHatchStyle(HatchStyle a)
	{
		hatchStyle = a;
	}

	public override void ReadFrom(BinaryReader a)
	{
		SetBrushStyle((BrushStyle)a.ReadUInt16());
		// Four color bytes are read, but only the first three are used, as red, green and blue.
		// FromArgb with three components sets alpha to 255, so alpha is not kept.
		byte[] array = a.ReadBytes(4);
		SetColor(Color.FromArgb(array[0], array[1], array[2]));
		SetHatchStyle((HatchStyle)a.ReadUInt16());
	}

	public override void WriteTo(BinaryWriter a)
	{
		a.Write((ushort)GetBrushStyle());
		a.Write(GetColor().R);
		a.Write(GetColor().G);
		a.Write(GetColor().B);
		// The fourth color byte is always written as zero, which keeps the record at 2 + 4 + 2 = 8
		// bytes.
		a.Write((byte)0);
		a.Write((ushort)GetHatchStyle());
	}

	public override void AppendDebugString(StringBuilder a)
	{
		base.AppendDebugString(a);
		a.AppendLine(StringTable.GetLabel(-535790518) + GetBrushStyle());
		a.AppendLine(StringTable.GetLabel(-535790466) + GetColor());
		a.AppendLine(StringTable.GetLabel(-535790496) + GetHatchStyle());
	}
}
