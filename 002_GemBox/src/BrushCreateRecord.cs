#nullable enable

#region Using Directives

using System;
using System.IO;
using External.Wmf;

#endregion

/// <summary>
/// Specifies the <see cref="WmfRecordType.META_CREATEBRUSHINDIRECT"/> WMF record.
/// </summary>
[WmfRecord(Type = WmfRecordType.META_CREATEBRUSHINDIRECT, Size = 0x7)]
internal sealed class BrushCreateRecord : WmfRecord2
{
	private Style m_style;
	private Brush4 m_colorRef;
	private HatchStyle m_hatchStyle;
	
	/// <summary>
	/// The defaults are a solid black brush. The hatch value only matters for hatched styles.
	/// </summary>
	public BrushCreateRecord()
	{
		this.SetColor(PresetColors.Black);
		this.SetBrushStyle(Style.BS_SOLID);
		this.SetHatchStyle(HatchStyle.HS_HORIZONTAL);
	}

	/// <remarks>
	/// 
	/// Defines the brush style. These MUST be a value in 
	/// <see cref="Style"/> enumeration.
	/// 
	/// </remarks>
	public Style GetBrushStyle()
	{
		return m_style;
	}

	public void SetBrushStyle(Style value)
	{
		m_style = value;
	}

	/// <remarks>
	/// 
	/// A <see cref="Brush4"/> object that defines the logical color for the brush. The interpretation 
	/// of the logical color depends on the value of style.
	/// 
	/// </remarks>
	public Brush4 GetColor()
	{
		return m_colorRef;
	}

	public void SetColor(Brush4 value)
	{
		m_colorRef = value;
	}

	/// <remarks>
	/// 
	/// Defines the brush pattern as a 
	/// value in <see cref="HatchStyle"/> enumeration.
	/// 
	/// </remarks>
	public HatchStyle GetHatchStyle()
	{
		return m_hatchStyle;
	}

	public void SetHatchStyle(HatchStyle value)
	{
		m_hatchStyle = value;
	}

	public override void Read(BinaryReader reader)
	{
		this.SetBrushStyle((Style)reader.ReadUInt16());
		// The color reference is four bytes, and the fourth, reserved byte is ignored.
		var ColorRefReserved = reader.ReadBytes(4);
		// Alpha is forced to 0xff because the record format has no opacity.
		this.SetColor(new Brush4(0xff, ColorRefReserved[0], ColorRefReserved[1], ColorRefReserved[2]));
		this.SetHatchStyle((HatchStyle)reader.ReadUInt16());
	}

	/// <summary>
	/// The base header is written first. Read does not consume it, so the caller must have read the
	/// header already.
	/// </summary>
	public override void Write(BinaryWriter writer)
	{
		base.Write(writer);
			
		writer.Write((ushort)GetBrushStyle());

		// Opacity is dropped on write, so a round trip always yields an opaque color.
		this.GetColor().GetOpacityRgb(out Byte opacity, out Byte red, out Byte green, out Byte blue);
		writer.Write(red);
		writer.Write(green);
		writer.Write(blue);

		// The reserved fourth byte of the color reference is always written as 0.
		writer.Write((Byte)0);

		writer.Write((UInt16)GetHatchStyle());
	}

	protected override void AppendDescription(System.Text.StringBuilder sb)
	{
		base.AppendDescription(sb);

		sb.AppendLine(ResourceStrings.ResolveString(1898316474) + this.GetBrushStyle().ToString());
		sb.AppendLine(ResourceStrings.ResolveString(1898316453) + this.GetColor().ToString());
		sb.AppendLine(ResourceStrings.ResolveString(1898316502) + this.GetHatchStyle().ToString());
	}

	public override void Play(DrawingContext2 ctx)
	{
		Brush4 brush;

		// BS_NULL yields the null brush whatever color is stored.
		if (GetBrushStyle() == Style.BS_NULL)
		{
			brush = Brush4.NullBrush;
		}
		else
		{
			brush = this.GetColor();
		}

		ctx.AddResource(brush);
	}
}
