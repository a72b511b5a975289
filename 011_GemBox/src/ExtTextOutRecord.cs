/*
 * Holds one WMF text-output record: a reference point, a string length, option flags, an optional
 * clip rectangle, the text and optional per-glyph spacing bytes. Read parses these in stream
 * order, and Write emits the same order after recomputing the record size and writing the base
 * header. The text is converted with HexEncoder's encoding in both directions. Play shapes the
 * text with the visitor's font and size, and picks the direction from TA_RTLREADING. It then sets
 * the baseline and horizontal offset from the text-align flags, replaces advances with the spacing
 * bytes and draws the glyph run on the visitor's canvas.
 */
using System;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml.Schema;
using SkiaSharp;

[External.Wmf.WmfRecord(Type = WmfRecordType.META_EXTTEXTOUT, SizeIsVariable = true)]
internal sealed class ExtTextOutRecord : WmfRecordBase
{
	private short x;

	private short y;

	private short stringLength;

	private ExtTextOutOptions options;

	private RecordHeader2 clipRectangle;

	private string text;

	private byte[] spacing;

	public ExtTextOutRecord()
	{
	}

	public short GetX()
	{
		return x;
	}

	public void SetX(short value)
	{
		x = value;
	}

	public short GetY()
	{
		return y;
	}

	public void SetY(short value)
	{
		y = value;
	}

	public short GetStringLength()
	{
		return stringLength;
	}

	public void SetStringLength(short value)
	{
		stringLength = value;
	}

	public ExtTextOutOptions GetOptions()
	{
		return options;
	}

	public void SetOptions(ExtTextOutOptions value)
	{
		options = value;
	}

	public RecordHeader2 GetClipRectangle()
	{
		return clipRectangle;
	}

	public void SetClipRectangle(RecordHeader2 value)
	{
		clipRectangle = value;
	}

	public string GetText()
	{
		return text;
	}

	public void SetText(string value)
	{
		text = value;
	}

	public byte[] Spacing
	{
		get
		{
			return spacing;
		}
		set
		{
			spacing = value;
		}
	}

	protected Encoding GetTextEncoding()
	{
		return HexEncoder.GetEncoding();
	}

	public static ExtTextOutRecord Create(string text, ShortPoint position, ExtTextOutOptions options, byte[] spacing)
	{
		ExtTextOutRecord record = new ExtTextOutRecord();
		record.SetY(position.GetX());
		record.SetX(position.GetY());
		record.SetStringLength((short)text.Length);
		record.SetText(text);
		record.SetOptions(options);
		record.Spacing = spacing;
		return record;
	}

	public override void Read(BinaryReader br)
	{
		int num = (int)br.BaseStream.Position;
		SetX(br.ReadInt16());
		SetY(br.ReadInt16());
		SetStringLength(br.ReadInt16());
		SetOptions((ExtTextOutOptions)br.ReadUInt16());
		// The clip rectangle is present in the stream only when ETO_OPAQUE or ETO_CLIPPED is set;
		// otherwise the field keeps its prior value, which is null for a new record.
		if ((GetOptions() & (ExtTextOutOptions.ETO_OPAQUE | ExtTextOutOptions.ETO_CLIPPED)) != 0)
		{
			SetClipRectangle(new RecordHeader2());
			GetClipRectangle().Read(br);
		}
		if (GetStringLength() > 0)
		{
			byte[] bytes = br.ReadBytes((int)GetStringLength());
			SetText(GetTextEncoding().GetString(bytes));
		}
		// Bytes left in the record after the fields read so far, taking 6 as the header size that
		// Write also counts. Example: size 24, no rectangle and 5 text bytes give 24 - 13 - 6 = 5,
		// which equals the string length, so 5 spacing bytes are read. Any other remainder leaves
		// Spacing as it was.
		int num2 = (int)GetSize() - (int)br.BaseStream.Position + num - 6;
		if (num2 == GetStringLength())
		{
			Spacing = br.ReadBytes(num2);
		}
	}

