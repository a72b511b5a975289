using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using GemBox.Drawing.Text;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Content.Text.FontPrograms;

namespace GemBox.Pdf.Rendering;

internal sealed class WpfGlyphRunBuilder
{
	private readonly WpfRendererContext context;
	private readonly StringBuilder unicodeBuilder = new();

	internal WpfGlyphRunBuilder(WpfRendererContext context)
		=> this.context = context;

	public GlyphRun? CreateGlyphRun(PdfTextContent textContent, double renderingEmSize, Point baselineOrigin, double advanceWidthScale)
	{
		PdfTextGlyphCollection glyphs = textContent.Glyphs;

		if (glyphs.Count == 0)
			return null;

		char[] characters = glyphs.ToCharArray();

		PdfBasicFont font = textContent.formatData.Text.Font;

		// The scan and replacement run only for Type3 fonts; the check covers 0, but only 1 to 31
		// become spaces, so NUL characters are kept.
		if (font.Subtype == PdfObjectType.Type3 && characters.Any(x => x <= 31))
		{
			// Change control characters which are not supported in WPF.
			for (int i = 0; i < characters.Length; i++)
				if (characters[i] is >= (char) 1 and <= (char) 31)
					characters[i] = ' ';
		}

		var glyphTypeface = GetGlyphTypeface(textContent, characters, out var isFallbackGlyphTypeface);

		if (glyphTypeface == null)
			return null;

		// Glyph indices and advance widths are both produced one per PDF glyph, so the arrays have
		// the same length.
		var glyphIndices = this.GetGlyphIndices(font, glyphs, glyphTypeface, isFallbackGlyphTypeface).ToArray();
		var advanceWidths = this.GetAdvanceWidths(glyphs, textContent.transform, advanceWidthScale, baselineOrigin.X).ToArray();

		// Passing null characters fails with ApplicationException - A glyph run cannot be constructed without a valid UnicodeString and ClusterMap. If the glyph run represents a series of ligatures, specify a ClusterMap.
		ushort[]? clusterMap = null;

		// When the counts differ, an all-zero cluster map ties every character to the first glyph
		// so WPF accepts the mismatched lengths.
		if (glyphIndices.Length != characters.Length)
		{
			// Passing null clusterMap fails with ArgumentNullException - Only one item is present in the Cluster Map when there are 0 characters in the UnicodeString.
			// Clusters should have a item in the list for each character in the UnicodeString.
			clusterMap = new ushort[characters.Length];
		}

		return new GlyphRun(
			glyphTypeface,
			0,
			false,
			renderingEmSize,
			glyphIndices,
			baselineOrigin,
			advanceWidths,
			null,
			// Passing null or empty or whitespace string fails with exception.
			// Moving passing characters from UnicodeString up to Characters fails with NotSupportedException - Cannot use direction control characters as Characters.
			characters,
			null,
			clusterMap,
			null,
			null);
	}

