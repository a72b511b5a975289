using System;
using System.Diagnostics;
using System.Globalization;
using System.Text;

namespace GemBox.Pdf.Content;

/// <summary>
/// Defines a text decoration.
/// </summary>
public sealed class PdfTextDecoration
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfTextDecorationStyle style;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool wordsOnly;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double thickness;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfColor? color;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double? opacity;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfLineDashPattern dashPattern;

	/// <summary>
	/// Initializes a new instance of the <see cref="PdfTextDecoration"/> class.
	/// </summary>
	/// <param name="style">The style of the text decoration.</param>
	/// <param name="wordsOnly">A value indicating whether to draw the decoration for words.</param>
	/// <param name="thickness">The thickness of the text decoration.</param>
	/// <param name="color">The color of the text decoration. When not specified, the foreground color of the text content is used.</param>
	/// <param name="opacity">The opacity of the text decoration. When not specified, the opacity of the text content is used.</param>
	/// <param name="dashPattern">The dash pattern of the text decoration.</param>
	/// <exception cref="ArgumentException"><paramref name="color" /> is specified and is not of type RGB, CMYK or Gray.</exception>
	/// <exception cref="ArgumentOutOfRangeException">
	/// <paramref name="thickness" /> is less than or equal to 0.
	/// -or-
	/// <paramref name="opacity" /> is not between 0 and 1.
	/// </exception>
	public PdfTextDecoration(PdfTextDecorationStyle style = PdfTextDecorationStyle.Single, bool wordsOnly = false, double thickness = 1.0, PdfColor? color = null, double? opacity = null, PdfLineDashPattern dashPattern = default(PdfLineDashPattern))
	{
		this.style = style;
		this.wordsOnly = wordsOnly;
		// Written as !(x > 0) so NaN is rejected together with zero and negative values.
		if (!(thickness > 0.0))
		{
			throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898137174), thickness, ResourceStrings.ResolveString(1898141178));
		}
		this.thickness = thickness;
		// Only device color spaces are accepted.
		this.color = ((color.HasValue && !color.GetValueOrDefault().Space.IsDevice()) ? throw new ArgumentException(ResourceStrings.ResolveString(1898140600), ResourceStrings.ResolveString(1898137161)) : color);
		// The null check lets an unset opacity pass; a set value must lie in 0 to 1 inclusive, and
		// NaN fails the range test.
		this.opacity = ((opacity.HasValue && !(opacity >= 0.0 && opacity <= 1.0)) ? throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898137212), opacity, FormatHelpers.FormatPairValues(0, 1)) : opacity);
		this.dashPattern = dashPattern;
	}

	/// <summary>
	/// When neither color nor opacity is set, an empty brush is passed; otherwise missing parts
	/// fall back to the text's color and opacity.
	/// </summary>
	internal DecorationLine CreateDecoration(PdfFormattedText text)
	{
		return new DecorationLine(new Stroke((Color.HasValue || Opacity.HasValue) ? Color.GetValueOrDefault(text.Color).ToBrush(Opacity ?? text.Opacity, null, 0.0) : Brush4.Empty, Thickness, StrokeCap.Flat, StrokeJoin.Miter, 10.0, DashPattern.Scale(1.0)), (DecorationKind)Style, WordsOnly);
	}

	/// <summary>
	/// Gets the style of the text decoration.
	/// </summary>
	public PdfTextDecorationStyle Style => style;

	/// <summary>
	/// Gets a value indicating whether to draw the decoration for words.
	/// </summary>
	public bool WordsOnly => wordsOnly;

	/// <summary>
	/// Gets the thickness of the text decoration.
	/// </summary>
	public double Thickness => thickness;

	/// <summary>
	/// Gets the color of the text decoration.
	/// </summary>
	public PdfColor? Color => color;

	/// <summary>
	/// Gets the opacity of the text decoration.
	/// </summary>
	public double? Opacity => opacity;

	/// <summary>
	/// Gets the dash pattern of the text decoration.
	/// </summary>
	public PdfLineDashPattern DashPattern => dashPattern;

	/// <summary>
	/// Returns a string that represents the current <see cref="PdfTextDecoration"/>.
	/// </summary>
	/// <returns>A string that represents the current <see cref="PdfTextDecoration"/>.</returns>
	public override string ToString()
	{
		StringBuilder stringBuilder = StringBuilderPool.Acquire(16);
		stringBuilder.Append(Style);
		if (WordsOnly)
		{
			stringBuilder.Append(ResourceStrings.ResolveString(1898137207));
		}
		// Defaults are left out of the output, so only differences from a plain single decoration
		// are shown.
		if (Thickness != 1.0)
		{
			stringBuilder.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898137240), Thickness);
		}
		if (Color.HasValue)
		{
			stringBuilder.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898137216), Color);
		}
		if (Opacity.HasValue)
		{
			stringBuilder.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898137260), Opacity);
		}
		if (DashPattern != PdfLineDashPatterns.Solid)
		{
			stringBuilder.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898137306), DashPattern);
		}
		return StringBuilderPool.ToStringAndRelease(stringBuilder);
	}

	/// <summary>
	/// Two nulls compare equal; one null compares unequal.
	/// </summary>
	internal static bool AreEqual(PdfTextDecoration left, PdfTextDecoration right)
	{
		if ((object)left == right)
		{
			return true;
		}
		if (left == null || right == null)
		{
			return false;
		}
		if (left.Style == right.Style && left.WordsOnly == right.WordsOnly && left.Thickness == right.Thickness)
		{
			PdfColor? color = left.Color;
			PdfColor? color2 = right.Color;
			// Nullable opacity equality is true when both are null or both hold the same value.
			if ((color.HasValue == color2.HasValue && (!color.HasValue || color.GetValueOrDefault() == color2.GetValueOrDefault())) && left.Opacity == right.Opacity)
			{
				return left.DashPattern == right.DashPattern;
			}
		}
		return false;
	}
}