	public override void Write(BinaryWriter bw)
	{
		int num = ((Spacing != null) ? Spacing.Length : 0);
		byte[] bytes = GetTextEncoding().GetBytes(GetText() ?? string.Empty);
		// 22 bytes cover the fixed fields plus the header and the clip rectangle; 14 when no
		// rectangle is written.
		SetSize((uint)((((GetOptions() & (ExtTextOutOptions.ETO_OPAQUE | ExtTextOutOptions.ETO_CLIPPED)) != 0) ? 22 : 14) + bytes.Length + num));
		base.Write(bw);
		bw.Write(GetX());
		bw.Write(GetY());
		// A stored positive length is written even if it differs from the encoded byte count; only
		// a zero or negative length is replaced by the byte count.
		bw.Write((GetStringLength() > 0) ? GetStringLength() : ((short)bytes.Length));
		bw.Write((ushort)GetOptions());
		if ((GetOptions() & (ExtTextOutOptions.ETO_OPAQUE | ExtTextOutOptions.ETO_CLIPPED)) != 0)
		{
			GetClipRectangle().Write(bw);
		}
		bw.Write(bytes);
		if (Spacing != null && num > 0)
		{
			bw.Write(Spacing);
		}
	}

	protected override void AppendDetails(StringBuilder buffer)
	{
		base.AppendDetails(buffer);
		buffer.AppendLine(StringTable.GetString(-1060895212) + GetX().ToString());
		buffer.AppendLine(StringTable.GetString(-1060895122) + GetY().ToString());
		buffer.AppendLine(StringTable.GetString(-1060895136) + GetStringLength().ToString());
		buffer.AppendLine(StringTable.GetString(-1060895155) + GetOptions().ToString());
		buffer.AppendLine(StringTable.GetString(-1060895140));
		// Null-conditional because the rectangle exists only when one of the two clip/opaque flags
		// was set.
		GetClipRectangle()?.AppendDetails(buffer);
		buffer.AppendLine(StringTable.GetString(-1060894802) + GetText());
	}

	public override void Play(RecordVisitor context)
	{
		string value = GetText();
		// Nothing is drawn for null, empty or whitespace text, or when neither the current font
		// nor the default font is available.
		if (string.IsNullOrWhiteSpace(value))
		{
			return;
		}
		TextDirection3 direction = ((context.GetTextAlign() & TextAlignModes.TA_RTLREADING) == 0) ? TextDirection3.LeftToRight : TextDirection3.RightToLeft;
		FontFace font = context.Font;
		if (font == null)
		{
			font = context.GetDefaultFont();
		}
		if (font == null)
		{
			return;
		}
		GlyphPositions glyphs = context.GetShaper().Shape(value, font, context.GetFontSize(), direction, CultureKey.GetCurrent());
		double num = font.GetScale();
		double ascent;
		double height = glyphs.Font.GetMetrics().GetLineMetrics(context.GetCanvas().Resolution, out ascent);
		double num3;
		// Offset from the reference point to the baseline: 0 for TA_BASELINE, ascent - height for
		// TA_BOTTOM, and ascent otherwise. With ascent 12 and height 16 these are 0, -4 and 12.
		if ((context.GetTextAlign() & TextAlignModes.TA_BASELINE) == TextAlignModes.TA_BASELINE)
		{
			num3 = 0d;
		}
		else if ((context.GetTextAlign() & TextAlignModes.TA_BOTTOM) == TextAlignModes.TA_BOTTOM)
		{
			num3 = ascent - height;
		}
		else
		{
			num3 = ascent;
		}
		if (Spacing != null)
		{
			// Each spacing byte replaces the scaled advance of its glyph. Spacing bytes beyond the
			// glyph count are ignored.
			for (int i = 0; i < Math.Min(Spacing.Length, glyphs.GetAdvances().Count); i++)
			{
				// Advance converted to output units. For example, an advance of 500 at scale 0.02
				// is 10, so a spacing byte of 12 adjusts glyph i by +2.
				double num4 = glyphs.GetAdvances()[i] * num;
				byte b = Spacing[i];
				glyphs.AdjustAdvance(i, 1, b - num4);
			}
		}
		Vector2 position = new Vector2((float)GetY(), GetX() + (float)num3);
		// Centred text shifts left by half the shaped width and right-aligned text by the whole
		// width; left alignment leaves the position unchanged.
		if ((context.GetTextAlign() & TextAlignModes.TA_CENTER) == TextAlignModes.TA_CENTER)
		{
			position.X -= (float)glyphs.GetWidth() / 2f;
		}
		else if ((context.GetTextAlign() & TextAlignModes.TA_RIGHT) == TextAlignModes.TA_RIGHT)
		{
			position.X -= (float)glyphs.GetWidth();
		}
		context.GetCanvas().DrawGlyphRun(glyphs, position);
	}
}