	// Simple fonts (PdfType1Font, PdfType3Font, PdfTrueTypeFont and PdfMMType1Font):
	//  - Font characters are mapped in the to glyphs (GlyphTypeface character map) from the Font 'Encoding', 'Differences' array, BaseFont, 'Symbolic' flags, and AdobeGlyphList table
	//  - If the 'Symbolic' flag is set (Font is symbolic since metadata applies only to the content font):
	//    - Character codes are mapped to first the 'Encoding' and then 'Differences' array and finally to the glyph.
	//    - If, baseFont and font program (or CFF) is not embedded, TrueType font is replaced by the Symbol font and otherwise by the opposite font, regardless of IsSymbol property
	//  - If the 'Symbolic' flag is not set:
	//	  - Character codes are mapped first the 'Encoding' and then 'Differences' array and finally to the glyph.
	//  - If the 'Symbolic' flag is not set OR the byte does not exist in the 'Encoding' or 'Differences' array:
	//    - If BaseFont is defined, BaseFont encoding is used and if the byte is not present then character encoding of current font (Font property - e.g. this.Font) is used.
	// Composite fonts (PdfType0Font) - used since PDF 1.2 (have FontDescriptor and SHOULD have Widths array)
	//  - Font characters are mapped in the to glyphs (GlyphTypeface character map) from the Font 'CMap' (FontDictionary), FontFile3 and 'CIDToGIDMap'
	//  - Simple 16-bit CID-keyed font - CIDFontType2 (PdfType2CIDFont - descendant font)
	//    - Character codes (1 or 2 bytes to CID with CMap, otherwise 1 byte to CID with this.FaceMapFile (FontDictionary))
	//    - CIDToGIDMap which works on character codes not CIDs (PdfType2CIDFont.CIDToGIDMap). Rendering font mismatch with regards to 'CMap'!
	//  - CID-keyed font - CIDFontType0 (PdfType0CIDFont - descendant font)
	//    - Character codes (1-4 bytes to CID with 'CMap', otherwise 1 byte to CID, 2 bytes to GID)
	//    - 'CIDToGIDMap' is used for mapping character codes to glyphs (GlyphTypeface character map) mainly in Arabic languages
	private IEnumerable<ushort> GetGlyphIndices(PdfBasicFont font, PdfTextGlyphCollection glyphs, GlyphTypeface glyphTypeface, bool isFallbackGlyphTypeface)
	{
		if (!isFallbackGlyphTypeface)
		{
			// If the glyph typeface is not fallback glyph typeface, it can be assumed that the font's character codes will be mapped to unicode correctly.
			if (font.IsSimple)
			{
				var simpleFont = (PdfSimpleFont) font;
				bool isSymbolic = simpleFont.FontDescriptor.Flags.IsSymbolic();

				// TrueType font embedded with the MacRomanEncoding must map the glyph codes from the table and ignore the font's cmap table.
				if (glyphTypeface.FontUri is WpfPackFontUri fontUri && fontUri.IsCMapMacRoman)
				{
					foreach (PdfTextGlyph glyph in glyphs)
					{
						// For embedded symbolic TrueType fonts the character codes must be mapped directly to the glyphs. 
						int codePoint = isSymbolic && glyph.Id < 32 ? glyph.Id : WpfPackFontUri.GetCharFromMacRomanCode(glyph.Id);
						yield return glyphTypeface.CharacterToGlyphMap.TryGetValue(codePoint, out var glyphIndex) ? glyphIndex : (ushort) 0;
					}
				}
				else if ((simpleFont.Encoding != null) || (simpleFont.ImplicitBaseEncoding != null)) // If the font is symbolic the we might not define any encoding.
				{
					if (!isSymbolic)
					{
						// Use when some encoding is defined and font is not symbolic.

						// Character codes are extracted by the simple font encoding to the glyph names which are then turned to unicode.
						foreach (PdfTextGlyph glyph in glyphs)
						{
							// Simple font codes are single bytes, so the glyph id is cut to its
							// low byte.
							var unicode = simpleFont.Decode((byte) glyph.Id);

							if (unicode.Array != null)
							{
								this.unicodeBuilder.Length = 0;
								AdobeGlyphList.ToString(unicode, addExceptionStrings: false, this.unicodeBuilder);

								// Only a glyph name that gives exactly one UTF-16 character can be
								// looked up; ligature or surrogate names fall back to glyph 0.
								if (this.unicodeBuilder.Length == 1)
									yield return glyphTypeface.CharacterToGlyphMap.TryGetValue((int) this.unicodeBuilder[0], out var index) ? index : (ushort) 0;
								else
									yield return 0;
							}
							else
							{
								yield return 0;
							}
						}
					}
					else
					{
						// Use when some encoding is defined and font is symbolic.

						// Character codes are directly mapped to the fonts cmap table.
						foreach (PdfTextGlyph glyph in glyphs)
						{
							yield return glyphTypeface.CharacterToGlyphMap.TryGetValue(glyph.Id, out var glyphIndex) ? glyphIndex : (ushort) 0;
						}
					}
				}
				else
				{
					// Use when no encoding is defined.

					// Character codes are directly mapped to the fonts cmap table.
					foreach (PdfTextGlyph glyph in glyphs)
					{
						yield return glyphTypeface.CharacterToGlyphMap.TryGetValue(glyph.Id, out var glyphIndex) ? glyphIndex : (ushort) 0;
					}
				}
			}
			else
			{
				// Use when font is composite.

				var type0Font = (PdfType0Font) font;
				var cidFont = type0Font.DescendantFont;

				if (cidFont is PdfType2CIDFont type2CIDFont)
				{
					if (type2CIDFont.CIDToGIDMap != null)
					{
						// Mapping from CID to GID needs to be manually handled.
						foreach (PdfTextGlyph glyph in glyphs)
						{
							// The mapping is done by the font object, so indices do not go through
							// the WPF character map.
							yield return type2CIDFont.GetGlyphIndex(glyph.Id);
						}
					}
					else
					{
						// Mapping from CID to GID is handled by cmap table in embedded TrueType font (otherwise PDF must specify CIDToGIDMap which 'Identity').
						foreach (PdfTextGlyph glyph in glyphs)
						{
							yield return (ushort) glyph.Id;
						}
					}
				}
				else
				{
					var type0CIDFont = cidFont as PdfType0CIDFont;

					if (type0CIDFont?.EmbeddedFontProgram is PdfOpenTypeFontProgram)
					{
						// Mapping from CID to GID is handled by CFF data (if CFF is not dependent, CFF charset, encoding, private dictionary and global subroutines are empty).
						foreach (PdfTextGlyph glyph in glyphs)
						{
							yield return (ushort) glyph.Id;
						}
					}
					else
					{
						// PDF references not embedded font.
						// We can try to map the Unicode value but it fails mostly since CID is not mapped to Unicode value in most PDF documents.

						int glyphIndicesCount = glyphs.Count;

						for (int i = 0; i < glyphIndicesCount; i++)
							yield return 0;
					}
				}
			}
		}
		else
		{
			// Use the underlying textValue.

			if (glyphTypeface.Symbol)
			{
				// Use when font is symbol font.

				foreach (var glyph in glyphs)
				{
					yield return (ushort) glyph.Id; //glyph.Id shouldn't be larger than ushort.MaxValue.
				}
			}
			else
			{
				// Use when font is not symbol.

				// ToUnicode CMap was probably not defined or couldn't be used to produce the textValue characters.

				foreach (var glyph in glyphs)
				{
					char c = glyph.TextValue[0];

					if (c == '\uFFFD')
					{
						// At least handle space & new lines.
						yield return glyph.Id is 10 /*unicode new line code*/ or 13 /*unicode carriage return code*/ ? (glyphTypeface.CharacterToGlyphMap.TryGetValue(32, out var index) ? index : (ushort) 0) : (ushort) glyph.Id; //glyph.Id shouldn't be larger than ushort.MaxValue.
					}
					else
					{
						yield return glyphTypeface.CharacterToGlyphMap.TryGetValue(c, out var glyphIndex) ? glyphIndex : (ushort) 0;
					}
				}
			}
		}
	}

