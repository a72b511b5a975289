/*
 * Immutable text paint settings that Draw applies to a target. Font and size are always applied; a
 * fully transparent color then gets no paint. Otherwise it sets the fill color, opacity and color
 * profile, plus matching stroke settings for stroked text.
 */
using System;
using System.Diagnostics;

internal readonly struct TextRenderStyle : IEquatable<TextRenderStyle>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly FontObject font;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double size;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ColorValue2 color;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool stroke;

	internal TextRenderStyle(FontObject font, double size, ColorValue2 color, bool stroke)
	{
		this.font = font;
		this.size = size;
		this.color = color;
		this.stroke = stroke;
	}

	internal void Draw(CacheItem target)
	{
		ColorFactory.brhu(target, font, size, false);
		double opacity = color.aykf();
		// Exactly zero opacity sets the None paint operator and skips every color setting.
		if (opacity == 0.0)
		{
			ColorFactory.brhv(target, PaintOperator.None, false);
			return;
		}
		ColorValue4 value = TypeConversions.ToColorWithProfile(color, out Operand profile);
		// The same converted color serves the fill and, when stroking, the stroke.
		ColorFactory.brhc(target, value, false);
		ColorFactory.brhd(target, opacity, false);
		ColorFactory.brih(target, profile, false);
		if (stroke)
		{
			ColorFactory.brhv(target, PaintOperator.FillStroke, false);
			ColorFactory.brhh(target, value, false);
			ColorFactory.brho(target, opacity, false);
			// Stroke width scales with font size: size 12 gives 0.24.
			ColorFactory.brhi(target, 0.02 * size, false);
		}
		else
		{
			ColorFactory.brhv(target, PaintOperator.Fill, false);
		}
	}

	public override bool Equals(object obj)
	{
		if (obj is TextRenderStyle)
		{
			TextRenderStyle other = (TextRenderStyle)obj;
			return Equals(other);
		}
		return false;
	}

	public bool Equals(TextRenderStyle other)
	{
		// Font is compared by reference and size by exact double equality.
		return (object)font == other.font && size == other.size && color == other.color && stroke == other.stroke;
	}

	public override string ToString()
	{
		return string.Format(null, ResourceStrings.GetString(-1864711634), font.arjj(), size, color, stroke);
	}
}
