/*
 * Immutable stroke description, validated at construction and turned into a Stroke by
 * CreateStroke. Color and opacity are optional. When both are missing the stroke gets an empty
 * brush, and when only one is given the other comes from the StrokeContext. ToString lists only
 * the parts that differ from their defaults, and AreEqual compares every field, including whether
 * each optional value is present.
 */
using System;
using System.Globalization;
using System.Text;

internal sealed class StrokeOptions
{
	private readonly StrokeKind kind;

	private readonly bool closed;

	private readonly double width;

	private readonly ColorValue2? color;

	private readonly double? opacity;

	private readonly FontDescriptor2 effect;

	public StrokeOptions(StrokeKind kind = StrokeKind.Single, bool closed = false, double width = 1.0, ColorValue2? color = null, double? opacity = null, FontDescriptor2 effect = default(FontDescriptor2))
	{
		this.kind = kind;
		this.closed = closed;
		// Written as a negated comparison so that NaN is rejected along with zero and negative
		// widths.
		if (!(width > 0.0))
		{
			throw new ArgumentOutOfRangeException("widthMultiplier", width, "must be positive");
		}
		this.width = width;
		ColorValue2? checkedColor;
		if (!color.HasValue)
		{
			checkedColor = null;
		}
		else
		{
			// A color whose style is not simple throws ArgumentException; a missing color skips
			// this check.
			if (!color.GetValueOrDefault().GetStyle().IsSimple())
			{
				throw new ArgumentException("Line styles implying vertices are not supported", "length");
			}
			checkedColor = color;
		}
		this.color = checkedColor;
		double? checkedOpacity;
		if (!opacity.HasValue)
		{
			checkedOpacity = null;
		}
		else
		{
			// The range 0 to 1 is inclusive. As with width, NaN fails both comparisons and throws.
			if (!(opacity.GetValueOrDefault() >= 0.0) || !(opacity.GetValueOrDefault() <= 1.0))
			{
				throw new ArgumentOutOfRangeException("symbolScale", opacity, FormatHelper.FormatRange(0, 1));
			}
			checkedOpacity = opacity;
		}
		this.opacity = checkedOpacity;
		this.effect = effect;
	}

	internal Stroke CreateStroke(StrokeContext context)
	{
		Brush3 brush;
		if (!GetColor().HasValue && !GetOpacity().HasValue)
		{
			brush = Brush3.EmptyColor;
		}
		else
		{
			ColorValue2? strokeColor = GetColor();
			// Example: with a color set and opacity null, the brush uses that color at the
			// context's default opacity.
			ColorValue2 value = strokeColor.HasValue ? strokeColor.GetValueOrDefault() : context.GetDefaultColor();
			double? strokeOpacity = GetOpacity();
			brush = value.ToBrush(strokeOpacity.HasValue ? strokeOpacity.GetValueOrDefault() : context.GetDefaultOpacity(), null, 0.0);
		}
		// The pen is always flat-capped with miter joins, and the kind is converted to
		// StrokePattern by its numeric value.
		return new Stroke(new Pen(brush, GetWidth(), LineCap3.Flat, LineJoin.Miter, 10.0, GetEffect().Scale(1.0)), (StrokePattern)GetKind(), IsClosed());
	}

	public StrokeKind GetKind()
	{
		return kind;
	}

	public bool IsClosed()
	{
		return closed;
	}

	public double GetWidth()
	{
		return width;
	}

	public ColorValue2? GetColor()
	{
		return color;
	}

	public double? GetOpacity()
	{
		return opacity;
	}

	public FontDescriptor2 GetEffect()
	{
		return effect;
	}

	public override string ToString()
	{
		StringBuilder stringBuilder = StringBuilderPool.Acquire(16);
		stringBuilder.Append(GetKind());
		if (IsClosed())
		{
			stringBuilder.Append("/Scratching");
		}
		// A width of exactly 1.0, the constructor default, is left out of the text.
		if (GetWidth() != 1.0)
		{
			stringBuilder.AppendFormat(CultureInfo.InvariantCulture, "/Width(x {0:G17})", GetWidth());
		}
		if (GetColor().HasValue)
		{
			stringBuilder.AppendFormat(CultureInfo.InvariantCulture, "/Length({0:G17})", GetColor());
		}
		if (GetOpacity().HasValue)
		{
			stringBuilder.AppendFormat(CultureInfo.InvariantCulture, "/SymbolScale({0:G17})", GetOpacity());
		}
		if (GetEffect() != EmptyVector.Value)
		{
			stringBuilder.AppendFormat(CultureInfo.InvariantCulture, "/BorderTranslation ({0:G17})", GetEffect());
		}
		// The builder came from StringBuilderPool, so it is returned to the pool as the string is
		// produced.
		return StringBuilderPool.ToStringAndRelease(stringBuilder);
	}

	internal static bool AreEqual(StrokeOptions first, StrokeOptions second)
	{
		if ((object)first == second)
		{
			return true;
		}
		if (first == null || second == null)
		{
			return false;
		}
		if (first.GetKind() == second.GetKind() && first.IsClosed() == second.IsClosed() && first.GetWidth() == second.GetWidth())
		{
			ColorValue2? firstColor = first.GetColor();
			ColorValue2? secondColor = second.GetColor();
			// The nullables match only when both are empty or both hold equal values.
			if (firstColor.HasValue == secondColor.HasValue && (!firstColor.HasValue || firstColor.GetValueOrDefault() == secondColor.GetValueOrDefault()))
			{
				double? firstOpacity = first.GetOpacity();
				double? secondOpacity = second.GetOpacity();
				if (firstOpacity.GetValueOrDefault() == secondOpacity.GetValueOrDefault() && firstOpacity.HasValue == secondOpacity.HasValue)
				{
					return first.GetEffect() == second.GetEffect();
				}
			}
		}
		return false;
	}
}