	private IEnumerable<double> GetAdvanceWidths(PdfTextGlyphCollection glyphs, PdfMatrix transform, double advanceWidthScale, double displacement)
	{
		int count = glyphs.Count;

		if (count == 0)
			yield break;

		// The inverse text transform maps glyph bounds back to the text baseline, so advances are
		// measured along the run's direction.
		transform.Invert();

		// The first glyph only sets the initial displacement.
		GetAdvance(glyphs[0], transform, advanceWidthScale, ref displacement);

		foreach (var glyph in glyphs.Skip(1))
		{
			// Each advance is the gap from the previous glyph's left edge to this one, giving n -
			// 1 values plus the final 0 for n glyphs.
			yield return GetAdvance(glyph, transform, advanceWidthScale, ref displacement);
		}

		// Final Advance always needs to be 0.
		yield return 0;
	}

	private static double GetAdvance(PdfTextGlyph glyph, PdfMatrix transform, double scale, ref double displacement)
	{
		PdfQuad glyphBounds = glyph.Bounds;
		transform.Transform(ref glyphBounds);

		var advanceWidth = glyphBounds.Left * scale;
		var delta = advanceWidth - displacement;

		// Negative gaps become 0 because WPF advances cannot step back; overlapping glyphs then
		// share a position and later ones drift right.
		if (delta < 0)
			delta = 0;

		// The unclamped position is stored so a clamp does not push later glyphs further out;
		// lefts 10, 8 and 15 give advances 0 then 7.
		displacement = advanceWidth;

		return delta;
	}

