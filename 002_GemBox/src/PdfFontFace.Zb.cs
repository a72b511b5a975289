/*
 * Immutable value describing how a run of text is painted: its font, size, brush and whether bold
 * is simulated. Paint writes the matching graphics state into a content stream, and equality
 * compares all four fields.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Objects;

internal readonly struct TextRun2 : IEquatable<TextRun2>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfBasicFont font;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double fontSize;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Brush4 brush;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool simulateBold;

	internal TextRun2(PdfBasicFont font, double fontSize, Brush4 brush, bool simulateBold)
	{
		this.font = font;
		this.fontSize = fontSize;
		this.brush = brush;
		this.simulateBold = simulateBold;
	}

	internal void Paint(ContentStream content)
	{
		GraphicsStateExtensions.SetFont(content, this.font, this.fontSize, false);
		var opacity = this.brush.GetOpacity();
		// A fully transparent brush sets rendering mode None, so the glyphs are invisible and no
		// colour state is written.
		if (opacity == 0)
		{
			GraphicsStateExtensions.SetRenderingMode(content, PaintMode.None, false);
		}
		else
		{
			var color = PdfConversionExtensions.ToPdfColor(brush, out var softMask);
			GraphicsStateExtensions.SetFillColor(content, color, false);
			GraphicsStateExtensions.SetFillAlpha(content, opacity, false);
			GraphicsStateExtensions.SetSoftMask(content, softMask, false);
			// Bold is simulated by also stroking the outlines in the fill colour and opacity, with
			// a line width of 2% of the font size, e.g. 0.24 for a 12-point font.
			if (this.simulateBold)
			{
				GraphicsStateExtensions.SetRenderingMode(content, PaintMode.FillStroke, false);
				GraphicsStateExtensions.SetStrokeColor(content, color, false);
				GraphicsStateExtensions.SetStrokeAlpha(content, opacity, false);
				GraphicsStateExtensions.SetLineWidth(content, .02 * this.fontSize, false);
			}
			else
			{
				GraphicsStateExtensions.SetRenderingMode(content, PaintMode.Fill, false);
			}
		}
	}

	public override bool Equals(object? obj)
	{
		if (obj is TextRun2 other)
		{
			return this.Equals(other);
		}
		return false;
	}

	public bool Equals(TextRun2 other)
	{
		// The brush is compared with Brush4's == operator, while font uses PdfBasicFont's.
		return this.font == other.font && this.fontSize == other.fontSize && this.brush == other.brush && this.simulateBold == other.simulateBold;
	}

	public override string ToString()
	{
		return string.Format(null, "{{{0}, {1}, {2}, {3}}}", font.GetFontName(), fontSize, brush, this.simulateBold);
	}
}
