using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using External.Pdf.Fixed;

namespace External.Fixed.Content
{
	/// <summary>
	/// Wraps a WPF typeface with the document's width, Unicode and encoding maps; ascent and
	/// descent are em fractions, descent is usually negative.
	/// </summary>
	internal sealed class Font
	{
		private readonly Typeface typeface;
		private readonly GlyphTypeface glyphTypeface;
		private readonly CharWidthMap charWidthMap;
		private readonly UnicodeMap unicodeMap;
		private readonly FontEncoding fontEncoding;

		private readonly double ascent;
		private readonly double descent;
		private readonly bool isCid;

		private string name;
		private double? whitespaceAdvanceWidth;

		public Font(Typeface typeface, GlyphTypeface glyphTypeface,
			CharWidthMap charWidthMap, UnicodeMap unicodeMap, FontEncoding fontEncoding,
			double? ascent, double? descent, bool isCid)
		{
			this.typeface = typeface;
			if (glyphTypeface == null)
				typeface.TryGetGlyphTypeface(out glyphTypeface);
			this.glyphTypeface = glyphTypeface;
			this.charWidthMap = charWidthMap;
			this.unicodeMap = unicodeMap;
			this.fontEncoding = fontEncoding;

			// A loaded glyph typeface wins over the document's metrics, which are in thousandths
			// of an em (800 becomes 0.8).
			if (this.glyphTypeface != null)
				this.ascent = this.glyphTypeface.Baseline;
			else if (ascent != null)
				this.ascent = ascent.Value / 1000;
			else
				this.ascent = typeface.FontFamily.Baseline;

			if (this.glyphTypeface != null)
				this.descent = this.ascent - this.glyphTypeface.Height;
			else if (descent != null)
				this.descent = descent.Value / 1000;
			else
				this.descent = typeface.FontFamily.Baseline - typeface.FontFamily.LineSpacing;

			this.isCid = isCid;
		}

		/// <summary>
		/// Only the typeface is set here, so the glyph typeface, maps and metrics stay null or
		/// zero.
		/// </summary>
		public Font(string name, bool isBold, bool isItalic)
		{
			this.typeface = new Typeface(new FontFamily(name), isItalic ? FontStyles.Italic : FontStyles.Normal,
				isBold ? FontWeights.Bold : FontWeights.Normal, FontStretches.Normal);
		}

		public string Name
		{
			get
			{
				if (name == null)
				{
					var name = typeface.FontFamily.Source;

					// Strips the "./#" prefix that a family resolved against a base URI carries.
					if (name.StartsWith("./#", StringComparison.Ordinal))
						name = name.Substring(3);

					var weight = this.typeface.Weight;
					// Normal and bold are carried by the Bold flag; other weights are kept in the
					// name, added once.
					if (weight != FontWeights.Normal && weight != FontWeights.Bold)
					{
						var weightName = " " + weight;
						if (!name.EndsWith(weightName, StringComparison.Ordinal))
							name += weightName;
					}

					if (name == "STIXGeneral")
						name = "Cambria Math";

					this.name = name;
				}

				return this.name;
			}
		}

		public bool Bold
		{
			get { return this.typeface.Weight == FontWeights.Bold; }
		}

		public bool Italic
		{
			get { return this.typeface.Style == FontStyles.Italic || this.typeface.Style == FontStyles.Oblique; }
		}

		public CharWidthMap WidthMap
		{
			get { return this.charWidthMap; }
		}

		public UnicodeMap UnicodeMap
		{
			get { return this.unicodeMap; }
		}

		public FontEncoding Encoding
		{
			get { return this.fontEncoding; }
		}

		public double Ascent
		{
			get { return this.ascent; }
		}

		public double Descent
		{
			get { return this.descent; }
		}

		public bool IsCid
		{
			get { return this.isCid; }
		}

		/// <summary>
		/// Gets the WPF glyph typeface, or <c>null</c> if it
		/// could not be instantiated.
		/// </summary>
		public GlyphTypeface ToWpfGlyphTypeface()
		{
			return this.glyphTypeface;
		}

		/// <summary>
		/// Gets the width of the space (0x20) glyph in em sizes.
		/// </summary>
		public double GetWhitespaceAdvanceWidth()
		{
			// Cached after the first call; a font without a space glyph falls back to glyph 0's
			// width.
			if (whitespaceAdvanceWidth == null)
			{
				// WPF is quirky - we need to sort of fake a single-character formatting
				// to get at the actually used glyph typeface.
				var effectiveGlyphTypeface = this.glyphTypeface
					?? GetFallbackGlyphTypeface(" ");

				ushort glyphIndex;
				if (!effectiveGlyphTypeface.CharacterToGlyphMap.TryGetValue(0x20, out glyphIndex))
					glyphIndex = 0;

				whitespaceAdvanceWidth = effectiveGlyphTypeface.AdvanceWidths[glyphIndex];
			}

			return whitespaceAdvanceWidth.Value;
		}

		/// <summary>
		/// As a workaround for WPF bugs, gets a glyph typeface for a given
		/// text fragment even if there's no suitable loaded font.
		/// </summary>
		public GlyphTypeface GetFallbackGlyphTypeface(string text)
		{
			// WPF is quirky - we need to sort of fake a single-character formatting
			// to get at the actually used glyph typeface.
			var formattedText = new FormattedText(text,
				CultureInfo.InvariantCulture, FlowDirection.LeftToRight, typeface, 10, Brushes.Black);

			// Draw to obtain actual font fallback.
			DrawingGroup drawing = new DrawingGroup();
			// The group must be closed before its children can be read.
			using (var context = drawing.Open())
				context.DrawText(formattedText, new System.Windows.Point(0, 0));

			foreach (var glyph in EnumerateDrawings<GlyphRunDrawing>(drawing))
				return glyph.GlyphRun.GlyphTypeface;

			return null;
		}

		private static IEnumerable<T> EnumerateDrawings<T>(DrawingGroup drawingGroup)
			where T : System.Windows.Media.Drawing
		{
			foreach (var drawing in drawingGroup.Children)
			{
				var group = drawing as DrawingGroup;
				if (group != null)
				{
					foreach (var d in EnumerateDrawings<T>(group))
						yield return d;
				}
				else
				{
					// Any non-group child is cast to T, so a child of another type throws here.
					yield return (T)drawing;
				}
			}
		}
	}
}