	private GlyphTypeface? GetGlyphTypeface(PdfTextContent textContent, char[] characters, out bool isFallbackGlyphTypeface)
	{
		GemBox.Drawing.StyleSimulations styleSimulations = GemBox.Drawing.StyleSimulations.None;

		if (textContent.formatData.IsBoldSimulated)
			styleSimulations |= GemBox.Drawing.StyleSimulations.BoldSimulation;

		if (textContent.textTransform.IsObliqueSimulated)
			styleSimulations |= GemBox.Drawing.StyleSimulations.ItalicSimulation;

		var glyphTypeface = this.context.GetGlyphTypeface(textContent.formatData.Text.Font, styleSimulations, out isFallbackGlyphTypeface);

		if (glyphTypeface == null)
		{
			// When the font gives no typeface, one is taken from how WPF lays out the text itself,
			// so the result is always treated as a fallback.
			glyphTypeface = this.GetFallbackGlyphTypeface(textContent.formatData.Text.Font, styleSimulations, new string(characters));
			isFallbackGlyphTypeface = true;
		}

		return glyphTypeface;
	}

	// Bypasses "No glyphs found in the font." exception and missing textValue.
	private GlyphTypeface? GetFallbackGlyphTypeface(PdfBasicFont font, GemBox.Drawing.StyleSimulations styleSimulations, string text)
	{
		var formattedText = new FormattedText(text, CultureInfo.InvariantCulture, FlowDirection.LeftToRight, this.context.GetTypeface(font, styleSimulations), 10, Brushes.Black);

		var drawingGroup = new DrawingGroup();
		using (var drawingContext = drawingGroup.Open())
			drawingContext.DrawText(formattedText, default);

		GlyphTypeface? glyphTypeface = null;
		// -1 means the first typeface has not been counted yet, so the count is only computed once
		// a second typeface appears.
		int missingCharacterCount = -1;

		foreach (var tfce in GetContentDrawings<GlyphRunDrawing>(drawingGroup).Select(glyphRunDrawing => glyphRunDrawing.GlyphRun.GlyphTypeface))
		{
			if (glyphTypeface == null)
			{
				glyphTypeface = tfce;
			}
			// First check if any GlyphTypeface has some glyphs.
			else if (!ReferenceEquals(tfce, glyphTypeface))
			{
				// Check for the amount of unsupported glyphs and use the preferred one.

				// Lazy evaluation, calculate it only once if we found at least two GlyphTypefaces.
				if (missingCharacterCount == -1)
				{
					missingCharacterCount = CountGlyphTypefaceUnsupportedGlyphs(glyphTypeface, text);

					// Use when only one GlyphTypeface is preferred.
					if (missingCharacterCount == 0)
						break;
				}

				int missingCharacterCount2 = CountGlyphTypefaceUnsupportedGlyphs(tfce, text);

				// Use when one GlyphTypeface is preferred.
				if (missingCharacterCount2 < missingCharacterCount)
				{
					missingCharacterCount = missingCharacterCount2;
					glyphTypeface = tfce;

					// Use when only one GlyphTypeface is preferred.
					if (missingCharacterCount == 0)
						break;
				}
			}
		}

		return glyphTypeface;
	}

	private static IEnumerable<T> GetContentDrawings<T>(DrawingGroup group) where T : System.Windows.Media.Drawing
	{
		foreach (var child in group.Children)
		{
			if (child is DrawingGroup childGroup)
			{
				foreach (T drawingGroup in GetContentDrawings<T>(childGroup))
					yield return drawingGroup;
			}
			else
			{
				// Any non-group child is cast to T, so a child of another drawing type would throw
				// an InvalidCastException.
				yield return (T) child;
			}
		}
	}

	private static int CountGlyphTypefaceUnsupportedGlyphs(GlyphTypeface glyphTypeface, string text)
	{
		int missingCharacterCount = 0;
		var charMap = glyphTypeface.CharacterToGlyphMap;

		for (int i = 0; i < text.Length;)
		{
			int codePoint = UnicodeUtility.GetCodePoint(text, i, out var charCount, out var isValidPair);
			i += charCount;

			// Invalid surrogates, unmapped code points and glyph 0, which is the missing-glyph
			// index, all count as missing.
			if (!isValidPair || !charMap.TryGetValue(codePoint, out var glyph) || glyph == 0)
			{
				missingCharacterCount++;
			}
		}

		return missingCharacterCount;
	}
}
