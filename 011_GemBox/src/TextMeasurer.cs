/*
 * Base for text measurers. Two factory methods pick a concrete measurer, either from a formatting
 * mode or from WPF availability, and MeasureText combines the per-segment results that subclasses
 * produce through MeasureSegment. Each instance owns its own glyph and metrics caches, exposed to
 * subclasses, and a suppression flag that callers can set and read.
 */
using System;
using System.Diagnostics;
using GemBox.Drawing.Text.Formatting;

#nullable enable

internal abstract class TextMeasurer : TextMeasurerBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	bool isSuppressed;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly GlyphCache glyphCache = new GlyphCache();

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly MetricsCache metricsCache = new MetricsCache();

	protected TextMeasurer()
	{
	}

	public abstract TextFormattingMode GetFormattingMode();

	public abstract GlyphMetrics MeasureSegment(TextRun2 textRun, int index, double documentScale, MeasureOptions options);

	/// <summary>
	/// Factory method.
	/// </summary>
	public static TextMeasurer Create(TextFormattingMode textFormattingMode,
		FontDescriptor3 fontsProvider, double epsilonMargin)
	{
		switch (textFormattingMode)
		{
			case TextFormattingMode.Default:
				return new DefaultMeasurer();

			case TextFormattingMode.WPF:
				WpfSupport.EnsureAvailable(false);

				// The margin is scaled by 72/96, so 1.0 becomes 0.75; the two WPF modes differ
				// here only in the display flag.
				return new GdiMeasurer(false, fontsProvider, epsilonMargin * 72d / 96d);

			case TextFormattingMode.WPFDisplay:
				WpfSupport.EnsureAvailable(false);

				return new GdiMeasurer(true, fontsProvider, epsilonMargin * 72d / 96d);

			case TextFormattingMode.HarfBuzz:

				throw new NotSupportedException(Texts.UnsupportedTextFormattingMode(TextFormattingMode.HarfBuzz));

			case TextFormattingMode.ImageSharp:

				return new ImageSharpMeasurer();

			default:
				throw new NotSupportedException();
		}
	}

	/// <summary>
	/// Factory method.
	/// </summary>
	public static TextMeasurer Create(FontDescriptor3 fontsProvider,
		bool useDisplayMode, double epsilonMargin, TextFormattingMode textFormattingMode)
	{
		if (textFormattingMode == TextFormattingMode.ImageSharp)
		{
			return new ImageSharpMeasurer();
		}

		// Unlike the mode-based factory, this one never throws: without WPF it falls back to
		// ImageSharp.
		if (WpfSupport.IsAvailable())
		{
			return new GdiMeasurer(useDisplayMode, fontsProvider, epsilonMargin * 72d / 96d);
		}

		return new ImageSharpMeasurer();
	}

	public sealed override DoubleSize MeasureText(TextRun2 textRun, int inlineIndex,
		double documentScale, MeasureOptions options)
	{
		double maxWidth = 0d;
		double maxHeight = 0d;

		int i = inlineIndex;

		// Segments are measured one after another from inlineIndex. Widths take the maximum and
		// heights add up, so segments of 30 by 12 and 50 by 12 give 50 by 24.
		while (i < textRun.GetElements().Length)
		{
			GlyphMetrics formattingStatus = MeasureSegment(textRun, i,
				documentScale, options);

			double width = formattingStatus.GetWidth();

			if (width > maxWidth)
				maxWidth = width;

			maxHeight += formattingStatus.GetHeight();

			// Skips every element the segment covered, so the next segment starts right after it.
			i += formattingStatus.GetLength();
		}

		return new DoubleSize(maxWidth, maxHeight);
	}

	protected GlyphCache GetGlyphCache()
	{
		return glyphCache;
	}

	protected MetricsCache GetMetricsCache()
	{
		return metricsCache;
	}

	public bool IsSuppressed()
	{
		return isSuppressed;
	}

	public void SetSuppressed(bool value)
	{
		isSuppressed = value;
	}

	internal virtual DoubleRect BuildGeometry(GlyphRun gr)
	{
		return gr.AlignmentOffset(default(System.Numerics.Vector2), PathDefaults.Empty);
	}
}
