/*
 * Keeps styled text in a RichTextBuilder and lays it out into lines on demand, reporting size,
 * ascent and ink bounds from those lines. Two caches sit on top of the builder: runs holds the
 * result of builder.Build() and lines holds the formatted LineCollection. Every setter or append
 * that changes style or text clears them, so the next query rebuilds. GetLines formats one line at
 * a time through a lazily created TextRenderer, taking each line's width from the tab stops or the
 * wrap width. Dispose releases the renderer and the text cache, and afterwards creating a renderer
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

/// <summary>
/// Represents a string of styled text that can be measured and rendered to output.
/// </summary>
internal sealed class TextLayout : IDisposable, Element2, FontCache
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly RichTextBuilder builder;
	/// <summary>
	/// Brush last assigned to Fill; the builder only receives its paint, so the getter returns this
	/// stored brush.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Brush6 fill;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Brush6 outline;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double wrapWidth;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double[] tabStops;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private TextRenderer renderer;
	/// <summary>
	/// Passed to the renderer whenever one exists or is created, and toggling it clears the line
	/// cache; GetInkTop returns 0 while it is false.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool layoutEnabled;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool disposed;
	/// <summary>
	/// Cached result of builder.Build(); null means stale, and GetRuns rebuilds it.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ResourceDictionary2 runs;
	/// <summary>
	/// Cached formatted lines; null means stale, and GetLines rebuilds them. Also cleared by
	/// changes that leave runs intact, such as wrap width or tab stops.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private LineCollection lines;
	/// <summary>
	/// Created lazily through FontCache.GetTextCache and disposed in Dispose.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private MaskBuffer textCache;

	/// <summary>
	/// Initializes a new instance of the <see cref="TextLayout"/> class.
	/// </summary>
	public TextLayout()
	{
		// Default style uses the font named by the string table at size 12, the default culture,
		// left-to-right direction, left alignment and no font features.
		builder = new RichTextBuilder().SetFullStyle(new FontDescriptor2(StringTable.Get(-1060889830)), 12, CultureKey.GetDefault(), default(ColorSpecification2).ToBackground(1, null, 0), FontFeatureSet.Empty, null, null, TextDirection3.LeftToRight, HorizontalAlign.Left, 0, 0);
	}

	internal bool IsLayoutEnabled()
	{
		return layoutEnabled;
	}

	internal void SetLayoutEnabled(bool enabled)
	{
		if (enabled != layoutEnabled)
		{
			layoutEnabled = enabled;
			// Only an existing renderer is updated here; GetRenderer and SetRenderingMode apply
			// the flag when they create one.
			if (renderer != null)
				renderer.SetLayoutEnabled(enabled);
			lines = null;
		}
	}

	public TextRenderingMode GetRenderingMode()
	{
		return (TextRenderingMode)GetRenderer().GetFormattingMode();
	}

	public void SetRenderingMode(TextRenderingMode value)
	{
		if (disposed)
			throw new ObjectDisposedException(StringTable.Get(-1061095759));

		// The old renderer is disposed before it is replaced; the new one gets the current layout
		// flag, and lines are cleared so they are reformatted with it.
		renderer?.Dispose();
		renderer = TextRenderer.Create((GemBox.Drawing.Text.Formatting.TextFormattingMode)value, this, double.NaN);
		renderer.SetLayoutEnabled(layoutEnabled);
		lines = null;
	}

	public double GetWrapWidth()
	{
		return wrapWidth;
	}

	public void SetWrapWidth(double value)
	{
		// The negated comparison rejects NaN as well as negatives; zero is allowed.
		if (!(value >= 0))
			throw new ArgumentOutOfRangeException(StringTable.Get(-1061095784), value, StringTable.Get(-1060900555));

		wrapWidth = value;
		// Setting a wrap width drops any tab stops, so GetTabStop falls back to this width for
		// every line.
		tabStops = null;
		lines = null;
	}

	/// <summary>
	/// Gets or sets an array of values, in points, for every tab stop in a string.
	/// <br/>
	/// The default value is <see langword="null"/>.
	/// </summary>
	/// <value>An array of values, in points, for every tab stop in a string.</value>
	/// <exception cref="ArgumentNullException">The value is <see langword="null"/>.
	/// <br/>-or-<br/>
	/// The value is an array of zero length.</exception>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public double[] TabStops
	{
		get
		{
			// Returns a copy, so callers cannot change the stored array through it; the setter, in
			// contrast, keeps the caller's array itself.
			return (double[])tabStops?.Clone();
		}

		[param: DisallowNull]
		set
		{
			// Empty arrays are rejected because GetTabStop always indexes at least the last entry.
			if (value == null || value.Length == 0)
				throw new ArgumentNullException(StringTable.Get(-1061095789));

			tabStops = value;
			lines = null;
		}
	}

	private double GetTabStop(int index)
	{
		if (tabStops != null)
			return tabStops[Math.Min(index, tabStops.Length - 1)];

		return wrapWidth;
	}

	public TextAlignment GetAlignment()
	{
		return (TextAlignment)builder.GetCharacterStyle().GetAlignment();
	}

	public void SetAlignment(TextAlignment value)
	{
		builder.SetFontWeight((HorizontalAlign)value);
		runs = null;
		lines = null;
	}

	public double GetLineHeight()
	{
		return builder.GetCharacterStyle().GetLineSpacing();
	}

	public void SetLineHeight(double value)
	{
		// The negated comparison rejects NaN as well as negatives.
		if (!(value >= 0))
			throw new ArgumentOutOfRangeException(StringTable.Get(-1061095706), value, StringTable.Get(-1060900555));

		builder.SetLineHeight(value);
		runs = null;
		lines = null;
	}

	internal TextDirection3 GetTextDirection()
	{
		return builder.GetCharacterStyle().GetDirection();
	}

	internal void SetTextDirection(TextDirection3 direction)
	{
		builder.SetFontFamily(direction);
		runs = null;
		lines = null;
	}

	internal void SetRightToLeft()
	{
		SetTextDirection(TextDirection3.RightToLeft);
	}

	public Brush3 GetStyle()
	{
		return new Brush3(GetFontSize(), GetFont());
	}

	public void SetStyle(Brush3 style)
	{
		Guard2.NotNull(style, StringTable.Get(-1060739002));
		SetFont(style.GetFont());
		SetFontSize(style.GetFontSize());
	}

	public FontDescriptor2 GetFont()
	{
		return (FontDescriptor2)builder.GetParagraphStyle().GetFont();
	}

	public void SetFont(FontDescriptor2 value)
	{
		if (value != GetFont())
		{
			// Reached only when the font differs from the current one, so setting an equal font
			// leaves both caches intact.
			builder.SetTextColor(value ?? throw new ArgumentNullException(StringTable.Get(-1061095687)), true);
			runs = null;
			lines = null;
		}
	}

	public double GetFontSize()
	{
		return builder.GetParagraphStyle().GetFontSize();
	}

	public void SetFontSize(double value)
	{
		// An equal size returns early without clearing the caches.
		if (value == GetFontSize())
			return;

		var target = builder;
		// The negated comparison rejects a NaN, zero or negative result from ValidateDouble.
		if (!(NumericValue.ValidateDouble(value) > 0))
			throw new ArgumentOutOfRangeException(StringTable.Get(-1061095732), value, StringTable.Get(-1061096285));

		target.SetIndent(value, true);
		runs = null;
		lines = null;
	}

	public ComponentUri GetFontWeight()
	{
		return (ComponentUri)builder.GetParagraphStyle().GetFont().GetFontStyle();
	}

	public void SetFontWeight(ComponentUri value)
	{
		if (value == null)
			throw new ArgumentNullException(StringTable.Get(-1061095737));

		// The weight, style, stretch and variant setters all derive a new descriptor from the
		// current font and go through SetFont, which does the change check and cache clearing.
		SetFont(GetFont().WithName(value));
	}

	public FontSlant GetFontStyle()
	{
		return GetFont().GetWeight();
	}

	public void SetFontStyle(FontSlant value)
	{
		SetFont(GetFont().WithWeight(value));
	}

	public FontStretch GetFontStretch()
	{
		return GetFont().GetStretch();
	}

	public void SetFontStretch(FontStretch value)
	{
		SetFont(GetFont().WithStretch(value));
	}

	public FontStyle GetFontVariant()
	{
		return GetFont().GetStyle();
	}

	public void SetFontVariant(FontStyle value)
	{
		SetFont(GetFont().WithStyle(value));
	}

	public CultureTag GetLocale()
	{
		return new CultureTag(builder.GetParagraphStyle().GetCulture().GetName());
	}

	public void SetLocale(CultureTag value)
	{
		// The culture is rebuilt from the tag's string form.
		builder.SetAlignment(CultureKey.FromName(value.ToString()), true);
		runs = null;
		lines = null;
	}

	public double GetTracking()
	{
		return builder.GetParagraphStyle().GetBackground().GetAmount();
	}

	public void SetTracking(double value)
	{
		var target = builder;
		var background = builder.GetParagraphStyle().GetBackground();
		// Accepts 0 through 1 inclusive; NaN fails both comparisons.
		if (!(value >= 0 && value <= 1))
			throw new ArgumentOutOfRangeException(StringTable.Get(-1061095718), value, RangeFormatter.Format(0, 1));

		// Only the amount of the existing background changes; SetCharacterFormat, in turn, keeps
		// the current tracking amount when it replaces the background.
		target.SetDecoration(background.WithAmount(value), true);
		runs = null;
		lines = null;
	}

	public ColorSpecification2 GetCharacterFormat()
	{
		return TypeConversionExtensions.ToColorSpecificationWithIntent(builder.GetParagraphStyle().GetBackground(), out _);
	}

	public void SetCharacterFormat(ColorSpecification2 value)
	{
		if (!value.GetColorSpace().IsSupported())
			throw new ArgumentException(StringTable.Get(-1061094053));

		builder.SetDecoration(value.ToBackground(GetTracking(), null, 0), true);
		runs = null;
		lines = null;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public Brush6 Fill
	{
		get
		{
			return fill;
		}

		set
		{
			// Stores the brush and hands the builder its paint built against this instance, or
			// null when the brush is null.
			builder.SetMargin((fill = value)?.ToPaint(this), true);
			runs = null;
			lines = null;
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public Brush6 Outline
	{
		get
		{
			return outline;
		}

		set
		{
			builder.SetPadding((outline = value)?.ToPaint(this), true);
			runs = null;
			lines = null;
		}
	}

	internal FontFeatureSet GetFontFeatureSet()
	{
		return builder.GetParagraphStyle().GetFeatures();
	}

	internal void SetFontFeatureSet(FontFeatureSet features)
	{
		builder.SetBorder(features, true);
		runs = null;
		lines = null;
	}

	internal void SetDiscretionaryLigatures()
	{
		SetFontFeatureSet(new FontFeatureSet(new[] { new FontFeature(OpenTypeFeature.dlig) }));
	}

	internal void SetNoKerning()
	{
		SetFontFeatureSet(new FontFeatureSet(new[] { new FontFeature(OpenTypeFeature.kern, 0U) }));
	}

	private TextRenderer GetRenderer()
	{
		if (disposed)
			throw new ObjectDisposedException(StringTable.Get(-1061095759));

		if (renderer == null)
		{
			// Created on first use with the default formatting mode, then given the current layout
			// flag.
			renderer = TextRenderer.Create(this, false, double.NaN, GemBox.Drawing.Text.Formatting.TextFormattingMode.Default);
			renderer.SetLayoutEnabled(layoutEnabled);
		}

		return renderer;
	}

	internal ResourceDictionary2 GetRuns()
	{
		// Builds only when the cache was cleared; the same object is returned until the next
		// change.
		return runs ?? (runs = builder.Build());
	}

	internal LineCollection GetLines()
	{
		if (lines == null)
		{
			// An empty builder yields an empty collection without creating a renderer, so its
			// width, height, ascent and ink bounds are all 0.
			if (builder.IsEmpty())
			{
				lines = new LineCollection(Array.Empty<IMetricsSource>());
			}
			else
			{
				var textRenderer = GetRenderer();
				var result = new List<IMetricsSource>();
				var text = GetRuns();
				var offset = 0;

				// Each pass formats the line that starts at offset, using the width GetTabStop
				// gives for that line's index, then advances by the line's length. For 30
				// characters split into lines of 12, 12 and 6, offsets run 0, 12 and 24, and the
				// loop ends at 30.
				while (offset < text.GetText().Length)
				{
					var line = textRenderer.FormatLine(text, offset, GetTabStop(result.Count), null);
					result.Add(line);
					offset += line.GetLength();
				}

				lines = new LineCollection(result.ToArray());
			}
		}

		return lines;
	}

	/// <summary>
	/// Gets count (UTF-16 length) of the internal string.
	/// </summary>
	/// <returns>Count (UTF-16 length) of the internal string.</returns>
	public int GetRunCount()
	{
		return GetRuns().GetText().Length;
	}

	public double GetWidth()
	{
		return GetLines().GetMaxWidth();
	}

	public double GetHeight()
	{
		return GetLines().GetTotalHeight();
	}

	internal double GetAscent()
	{
		return GetLines().GetFirstOffset();
	}

	internal double GetInkLeft()
	{
		return GetLines().GetInkBounds().GetLeft();
	}

	internal double GetInkRight()
	{
		return GetLines().GetInkBounds().GetRight();
	}

	internal double GetInkTop()
	{
		// Only the top is forced to 0 when layout is disabled; the other ink edges always come
		// from the lines.
		if (!IsLayoutEnabled())
			return 0;

		return GetLines().GetInkBounds().GetTop();
	}

	internal double GetInkBottom()
	{
		return GetLines().GetInkBounds().GetBottom();
	}

	public TextLayout AppendText(string text)
	{
		builder.AppendText(text);
		runs = null;
		lines = null;
		return this;
	}

	public TextLayout AppendLineBreak()
	{
		builder.AppendLineBreak();
		runs = null;
		lines = null;
		return this;
	}

	public TextLayout AppendTextWithBreak(string text)
	{
		builder.AppendText(text).AppendLineBreak();
		runs = null;
		lines = null;
		return this;
	}

	internal TextLayout AppendLines(IList<string> substringList)
	{
		// The first string is appended without a preceding break and each later one after a break,
		// so n strings give n - 1 breaks; empty strings add only their break. An empty list throws
		// on index 0.
		var s = substringList[0];
		if (s.Length > 0)
			builder.AppendText(s);

		for (int i = 1; i < substringList.Count; i++)
		{
			builder.AppendLineBreak();
			s = substringList[i];
			if (s.Length > 0)
				builder.AppendText(s);
		}

		runs = null;
		lines = null;
		return this;
	}

	public TextLayout AppendSpace()
	{
		builder.Reset();
		runs = null;
		lines = null;
		return this;
	}

	public MetricsView GetRunLayout(int index, double width)
	{
		// Formats a single line from index with the given width, outside the line cache; width
		// must be non-negative and index inside the built text.
		if (width < 0)
			throw new ArgumentOutOfRangeException(StringTable.Get(-1061095891), width, StringTable.Get(-1060900555));

		var text = GetRuns();
		if (index < 0 || index >= text.GetText().Length)
			throw new ArgumentOutOfRangeException(StringTable.Get(-1061095904), index, RangeFormatter.Format(0, text.GetText().Length - 1));

		return new MetricsView(GetRenderer().FormatLine(text, index, width, null));
	}

	public void Dispose()
	{
		// Repeated calls do nothing; after the first call, GetRenderer and SetRenderingMode throw
		// ObjectDisposedException.
		if (!disposed)
		{
			disposed = true;
			renderer?.Dispose();
			renderer = null;
			if (textCache != null)
			{
				textCache.Dispose();
				textCache = null;
			}
		}
	}

	/// <summary>
	/// Returns a <see cref="string"/> that represents the current object.
	/// </summary>
	/// <returns>A <see cref="string"/> that represents the current object.</returns>
	public override string ToString()
	{
		return builder.ToString();
	}

	MaskBuffer FontCache.GetTextCache()
	{
		return textCache ?? (textCache = new MaskBuffer(false));
	}

	Size3 Element2.GetBoundsSize()
	{
		return new Size3(GetWidth(), GetHeight());
	}

	void Element2.ApplyAlignment(ref AffineTransform2 transform)
	{
		// Left-aligned text and a nonzero wrap width leave the transform unchanged; otherwise
		// right alignment passes the full width to ScaleBy and center passes half, e.g. a width of
		// 80 gives 40.
		if (GetAlignment() == TextAlignment.Left)
			return;
		if (GetWrapWidth() != 0)
			return;

		switch (GetAlignment())
		{
		case TextAlignment.Right:
			transform.ScaleBy(GetWidth());
			break;
		case TextAlignment.Center:
			transform.ScaleBy(GetWidth() / 2);
			break;
		}
	}

	void Element2.Render(ElementGroup group, in AffineTransform2 transform)
	{
		group.Place(this, transform);
	}

	[DefaultMember("Item")]
	internal sealed class LineCollection
	{
		private readonly IMetricsSource[] lines;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double? maxWidth;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double? totalHeight;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double? firstOffset;
		private Padding? inkBounds;

		/// <summary>
		/// Initializes a new instance of the <see cref="LineCollection"/> class.
		/// </summary>
		/// <param name="lines">The <see cref="IMetricsSource"/>s.</param>
		public LineCollection(IMetricsSource[] lines)
		{
			this.lines = lines;
		}

		public int GetCount()
		{
			return lines.Length;
		}

		public IMetricsSource GetLine(int index)
		{
			return lines[index];
		}

		public double GetMaxWidth()
		{
			if (!maxWidth.HasValue)
			{
				// Widest line width, or 0 when there are no lines.
				var done = 0.0;
				if (lines.Length != 0)
				{
					done = lines[0].GetWidth();
					for (var i = 1; i < lines.Length; i++)
					{
						var todo = lines[i].GetWidth();
						if (done < todo)
							done = todo;
					}
				}

				maxWidth = done;
			}

			return maxWidth.GetValueOrDefault();
		}

		public double GetTotalHeight()
		{
			if (!totalHeight.HasValue)
			{
				var height = 0.0;
				for (var i = 0; i < lines.Length; i++)
					height += lines[i].GetHeight();

				totalHeight = height;
			}

			return totalHeight.GetValueOrDefault();
		}

		public double GetFirstOffset()
		{
			if (!firstOffset.HasValue)
				firstOffset = lines.Length != 0 ? lines[0].GetAscent() : 0;

			return firstOffset.GetValueOrDefault();
		}

		public Padding GetInkBounds()
		{
			if (!inkBounds.HasValue)
			{
				double left, top, right, bottom;
				// Top comes from the first line and bottom from the last; left and right each keep
				// the largest value found across all lines. With no lines every edge is 0.
				var last = lines.Length - 1;
				if (last >= 0)
				{
					var bounds = lines[0].GetInkBounds();
					top = bounds.GetTop();
					bottom = lines[last].GetInkBounds().GetBottom();
					left = bounds.GetLeft();
					right = bounds.GetRight();

					for (var i = 1; i <= last; i++)
					{
						bounds = lines[i].GetInkBounds();
						if (left < bounds.GetLeft())
							left = bounds.GetLeft();
						if (right < bounds.GetRight())
							right = bounds.GetRight();
					}
				}
				else
				{
					left = 0;
					top = 0;
					right = 0;
					bottom = 0;
				}

				inkBounds = new Padding(left, top, right, bottom);
			}

			return inkBounds.GetValueOrDefault();
		}

		public double GetHeightFrom(int index)
		{
			// Index 0 reuses the cached total; any other index sums, without caching, the heights
			// of that line and every later one.
			if (index == 0)
				return GetTotalHeight();

			var height = 0.0;
			for (var i = index; i < GetCount(); i++)
				height += GetLine(i).GetHeight();

			return height;
		}

		/// <summary>
		/// Verifies the fixed area height is exceeded.
		/// </summary>
		/// <returns><see langword="true"/> if the fixed area height is not exceeded; otherwise, <see langword="false"/>.</returns>
		public bool TryFitWidth(double areaHeight, out int textLength)
		{
			textLength = 0;

			// Adds line heights in order and stops at the first line whose running total exceeds
			// areaHeight; textLength counts only lines that fit completely. Heights 10, 10, 10
			// with areaHeight 25 give false and the lengths of the first two lines.
			var y = 0.0;
			for (var i = 0; i < GetCount(); i++)
			{
				var line = GetLine(i);
				y += line.GetHeight();
				if (y > areaHeight)
					return false;

				textLength = textLength + line.GetLength();
			}

			return true;
		}

		/// <summary>
		/// Verifies the fixed area width is exceeded.
		/// </summary>
		/// <returns><see langword="true"/> if the fixed area width is not exceeded; otherwise, <see langword="false"/>.</returns>
		public bool TryFitHeight(double areaWidth, out int textLength)
		{
			// Looks only at the first line, so an empty collection throws. A line narrower than
			// areaWidth fits whole; otherwise each token whose glyph run ends before areaWidth is
			// counted whole.
			var line = GetLine(0);
			if (line.GetWidth() < areaWidth)
			{
				textLength = line.GetLength();
				return true;
			}

			textLength = 0;
			for (var i = 0; i < line.GetTokenCount(); i++)
			{
				var token = line[i];
				var glyphs = token.GetGlyphRun();
				var x = token.GetPosition().X;

				if (x + glyphs.GetWidth() < areaWidth)
				{
					textLength = textLength + token.GetLength();
				}
				else
				{
					// For a token that crosses areaWidth, spans of its glyph run are added one by
					// one from the token's x position; each span that still ends before areaWidth
					// adds its character count, and the first that reaches it returns false. All
					// comparisons are strict, so ending exactly at areaWidth counts as not
					// fitting.
					var glyphIndex = 0;
					using (var spans = glyphs.GetSpans().GetEnumerator())
					{
						while (spans.MoveNext())
						{
							var span = spans.Current;

							x += glyphs.GetAdvance(glyphIndex, span.GetGlyphCount());
							if (x < areaWidth)
							{
								glyphIndex += span.GetGlyphCount();
								textLength = textLength + span.GetCharCount();
							}
							else
							{
								return false;
							}
						}
					}
				}
			}

			// Reaching the end after the first line was already too wide still reports false, with
			// textLength holding what was counted.
			return false;
		}

		public int SpreadSpacing(double height)
		{
			// Works on the first token of the first line only. For each span it adds height minus
			// the span's current advance and shifts its glyphs by half that difference along x;
			// height 12 and advance 8 add 4 and shift by 2. Returns the number of spans processed.
			var segment = GetLine(0)[0].GetGlyphRun();
			var count = 0;

			var glyphIndex = 0;
			using (var spans = segment.GetSpans().GetEnumerator())
			{
				while (spans.MoveNext())
				{
					var span = spans.Current;

					var width = height - segment.GetAdvance(glyphIndex, span.GetGlyphCount());
					segment.AddAdvance(glyphIndex, span.GetGlyphCount(), width);
					segment.OffsetGlyphs(glyphIndex, span.GetGlyphCount(), width / 2, 0);
					glyphIndex += span.GetGlyphCount();
					count++;
				}
			}

			return count;
		}
	}
}
