/*
 * Computes glyph rectangles and on-page glyph quads for text drawn in a given text format. Create
 * picks the calculator from the font. A null calculator is used when there is no font, when
 * calculation is off, or for a vertical simple font; it returns empty rectangles. Otherwise a
 * simple-font calculator reads the Widths array, and a composite calculator reads the descendant
 * font's widths and heights. Calculate returns a rectangle in glyph units (thousandths of the font
 * size) and can cache it per id. GetBounds scales that rectangle by the font size, applies rise
 * and the text transform, and returns the four corners.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace GemBox.Pdf.Content.Text.Calculators;

using Objects;

internal abstract class PdfDisplacementCalculator
{
	public bool IsVertical { get; }

	public double SpaceDisplacement { get; }

	public static PdfDisplacementCalculator Create(PdfTextFormatData textFormat, bool calculateDisplacements)
	{
		PdfBasicFont? font = textFormat.Font;
		if (font == null || !calculateDisplacements)
			return new PdfNullDisplacementCalculator(textFormat);

		if (font.IsSimple)
		{
			PdfSimpleFont simpleFont = (PdfSimpleFont) font;

			if (simpleFont.IsVerticalWritingMode)
				return new PdfNullDisplacementCalculator(textFormat);

			return new PdfSimpleFontDisplacementCalculator(simpleFont, textFormat);
		}
		else
			return new PdfCompositeFontDisplacementCalculator((PdfType0Font) font, textFormat);
	}

	protected PdfDisplacementCalculator(PdfTextFormatData textFormat)
	{
		this.textFormat = textFormat;
		if (textFormat.Font == null)
			return;

		// For a format without a font the constructor stops early, leaving IsVertical false and
		// SpaceDisplacement 0.
		IsVertical = textFormat.Font!.IsVerticalWritingMode;

		// Glyph units are thousandths of the font size: a space width of 500 at size 12 gives 500
		// * 0.001 * 12 = 6.
		SpaceDisplacement = CalculateSpaceDisplacement(textFormat.Font) * 0.001 * textFormat.Size;
	}

	private double CalculateSpaceDisplacement(PdfBasicFont font)
	{
		// In vertical mode the space advance is the descendant font's default height, with the
		// font taken as a Type0 font.
		if (IsVertical)
			return ((PdfType0Font) font).DescendantFont.DefaultHeight;

		// The fallback order is AvgWidth, Ascent, MaxWidth, then the bounding box width, then
		// 1000. A zero counts as missing, so a descriptor whose values are all zero gives 1000.
		PdfFontDescriptor? descriptor = font.FontDescriptor;

		if (descriptor == null)
			return 1000;

		double value;

		if ((value = descriptor.AvgWidth) != 0)
			return value;

		if ((value = descriptor.Ascent.GetValueOrDefault()) != 0)
			return value;

		if ((value = descriptor.MaxWidth) != 0)
			return value;

		if ((value = descriptor.FontBBox?.Width ?? 0) != 0)
			return value;

		return 1000;
	}

	internal PdfQuad GetHorizontalBounds(PdfRect rect, PdfMatrix textTransform)
	{
		double scale = textFormat.Size;
		double factor = scale * 0.001;
		// Left and width use the absolute factor, so a negative font size does not mirror the
		// horizontal extent, while bottom and height keep the sign.
		double absFactor = Math.Abs(factor);

		PdfMatrix textRenderingMatrix = new(scale, 0, 0, scale, 0, textFormat.Rise);
		return GetBounds(textRenderingMatrix, textTransform,
			rect.Left * absFactor, rect.Bottom * factor, rect.Width * absFactor, rect.Height * factor);
	}

	internal PdfQuad GetVerticalBounds(PdfRect rect, PdfMatrix textTransform)
	{
		double scale = textFormat.Size;
		double factor = scale * 0.001;
		double absFactor = Math.Abs(factor);

		PdfBasicFont font = textFormat.Font!;
		PdfFontDescriptor? descriptor = font.FontDescriptor;

		// The width falls back from MaxWidth to the descriptor's or a Type3 font's bounding box
		// width, then to 1000. It is halved so the box is centered on the glyph origin; for
		// example, MaxWidth 1000 at size 10 spans -500 to 500 glyph units, or -5 to 5 after
		// scaling.
		double width = descriptor?.MaxWidth ?? 0;

		if (width == 0)
			width = (descriptor?.FontBBox ?? (font as PdfType3Font)?.FontBBox)?.Width ?? 1000;

		width /= 2;

		// According to the PDF spec, vertical glyph rectangle must have an origin at position (0, 0).
		PdfRect glyphRect = new(-width, rect.Bottom, width * 2, rect.Height);
		PdfMatrix textRenderingMatrix = new(scale, 0, 0, scale, 0, textFormat.Rise);

		// The box is shifted down by one full font size, since vertical glyphs hang below their
		// origin; its height is kept.
		return GetBounds(textRenderingMatrix, textTransform,
			glyphRect.Left * absFactor, (glyphRect.Bottom * factor) - scale, glyphRect.Width * absFactor, glyphRect.Height * factor);
	}

	/// <summary>
	/// The corners run bottom-left, bottom-right, top-right, top-left for positive width and
	/// height.
	/// </summary>
	private PdfQuad GetBounds(PdfMatrix textRenderingMatrix, PdfMatrix textTransform,
		double left, double bottom, double width, double height) => new PdfQuad
		{
			point0 = GetOffset(textRenderingMatrix, textTransform, new PdfPoint(left, bottom)),
			point1 = GetOffset(textRenderingMatrix, textTransform, new PdfPoint(left + width, bottom)),
			point2 = GetOffset(textRenderingMatrix, textTransform, new PdfPoint(left + width, bottom + height)),
			point3 = GetOffset(textRenderingMatrix, textTransform, new PdfPoint(left, bottom + height))
		};

	private static PdfPoint GetOffset(PdfMatrix textRenderingMatrix, PdfMatrix textTransform, PdfPoint offset)
	{
		// Each corner is placed by translating the text transform by the corner offset and
		// combining it with the size-and-rise rendering matrix; the offset of the resulting matrix
		// is the corner point.
		PdfMatrix transform = textTransform;
		transform.Translate(offset);

		var textMatrix = textRenderingMatrix;
		textMatrix.Append(ref transform);

		return textMatrix.Offset;
	}

	public PdfQuad GetBounds(PdfRect rect, PdfMatrix textTransform)
		=> !IsVertical ? GetHorizontalBounds(rect, textTransform) : GetVerticalBounds(rect, textTransform);

	public PdfRect Calculate(int id, Dictionary<int, PdfRect>? cachedCharBounds)
	{
		// A hit returns the stored rectangle; with a null cache every call recomputes and nothing
		// is stored.
		if (cachedCharBounds?.TryGetValue(id, out PdfRect rect) == true)
			return rect;

		rect = CalculateCore(id);
		if (cachedCharBounds != null)
			cachedCharBounds[id] = rect;
		return rect;
	}

	protected abstract PdfRect CalculateCore(int id);

	private class PdfSimpleFontDisplacementCalculator : PdfDisplacementCalculator
	{
		private readonly PdfSimpleFont simpleFont;
		private readonly double ascent;
		private readonly double descent;
		private readonly double missingWidth;

		public PdfSimpleFontDisplacementCalculator(PdfSimpleFont simpleFont, PdfTextFormatData textFormat) : base(textFormat)
		{
			this.simpleFont = simpleFont;

			PdfFontDescriptor descriptor = this.simpleFont.FontDescriptor!;
			PdfRectangle? bbox = descriptor?.FontBBox ?? (this.simpleFont as PdfType3Font)?.FontBBox;

			// The bounding box is preferred over the descriptor's ascent and descent; a Type3
			// font's own box is used when the descriptor has none, and 0 is used when neither is
			// present.
			ascent = bbox?.Top ?? descriptor?.Ascent.GetValueOrDefault() ?? 0;
			descent = bbox?.Bottom ?? descriptor?.Descent.GetValueOrDefault() ?? 0;
			missingWidth = this.simpleFont.FontDescriptor?.MissingWidth ?? 0;
		}

		protected override PdfRect CalculateCore(int id)
		{
			// Simple fonts can have only one byte as a code.
			byte code;
			// Ids up to 255 are used directly as the code. Larger ids are split into two bytes,
			// converted from UTF-16 to ASCII, and the first resulting character becomes the code.
			if (id <= byte.MaxValue)
			{
				code = (byte) id;
			}
			else
			{
				byte[] bytes = Encoding.Convert(Encoding.Unicode, Encoding.ASCII,
					new[] { (byte) (id >> 8), (byte) (id & 0xFF) });

				code = (byte) Encoding.ASCII.GetString(bytes)[0];
			}

			// A missing Widths array or a NaN entry gives a rectangle of MissingWidth width and
			// zero height.
			double width = simpleFont.Widths?[code] ?? double.NaN;

			if (double.IsNaN(width))
				return new PdfRect(0, 0, missingWidth, 0);

			// With a box bottom of -200, a top of 800 and a width of 600, the result is (0, -200,
			// 600, 1000).
			return new PdfRect(0, descent, width, ascent - descent);
		}
	}

	private class PdfCompositeFontDisplacementCalculator : PdfDisplacementCalculator
	{
		private readonly PdfType0Font compositeFont;
		private readonly double ascent;
		private readonly double descent;

		public PdfCompositeFontDisplacementCalculator(PdfType0Font compositeFont, PdfTextFormatData textFormat) : base(textFormat)
		{
			this.compositeFont = compositeFont;

			PdfBasicFont font = textFormat.Font!;
			PdfFontDescriptor descriptor = this.compositeFont.FontDescriptor!;
			PdfRectangle? bbox = descriptor?.FontBBox ?? (font as PdfType3Font)?.FontBBox;

			// Unlike the simple-font case, there is no zero fallback: with neither a bounding box
			// nor a descriptor the descriptor access fails.
			ascent = bbox?.Top ?? descriptor!.Ascent.GetValueOrDefault();
			descent = bbox?.Bottom ?? descriptor!.Descent.GetValueOrDefault();
		}

		protected override PdfRect CalculateCore(int id)
		{
			double width = compositeFont.DescendantFont.GetWidth(id);

			if (IsVertical)
			{
				PdfCIDFontHeight height = compositeFont.DescendantFont.GetHeight(id);
				// Vertical glyphs take their extent from the CID height, negated, instead of from
				// ascent and descent.
				return new PdfRect(0, 0, width, -height.Height);
			}
			else
			{
				return new PdfRect(0, descent, width, ascent - descent);
			}
		}
	}

	private class PdfNullDisplacementCalculator : PdfDisplacementCalculator
	{
		public PdfNullDisplacementCalculator(PdfTextFormatData textFormat) : base(textFormat)
		{
		}

		/// <summary>
		/// An empty rectangle, so glyphs add nothing to a displacement and get zero-size bounds.
		/// </summary>
		protected override PdfRect CalculateCore(int id) => default;
	}

	private readonly PdfTextFormatData textFormat;
}
