/*
 * Adapts the WPF text formatter to the library's own TextFormatter contract. A library paragraph
 * is wrapped as a WPF TextSource, and WPF formats one line at a time. Each line is drawn into a
 * DrawingGroup, and its glyph run drawings are turned into library glyph runs and appended through
 * LineBuilder, with embedded objects placed between them. State is kept between FormatLine calls
 * (the current WPF paragraph, the last WPF line and the last line break) so that later lines of
 * the same paragraph can continue from the previous break. Typeface and language lookups are
 * cached per instance, and Dispose releases the WPF formatter together with the retained line and
 * break.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;

namespace GemBox.Drawing.Text.Formatting
{
	internal sealed class WpfTextFormatter : TextFormatter
	{
		/// <summary>
		/// Handed to WPF by GetPrecedingText for non-character runs, so the preceding span keeps
		/// its length but carries no characters.
		/// </summary>
		static readonly CultureSpecificCharacterBufferRange emptyCultureSpecificCharacterBufferRange = new CultureSpecificCharacterBufferRange(null, CharacterBufferRange.Empty);

		/// <summary>
		/// Reused for every line: opening it again in GetWpfLineDrawings replaces the previous
		/// line's drawings.
		/// </summary>
		readonly DrawingGroup wpfLineContent;
		readonly bool useGDICompatibleFontMetrics;
		readonly double pixelsPerDip;
		readonly System.Windows.Media.TextFormatting.TextFormatter wpfTextFormatter;
		WpfTextParagraph wpfParagraph;
		/// <summary>
		/// Kept alive after FormatLine returns so that the next call can read its line break before
		/// disposing it.
		/// </summary>
		System.Windows.Media.TextFormatting.TextLine wpfPreviousLine;
		/// <summary>
		/// The break passed into the last WPF FormatLine call, and the start index it was used at,
		/// so a second request for the same start index can pass the same break again.
		/// </summary>
		TextLineBreak wpfPreviousLineBreak;
		int wpfPreviousLineBreakFirstCharIndex;
		IWpfFontPackageProvider fontPackageProvider;
		readonly Dictionary<GlyphTypefaceIdentifier, CanonicalGlyphTypeface> glyphTypefaceCache = new Dictionary<GlyphTypefaceIdentifier, CanonicalGlyphTypeface>();
		readonly MutableGlyphTypeface mutableTypeface = new MutableGlyphTypeface();
		readonly Dictionary<XmlLanguage, Language> languageCache = new Dictionary<XmlLanguage, Language>();
		readonly Collections.ArrayList<GlyphRunDrawing> wpfLineDrawings = new Collections.ArrayList<GlyphRunDrawing>();

		internal WpfTextFormatter(bool useGDICompatibleFontMetrics, IWpfFontPackageProvider fontPackageProvider, double pixelsPerDip)
		{
			WpfDispatcherHandler.Handle();
			this.wpfLineContent = new DrawingGroup();
			this.useGDICompatibleFontMetrics = useGDICompatibleFontMetrics;
			// GDI-compatible metrics select WPF Display mode, otherwise Ideal; the Mode property
			// reports the matching value.
			this.wpfTextFormatter = System.Windows.Media.TextFormatting.TextFormatter.Create(useGDICompatibleFontMetrics ? System.Windows.Media.TextFormattingMode.Display : System.Windows.Media.TextFormattingMode.Ideal);
			this.fontPackageProvider = fontPackageProvider;
			this.pixelsPerDip = pixelsPerDip;
		}

		public override TextFormattingMode Mode
		{
			get
			{
				if (!this.useGDICompatibleFontMetrics)
					return TextFormattingMode.WPF;

				return TextFormattingMode.WPFDisplay;
			}
		}

		public override TextLine FormatLine(TextParagraph paragraph, int firstCharIndex, double paragraphWidth)
		{
			TextLineBreak lineBreak = null;

			// When LineBuilder is already on this paragraph at the requested offset, formatting
			// resumes from the previous WPF line's break. LineBuilder.BeginLine is not called
			// again in that case.
			if (LineBuilder.Paragraph == paragraph && LineBuilder.OffsetToFirstChar == firstCharIndex)
			{
				lineBreak = this.wpfPreviousLine.GetTextLineBreak();
			}
			else
			{
				if (LineBuilder.Paragraph != paragraph)
				{
					// A new paragraph gets a fresh WPF source, with its own run cache and
					// embedded-object list, and a null break so formatting starts anew.
					this.wpfParagraph = new WpfTextParagraph(paragraph, this.fontPackageProvider, this.pixelsPerDip);
				}
				else
				{
					// The same paragraph at another offset reuses the stored break only if the
					// start index equals the last call's. For example, the same line formatted
					// again at a new width gets the same break; any other index gets null.
					if (firstCharIndex == this.wpfPreviousLineBreakFirstCharIndex)
						lineBreak = this.wpfPreviousLineBreak;
				}

				LineBuilder.BeginLine(paragraph, firstCharIndex);
			}

			var wpfLine = this.wpfTextFormatter.FormatLine(this.wpfParagraph, firstCharIndex, paragraphWidth, paragraph.Properties.GetWpf(this.fontPackageProvider, this.pixelsPerDip), lineBreak, this.wpfParagraph.TextRunCache);

			// The old line is disposed only here, after the new line exists and after its break
			// was read in the first branch above.
			this.wpfPreviousLine?.Dispose();
			this.wpfPreviousLine = wpfLine;

			// The old break is disposed unless it is the one just passed in, because that one is
			// kept for reuse.
			if (this.wpfPreviousLineBreak != lineBreak)
				this.wpfPreviousLineBreak?.Dispose();

			this.wpfPreviousLineBreak = lineBreak;
			this.wpfPreviousLineBreakFirstCharIndex = firstCharIndex;

			// Drawing the line also makes WPF call WpfTextEmbeddedObject.Draw, which stores the
			// origins that the embedded-object loops below append.
			var wpfLineDrawings = this.GetWpfLineDrawings(wpfLine);
			var wpfLineMetrics = new TextLineMetrics();

			int nextTextEmbeddedObjectCharacterIndex;
			WpfTextEmbeddedObject embeddedObject;

			// Embedded objects whose offset equals the builder's current length are emitted before
			// the first glyph run. When there are none, -1 is returned, which never matches the
			// length.
			nextTextEmbeddedObjectCharacterIndex = this.wpfParagraph.GetNextTextEmbeddedObjectCharacterIndex(LineBuilder.Length, out embeddedObject);
			while (nextTextEmbeddedObjectCharacterIndex == LineBuilder.Length)
			{
				LineBuilder.Append(embeddedObject.DrawOrigin, new TextLineEmbeddedObject(LineBuilder.ElementCount, embeddedObject.EmbeddedObject));
				wpfLineMetrics.ElementCount++;
				wpfLineMetrics.EmbeddedObjectCount++;

				nextTextEmbeddedObjectCharacterIndex = this.wpfParagraph.GetNextTextEmbeddedObjectCharacterIndex(LineBuilder.Length, out embeddedObject);
			}

			for (int i = 0; i < wpfLineDrawings.Count; i++)
			{
				var wpfLineDrawing = wpfLineDrawings[i];
				var wpfGlyphRun = wpfLineDrawing.GlyphRun;
				var typeface = wpfGlyphRun.GlyphTypeface;
				var deviceFontName = wpfGlyphRun.DeviceFontName;
				var fontPackageUri = typeface.FontUri as WpfPackFontUri;

				// A font from a pack URI already carries its canonical typeface; any other font
				// goes through the per-instance cache. An even bidi level gives left-to-right and
				// an odd level right-to-left, so level 1 is RTL and level 2 is LTR.
				this.GlyphRunBuffer.SetProperties(
					fontPackageUri != null ? fontPackageUri.CanonicalGlyphTypeface : this.GetGlyphTypeface(new GlyphTypefaceIdentifier(typeface.FontUri, typeface.StyleSimulations)),
					deviceFontName != null ? CanonicalFonts.GetCanonicalSystemStandardDeviceFont(deviceFontName) : null,
					deviceFontName, wpfGlyphRun.FontRenderingEmSize,
					this.GetLanguage(wpfGlyphRun.Language),
					(Color)wpfLineDrawing.ForegroundBrush, wpfGlyphRun.BidiLevel % 2 == 0 ? FlowDirection.LeftToRight : FlowDirection.RightToLeft);

				this.GlyphRunBuffer.AddWpfCharacters(wpfGlyphRun.Characters, wpfGlyphRun.ClusterMap);
				this.GlyphRunBuffer.AddWpfGlyphs(wpfGlyphRun.GlyphIndices, wpfGlyphRun.AdvanceWidths, wpfGlyphRun.GlyphOffsets);

				// Counts are raised only when Append reports that the run was added as a new
				// element.
				if (LineBuilder.Append((Point)wpfGlyphRun.BaselineOrigin, this.GlyphRunBuffer.ToGlyphRun(), false))
				{
					wpfLineMetrics.ElementCount++;
					wpfLineMetrics.GlyphRunCount++;
				}

				// After each glyph run, any embedded objects that now sit at the builder's length
				// are appended in offset order.
				while (nextTextEmbeddedObjectCharacterIndex == LineBuilder.Length)
				{
					LineBuilder.Append(embeddedObject.DrawOrigin, new TextLineEmbeddedObject(LineBuilder.ElementCount, embeddedObject.EmbeddedObject));
					wpfLineMetrics.ElementCount++;
					wpfLineMetrics.EmbeddedObjectCount++;

					nextTextEmbeddedObjectCharacterIndex = this.wpfParagraph.GetNextTextEmbeddedObjectCharacterIndex(LineBuilder.Length, out embeddedObject);
				}
			}

			// The newline is excluded from the reported lengths. For example, a WPF line of length
			// 12 ending in a two-character CRLF, with trailing whitespace length 3, gives Length
			// 10 and TrailingWhitespaceLength 1.
			wpfLineMetrics.NewlineLength = wpfLine.NewlineLength;
			wpfLineMetrics.Length = wpfLine.Length - wpfLineMetrics.NewlineLength;
			wpfLineMetrics.TrailingWhitespaceLength = wpfLine.TrailingWhitespaceLength - wpfLineMetrics.NewlineLength;
			wpfLineMetrics.Width = wpfLine.Width;
			// The whitespace width is the difference between the two WPF widths, and it is forced
			// to 0 when no whitespace remains apart from the newline.
			wpfLineMetrics.TrailingWhitespaceWidth = wpfLineMetrics.TrailingWhitespaceLength == 0 ? 0 : wpfLine.WidthIncludingTrailingWhitespace - wpfLineMetrics.Width;
			wpfLineMetrics.TextHeight = wpfLine.TextHeight;
			wpfLineMetrics.TextBaseline = wpfLine.TextBaseline;
			wpfLineMetrics.Height = wpfLine.Height;
			wpfLineMetrics.Baseline = wpfLine.Baseline;

			return LineBuilder.EndLine(ref wpfLineMetrics, false);
		}

		/// <summary>
		/// The returned list is the shared field, cleared and refilled on each call, so its
		/// contents are valid only until the next line is drawn.
		/// </summary>
		Collections.ArrayList<GlyphRunDrawing> GetWpfLineDrawings(System.Windows.Media.TextFormatting.TextLine textLine)
		{
			using (var wpfDrawingContext = this.wpfLineContent.Open())
			{
				// Drawing at y = -Baseline puts the line's baseline at y = 0, so the glyph run
				// origins are baseline-relative.
				textLine.Draw(wpfDrawingContext, new System.Windows.Point(0, -textLine.Baseline), InvertAxes.None);
			}

			this.wpfLineDrawings.Clear();

			AddDrawings(this.wpfLineContent, this.wpfLineDrawings);

			return this.wpfLineDrawings;
		}

		/// <summary>
		/// Flattens nested groups depth-first in drawing order, so runs keep their visual sequence;
		/// drawings of other kinds are skipped.
		/// </summary>
		static void AddDrawings(DrawingGroup group, Collections.ArrayList<GlyphRunDrawing> drawings)
		{
			for (int i = 0; i < group.Children.Count; i++)
			{
				var drawing = group.Children[i];
				if (drawing is GlyphRunDrawing glyphDrawing)
				{
					drawings.Add(glyphDrawing);
				}
				else if (drawing is DrawingGroup subgroup)
				{
					AddDrawings(subgroup, drawings);
				}
			}
		}

		/// <summary>
		/// Keyed by font URI and style simulations, so a bold-simulated and a plain face from the
		/// same file are cached separately.
		/// </summary>
		CanonicalGlyphTypeface GetGlyphTypeface(GlyphTypefaceIdentifier id)
		{
			if (!this.glyphTypefaceCache.TryGetValue(id, out var result))
				this.glyphTypefaceCache.Add(id, result = this.mutableTypeface.GetCanonical(id));

			return result;
		}

		/// <summary>
		/// A null WPF language maps to null without touching the cache; otherwise the result is
		/// resolved once per XmlLanguage from its IETF tag.
		/// </summary>
		Language GetLanguage(XmlLanguage wpfLanguage)
		{
			if (wpfLanguage == null)
				return null;

			if (!this.languageCache.TryGetValue(wpfLanguage, out var result))
				this.languageCache.Add(wpfLanguage, result = Language.GetLanguage(wpfLanguage.IetfLanguageTag));

			return result;
		}

		public override void Dispose()
		{
			// Dispose a WPF object.
			this.wpfTextFormatter.Dispose();

			if (this.wpfPreviousLine != null)
			{
				// Dispose a WPF object.
				this.wpfPreviousLine.Dispose();
				this.wpfPreviousLine = null;
			}

			if (this.wpfPreviousLineBreak != null)
			{
				// Dispose a WPF object.
				this.wpfPreviousLineBreak.Dispose();
				this.wpfPreviousLineBreak = null;
			}
		}

		/// <summary>
		/// WPF text source over a library paragraph, where the character indexes are the
		/// paragraph's own offsets.
		/// </summary>
		sealed class WpfTextParagraph : TextSource
		{
			readonly TextParagraph paragraph;
			readonly IWpfFontPackageProvider fontPackageProvider;
			readonly double pixelsPerDip;
			Collections.ArrayList<int> embeddedObjectOffsets;
			Collections.ArrayList<WpfTextEmbeddedObject> embeddedObjects;

			public TextRunCache TextRunCache { get; }

			public WpfTextParagraph(TextParagraph paragraph, IWpfFontPackageProvider fontPackageProvider, double pixelsPerDip)
			{
				this.paragraph = paragraph;
				this.fontPackageProvider = fontPackageProvider;
				this.pixelsPerDip = pixelsPerDip;
				this.TextRunCache = new TextRunCache();

				// NaN means no value was given, so PixelsPerDip keeps WPF's default.
				if (!double.IsNaN(pixelsPerDip))
					this.SetPixelsPerDip(pixelsPerDip);
			}

			void SetPixelsPerDip(double value)
			{
				this.PixelsPerDip = value;
			}

			/// <summary>
			/// Each run kind maps to its WPF counterpart; a run kind not listed in the switch
			/// throws.
			/// </summary>
			public override System.Windows.Media.TextFormatting.TextRun GetTextRun(int textParagraphCharacterIndex)
			{
				var shapeableTextRun = SimpleTextFormatter.GetShapeableTextRun(this.paragraph, textParagraphCharacterIndex, false);

				switch (shapeableTextRun.RunType)
				{
					case TextRunType.Characters:
						return new TextCharacters(this.paragraph.Text, shapeableTextRun.OffsetToFirstChar, shapeableTextRun.Length, shapeableTextRun.Properties.GetWpf(this.fontPackageProvider, this.pixelsPerDip));

					case TextRunType.EmbeddedObject:
						// The sorted offset list and the parallel object list are created lazily,
						// on the first embedded object.
						if (this.embeddedObjectOffsets == null)
						{
							this.embeddedObjectOffsets = new Collections.ArrayList<int>();
							this.embeddedObjects = new Collections.ArrayList<WpfTextEmbeddedObject>();
						}

						// The same offset always yields the same wrapper instance, so the origin
						// recorded by Draw is read from the object FormatLine later queries. A
						// miss inserts at the complement of the search result, which keeps the
						// offsets sorted.
						var index = this.embeddedObjectOffsets.BinarySearch(textParagraphCharacterIndex);
						WpfTextEmbeddedObject wpfEmbeddedObject;

						if (index < 0)
						{
							index = ~index;
							this.embeddedObjectOffsets.Insert(index, textParagraphCharacterIndex);
							this.embeddedObjects.Insert(index, wpfEmbeddedObject = new WpfTextEmbeddedObject(new CharacterBufferReference(this.paragraph.Text, shapeableTextRun.OffsetToFirstChar), shapeableTextRun.Length, shapeableTextRun.Properties.GetWpf(this.fontPackageProvider, this.pixelsPerDip), this.paragraph.GetTextEmbeddedObject(textParagraphCharacterIndex)));
						}
						else
						{
							wpfEmbeddedObject = this.embeddedObjects[index];
						}

						return wpfEmbeddedObject;

					case TextRunType.EndOfLine:
						return new TextEndOfLine(shapeableTextRun.Length, shapeableTextRun.Properties.GetWpf(this.fontPackageProvider, this.pixelsPerDip));

					case TextRunType.EndOfParagraph:
						return new TextEndOfParagraph(shapeableTextRun.Length, shapeableTextRun.Properties.GetWpf(this.fontPackageProvider, this.pixelsPerDip));

					default:
						throw new InvalidOperationException();
				}
			}

			/// <summary>
			/// A zero-length preceding run yields an empty span. Non-character runs yield their
			/// length with no text, and character runs yield their text with the language's
			/// culture.
			/// </summary>
			public override TextSpan<CultureSpecificCharacterBufferRange> GetPrecedingText(int textParagraphCharacterIndexLimit)
			{
				var precedingTextRun = this.paragraph.GetPrecedingTextRun(textParagraphCharacterIndexLimit);

				if (precedingTextRun.Length == 0)
					return new TextSpan<CultureSpecificCharacterBufferRange>(0, null);

				if (precedingTextRun.RunType != TextRunType.Characters)
					return new TextSpan<CultureSpecificCharacterBufferRange>(precedingTextRun.Length, emptyCultureSpecificCharacterBufferRange);

				return new TextSpan<CultureSpecificCharacterBufferRange>(
					precedingTextRun.Length,
					new CultureSpecificCharacterBufferRange(precedingTextRun.Properties.Language.CompatibleCulture, new CharacterBufferRange(precedingTextRun.Paragraph.Text, precedingTextRun.OffsetToFirstChar, precedingTextRun.Length)));
			}

			/// <summary>
			/// Text effect indexes are the same as paragraph indexes.
			/// </summary>
			public override int GetTextEffectCharacterIndexFromTextSourceCharacterIndex(int textParagraphCharacterIndex)
			{
				return textParagraphCharacterIndex;
			}

			/// <summary>
			/// Returns the first recorded offset at or after the given index, or -1 when none
			/// exists. For offsets [3, 8] and index 5, the search gives ~1, so 8 and its object are
			/// returned.
			/// </summary>
			public int GetNextTextEmbeddedObjectCharacterIndex(int textParagraphCharacterIndex, out WpfTextEmbeddedObject wpfEmbeddedObject)
			{
				if (this.embeddedObjectOffsets == null)
				{
					wpfEmbeddedObject = null;
					return -1;
				}

				var index = this.embeddedObjectOffsets.BinarySearch(textParagraphCharacterIndex);

				if (index >= 0)
				{
					wpfEmbeddedObject = this.embeddedObjects[index];
					return this.embeddedObjectOffsets[index];
				}
				else
				{
					index = ~index;

					if (index < this.embeddedObjectOffsets.Count)
					{
						wpfEmbeddedObject = this.embeddedObjects[index];
						return this.embeddedObjectOffsets[index];
					}
					else
					{
						wpfEmbeddedObject = null;
						return -1;
					}
				}
			}
		}

		/// <summary>
		/// Wraps a library embedded object for WPF, forwarding measurement and break rules to it.
		/// </summary>
		sealed class WpfTextEmbeddedObject : TextEmbeddedObject
		{
			public ITextEmbeddedObject EmbeddedObject { get; }

			public override CharacterBufferReference CharacterBufferReference { get; }

			public override int Length { get; }

			public override System.Windows.Media.TextFormatting.TextRunProperties Properties { get; }

			public override System.Windows.LineBreakCondition BreakBefore
			{
				get { return ConvertLineBreakCondition(this.EmbeddedObject.BreakBefore); }
			}

			public override System.Windows.LineBreakCondition BreakAfter
			{
				get { return ConvertLineBreakCondition(this.EmbeddedObject.BreakAfter); }
			}

			public override bool HasFixedSize
			{
				get { return this.EmbeddedObject.HasFixedSize; }
			}

			public Point DrawOrigin { get; private set; }

			internal WpfTextEmbeddedObject(CharacterBufferReference characterBufferReference, int length, System.Windows.Media.TextFormatting.TextRunProperties properties, ITextEmbeddedObject embeddedObject)
			{
				this.CharacterBufferReference = characterBufferReference;
				this.Length = length;
				this.Properties = properties;
				this.EmbeddedObject = embeddedObject;
			}

			public override TextEmbeddedObjectMetrics Format(double remainingParagraphWidth)
			{
				var size = this.EmbeddedObject.Format(remainingParagraphWidth, out var baseline);
				return new TextEmbeddedObjectMetrics(size.Width, size.Height, baseline);
			}

			/// <summary>
			/// The sideways flag is ignored; only the direction is passed on.
			/// </summary>
			public override System.Windows.Rect ComputeBoundingBox(bool rightToLeft, bool sideways)
			{
				return (System.Windows.Rect)this.EmbeddedObject.ComputeBoundingBox(rightToLeft);
			}

			/// <summary>
			/// Nothing is drawn into the WPF context; only the origin is kept, for FormatLine to
			/// read.
			/// </summary>
			public override void Draw(DrawingContext drawingContext, System.Windows.Point origin, bool rightToLeft, bool sideways)
			{
				this.DrawOrigin = (Point)origin;
			}

			/// <summary>
			/// Maps each library break condition to the WPF value of the same name, and throws on
			/// any other value.
			/// </summary>
			static System.Windows.LineBreakCondition ConvertLineBreakCondition(LineBreakCondition value)
			{
				switch (value)
				{
					case LineBreakCondition.BreakRestrained:
						return System.Windows.LineBreakCondition.BreakRestrained;
					case LineBreakCondition.BreakPossible:
						return System.Windows.LineBreakCondition.BreakPossible;
					case LineBreakCondition.BreakDesired:
						return System.Windows.LineBreakCondition.BreakDesired;
					case LineBreakCondition.BreakAlways:
						return System.Windows.LineBreakCondition.BreakAlways;
					default:
						throw new InvalidOperationException();
				}
			}
		}
	}
}
