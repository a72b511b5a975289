/*
 * Builds a paragraph of styled text, breaks it into lines with a text formatter, and measures and
 * draws the result. A caller opens a paragraph with Initialize, adds runs with SetProperties,
 * Append and AppendLine, then calls Format. Format asks the formatter for one line after another
 * until the text is used up. Width, Height and Baseline are then read lazily from the line
 * collection's cache. Separate helpers measure single strings, either through the same formatting
 * path or by summing glyph advances from the font's character map. The formatter gets its fonts
 * from a font package that is created on first use and disposed with this object.
 */
namespace GemBox.Drawing
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Linq;

	internal sealed class FormattedText : IDisposable, IFontProvider
	{
		public double Width
		{
			get
			{
				return lines.GetWidth();
			}
		}

		public double Height
		{
			get
			{
				return lines.GetHeight();
			}
		}

		public double Baseline
		{
			get
			{
				return lines.GetBaseline();
			}
		}

		static GemBox.Drawing.Text.Formatting.TextFormattingMode ToTextFormattingMode(GemBox.Drawing.Text.Formatting.TextFormattingMode textFormattingMode, TextRenderingSettings renderingMode)
		{
			// An explicit formatting mode wins; only Default defers to the rendering settings' own
			// choice.
			return textFormattingMode == GemBox.Drawing.Text.Formatting.TextFormattingMode.Default ? renderingMode.ahml() : textFormattingMode;
		}

		public FormattedText(GemBox.Drawing.Text.Formatting.TextFormattingMode prioritizedTextFormattingMode = GemBox.Drawing.Text.Formatting.TextFormattingMode.Default, TextRenderingSettings renderingMode = default)
		{
			// Passing this as the font provider makes the formatter draw fonts from the lazily
			// created package.
			formatter = TextFormatter.advm(this, false, double.NaN, ToTextFormattingMode(prioritizedTextFormattingMode, renderingMode));
		}

		public ParagraphScope Initialize(Typeface typeface, double size, Language language, TextColor color, TypographyFeatures typographyFeatures, TextDecoration underline = null, TextDecoration strikethrough = null, FlowDirection2 flowDirection = FlowDirection2.LeftToRight, TextAlignment2 textAlignment = TextAlignment2.Left, double indent = 0.0, double lineHeight = 0.0)
		{
			paragraphBuilder.SetAllProperties(typeface, size, language, color, typographyFeatures, underline, strikethrough, flowDirection, textAlignment, indent, lineHeight);
			// Disposing the returned scope resets the builder, so callers should wrap it in using
			// before starting another paragraph.
			return new ParagraphScope(this);
		}

		public FormattedText SetProperties(Typeface typeface, double size, Language language, TextColor color, TypographyFeatures typographyFeatures, TextDecoration underline, TextDecoration strikethrough)
		{
			paragraphBuilder.SetRunProperties(typeface, size, language, color, typographyFeatures, underline, strikethrough);
			return this;
		}

		public FormattedText Append(string value)
		{
			paragraphBuilder.AppendText(value);
			return this;
		}

		public FormattedText AppendLine()
		{
			paragraphBuilder.AppendLineBreak();
			return this;
		}

		public FormattedText Format(double maxTextWidth = 0.0)
		{
			// Without this, lines from an earlier Format call would pile up and stale cached sizes
			// would be returned.
			lines.ClearLayout();
			var paragraphProperties = paragraphBuilder.Build();
			int startIndex = 0;

			// Each pass starts where the previous line ended, so the loop advances only if every
			// returned line consumes at least one character. Empty text yields no lines, and
			// Width, Height and Baseline all stay 0.
			while (startIndex < paragraphProperties.GetText().Length)
			{
				TextLine line = formatter.__n59a672626bcb679de8496ba9(paragraphProperties, startIndex, maxTextWidth, null);
				lines.Add(line);

				startIndex += line.Length();
			}

			return this;
		}

		public IEnumerable<LineElement> FormatLineElements(string text, Typeface typeface, double size, Language language, TextColor color, TypographyFeatures typographyFeatures, TextDecoration underline = null, TextDecoration strikethrough = null, FlowDirection2 flowDirection = FlowDirection2.LeftToRight)
		{
			// As an iterator, none of this runs until enumeration starts, and the scope resets the
			// builder only when enumeration ends or the enumerator is disposed.
			using (Initialize(typeface, size, language, color, typographyFeatures, underline, strikethrough, flowDirection))
			{
				Append(text);
				Format();

				// Only the first line's elements are yielded; any text formatted onto later lines
				// is ignored.
				if (lines.Count > 0)
				{
					foreach (var item in lines[0].AsSpan())
					{
						yield return item;
					}
				}
			}
		}

		public System.Numerics.Vector2 GetOrigin(Rect2 rectangle, System.Numerics.Vector2 alignment, double scale = 1.0)
		{
			double alignmentX = alignment.X;
			// Right-to-left paragraphs mirror horizontal alignment, so 0.25 becomes 0.75. For
			// example, a rectangle 100 wide, text 40 wide, scale 1 and alignment 0.5 give an
			// offset of 30.
			if (paragraphBuilder.ParagraphProperties().goa() == FlowDirection2.RightToLeft)
			{
				alignmentX = 1 - alignmentX;
			}

			return VectorFactory.pyi(
				rectangle.kfe() + (rectangle.kfi() - Width * scale) * alignmentX,
				rectangle.kfg() + (rectangle.kfk() - Height * scale) * alignment.Y);
		}

		internal double MeasureStringWidth(string text, Font font, TypographyFeatures typographyFeatures, FlowDirection2 flowDirection = FlowDirection2.LeftToRight, bool useAdvancedTextFormatting = false)
		{
			// Typography features or a request for advanced formatting force full line formatting;
			// otherwise plain glyph advances are summed.
			if (typographyFeatures.alnf() > 0 || useAdvancedTextFormatting)
			{
				// Returning early avoids formatting an empty run and reading from the default
				// element that LastOrDefault would give.
				if (text.Length == 0)
				{
					return 0.0;
				}

				var lastLineElement = FormatLineElements(text, font.GetDescriptor().agxj(), font.GetSize(), Language.tcr(), dys.ajtb, typographyFeatures, null, null, flowDirection).LastOrDefault();
				// The width is the last element's X position plus a measure taken from that
				// element's glyph run.
				return lastLineElement.GetPosition().X + lastLineElement.GetGlyphRun().hll();
			}
			else
			{
				var characterMap = font.GetDescriptor().agxy();
				var glyphAdvances = font.GetDescriptor().agxz();
				int totalAdvance = 0;
				bool hasGlyph = false;

				var codePoints = new CodePoints.CodePointCursor(text);
				while (codePoints.MoveNext())
				{
					int codePoint = codePoints.Current;
					// Variation selectors add no advance of their own.
					if (CodePoints.IsVariationSelector(codePoint))
					{
						continue;
					}

					int glyphIndex;
					// A code point with a following code point is first looked up as a pair,
					// falling back to a lookup of the code point alone.
					if (!codePoints.HasLookahead() || !characterMap.TryGetValue(codePoint, codePoints.GetLookaheadCodePoint(), out glyphIndex))
					{
						characterMap.TryGetValue(codePoint, out glyphIndex);
					}

					totalAdvance += glyphAdvances[glyphIndex];
					hasGlyph = true;
				}

				// Text made only of skipped code points is still charged the advance of glyph 0
				// once.
				if (!hasGlyph && text.Length > 0)
				{
					totalAdvance = glyphAdvances[0];
				}

				// Advances are integers in font units scaled by the size ratio. For example, 500 +
				// 600 = 1100 with a ratio of 0.012 gives 13.2.
				return totalAdvance * font.GetSizeRatio();
			}
		}

		internal TextSize MeasureStringSize(string text, Font font, TextMetricsContext textMetricsContext)
		{
			return new TextSize(
				MeasureStringWidth(text, font, TypographyFeatures.alnc),
				font.MeasureSpan(textMetricsContext, out _));
		}

		/// <summary>
		/// A negative width means the string has not been measured yet; the measured value is
		/// written back so the caller can reuse it. Width is measured only when horizontal
		/// alignment is nonzero.
		/// </summary>
		internal System.Numerics.Vector2 MeasureOrigin(string text, Font font, Rect2 rectangle, System.Numerics.Vector2 alignment, TextMetricsContext textMetricsContext, ref double width)
		{
			double pointX = rectangle.kfe(), pointY = rectangle.kfg();

			if (alignment.X != 0)
			{
				if (width < 0)
				{
					width = MeasureStringWidth(text, font, TypographyFeatures.alnc);
				}
				pointX += (rectangle.kfi() - width) * alignment.X;
			}

			// A negative vertical alignment leaves the rectangle's top untouched and skips the
			// baseline offset.
			if (alignment.Y >= 0)
			{
				var ascent = font.MeasureSpan(textMetricsContext, out double baselineOffset);

				if (alignment.Y != 0)
				{
					pointY += (rectangle.kfk() - ascent) * alignment.Y;
				}

				pointY += baselineOffset;
			}

			return VectorFactory.pyi(pointX, pointY);
		}

		/// <summary>
		/// Setting the package to null stops a second Dispose from disposing it again.
		/// </summary>
		public void Dispose()
		{
			formatter.Dispose();
			if (fontPackage != null)
			{
				fontPackage.Dispose();
				fontPackage = null;
			}
		}

		public override string ToString()
		{
			return paragraphBuilder.ToString();
		}

		internal void Draw(DrawingContext drawingContext, System.Numerics.Vector2 origin, float scale)
		{
			bool saved = false;
			// The transform holds both the scale and the translation to the origin, so origin is
			// zeroed and lines are laid out in unscaled units. Save and Restore undo the transform
			// afterwards.
			if (scale != 1)
			{
				saved = true;
				drawingContext.Save();
				drawingContext.SetTransform(new System.Numerics.Matrix3x2(scale, 0f, 0f, scale, origin.X, origin.Y));
				origin = default;
			}

			for (int i = 0; i < lines.Count; i++)
			{
				TextLine line = lines[i];
				line.Render(drawingContext, origin);
				// Lines are stacked by each line's Descent, the same quantity GetHeight sums.
				origin.Y += (float)line.Descent();
			}

			if (saved)
			{
				drawingContext.Restore();
			}
		}

		void Reset()
		{
			paragraphBuilder.Reset();
		}

		/// <summary>
		/// The package is created on first request and reused after that.
		/// </summary>
		FontPackage IFontProvider.GetResult() => fontPackage ?? (fontPackage = new FontPackage(false));

		readonly TextFormatter formatter;
		FontPackage fontPackage;
		readonly ParagraphBuilder paragraphBuilder = new ParagraphBuilder();

		readonly LineCollection lines = new LineCollection();

		public struct ParagraphScope : IDisposable
		{
			public void Dispose()
			{
				formattedText.Reset();
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			readonly FormattedText formattedText;

			internal ParagraphScope(FormattedText formattedText)
			{
				this.formattedText = formattedText;
			}
		}

		/// <summary>
		/// Holds the formatted lines and caches their derived sizes until ClearLayout runs.
		/// </summary>
		sealed class LineCollection : List<TextLine>
		{
			/// <summary>
			/// The width is the widest line, or 0 when there are no lines.
			/// </summary>
			public double GetWidth()
			{
				if (width == null)
				{
					double num = 0.0;
					if (Count > 0)
					{
						num = base[0].Width();
						for (int i = 1; i < Count; i++)
						{
							double num2 = base[i].Width();
							if (num2 > num)
							{
								num = num2;
							}
						}
					}
					width = new double?(num);
				}
				return width.GetValueOrDefault();
			}

			public double GetHeight() //Height
			{
				if (height == null)
				{
					double num = 0.0;
					for (int i = 0; i < Count; i++)
					{
						num += base[i].Descent();
					}
					height = new double?(num);
				}
				return height.GetValueOrDefault();
			}

			public double GetBaseline() //Baseline
			{
				if (baseline == null)
				{
					// The baseline comes from the first line's Ascent only.
					baseline = new double?((Count > 0) ? base[0].Ascent() : 0.0);
				}
				return baseline.GetValueOrDefault();
			}

			public void ClearLayout()
			{
				Clear();
				width = null;
				height = null;
				baseline = null;
			}

			// Cached measurements. They need to be cleared after each text formatting.
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			double? width;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			double? height;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			double? baseline;
		}
	}
}
