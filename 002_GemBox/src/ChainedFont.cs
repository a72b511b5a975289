/*
 * Assigns each character a one-byte code in one of two lazily created Type1 fonts: a standard font
 * that uses the shared encoding for characters that encoding covers, and a custom font whose own
 * encoding grows as new characters arrive. Each decoded character is cached as a GlyphEntry, and a
 * child built from a parent checks the parent chain first while sharing its encoding, width table
 * and ToUnicode flag. Widths go into sampled curves and ToUnicode mappings into character maps
 * that share one buffer. ResetState pushes width and ToUnicode changes into the fonts only when
 * the counts have grown since the last push.
 */
using System.Collections.Generic;
using GemBox.Pdf.Content.Text;

internal sealed class ChainedFont : TextStateBase
{
	readonly ChainedFont parent;
	readonly EncodingMap2 encoding;
	readonly Dictionary<char, int> glyphWidthsTable;
	readonly bool useToUnicode;
	PdfFontType1 standardFont;
	PdfFontType1 customFont;
	SampledCurve3 standardWidths;
	SampledCurve3 customWidths;
	FontEncoding2 customEncoding;
	CharacterMap standardUnicodeMap;
	CharacterMap customUnicodeMap;
	BufferWriter unicodeBuffer;
	int glyphCountThreshold;
	int standardWidthsThreshold;
	int customWidthsThreshold;
	readonly Dictionary<char, GlyphEntry> glyphs = new Dictionary<char, GlyphEntry>();

	public ChainedFont(GlyphMapResult glyphMap, Dictionary<char, int> fallbackGlyphWidthsTable)
		: base(FontDescriptor3.Clone(glyphMap.wwk()))
	{
		// When the glyph map carries the shared default encoding, the custom encoding table is
		// used instead; any other encoding is kept as given.
		encoding = ReferenceEquals(glyphMap.wwl(), EncodingTables2.GetDefaultEncoding()) ? EncodingTables2.GetCustomEncoding() : glyphMap.wwl();
		glyphWidthsTable = fallbackGlyphWidthsTable;
		useToUnicode = FontFlags.lod(document.avnt());
	}

	/// <summary>
	/// A child starts with an empty glyph cache, but it reuses the parent's encoding and width
	/// table, so a character cached in the parent keeps the same code and width here.
	/// </summary>
	public ChainedFont(ChainedFont parent)
		: base(FontDescriptor3.Clone(parent.document))
	{
		this.parent = parent;
		encoding = parent.encoding;
		glyphWidthsTable = parent.glyphWidthsTable;
		useToUnicode = parent.useToUnicode;
	}

	/// <summary>
	/// Created on first use. The ToUnicode map exists only when useToUnicode is set; otherwise null
	/// is passed and standardUnicodeMap stays null. standardWidths is assigned here, so code that
	/// adds standard widths must call this first.
	/// </summary>
	PdfFontType1 GetStandardFont()
	{
		if (standardFont == null)
		{
			if (useToUnicode)
			{
				standardUnicodeMap = new CharacterMap(null, ColorStopDefaults.GetBinaryStops(), new Dictionary<ByteSegment, ByteSegment>());
				if (unicodeBuffer == null)
				{
					unicodeBuffer = new BufferWriter();
				}
			}

			standardFont = new PdfFontType1(this, standardUnicodeMap, standardWidths = new SampledCurve3(), document, null, encoding);
		}

		return standardFont;
	}

	/// <summary>
	/// Unlike the standard font, this always creates a ToUnicode map, and it passes customEncoding
	/// where the standard font passes the shared encoding.
	/// </summary>
	PdfFontType1 GetCustomFont()
	{
		if (customFont == null)
		{
			customEncoding = new FontEncoding2();
			customUnicodeMap = new CharacterMap(null, ColorStopDefaults.GetBinaryStops(), new Dictionary<ByteSegment, ByteSegment>());
			if (unicodeBuffer == null)
			{
				unicodeBuffer = new BufferWriter();
			}

			customFont = new PdfFontType1(this, customUnicodeMap, customWidths = new SampledCurve3(), document, customEncoding, null);
		}

		return customFont;
	}

	public override bool IsVertical() => false;

	public override double GetWidth() => 1d;

	/// <summary>
	/// The IsFinished guard makes repeated calls do nothing; only fonts that were actually created
	/// get bokh called on their dictionaries.
	/// </summary>
	public override void Complete()
	{
		if (!IsFinished())
		{
			base.Complete();
			standardFont?.GetDictionary().bokh();
			customFont?.GetDictionary().bokh();
		}
	}

	/// <summary>
	/// Searches the whole parent chain before the local cache, so an ancestor's entry wins over a
	/// local one for the same character.
	/// </summary>
	bool TryGetGlyph(char key, out GlyphEntry entry)
	{
		if (parent != null && parent.TryGetGlyph(key, out entry))
		{
			return true;
		}

		return glyphs.TryGetValue(key, out entry);
	}

	/// <summary>
	/// Takes the first character in TextLayoutEngine.aidf, in list order, that has a width, and
	/// replaces chars with a one-character slice of that list. On failure chars is left unchanged
	/// and width is 0.
	/// </summary>
	bool TryGetFallbackChar(ref Slice2<char> chars, out int width)
	{
		for (int i = 0; i < TextLayoutEngine.aidf.Count; i++)
		{
			char fallbackChar = TextLayoutEngine.aidf[i];
			if (glyphWidthsTable.TryGetValue(fallbackChar, out width))
			{
				chars = new Slice2<char>(TextLayoutEngine.aidf, i, 1);
				return true;
			}
		}

		width = 0;
		return false;
	}

	/// <summary>
	/// The cache key is the first character of the incoming text, even when a fallback character is
	/// substituted, so later calls for that character return the fallback's entry. New entries are
	/// stored with missingCode null.
	/// </summary>
	public override PdfBasicFont DecodeCharacter(int charCode, Slice2<char> chars, bool untranslatable, out byte? missingCode, out byte code, out int width, out bool isMissing)
	{
		isMissing = false;
		char key = chars[0];
		if (TryGetGlyph(key, out GlyphEntry existingEntry))
		{
			missingCode = existingEntry.anib();
			code = existingEntry.anic();
			width = existingEntry.anid();
			return existingEntry.ania();
		}

		char originalChar = key;
		// The fallback is tried only when the character has no width of its own; if that fails
		// too, the original character is kept with width 0.
		if (!glyphWidthsTable.TryGetValue(originalChar, out width) && TryGetFallbackChar(ref chars, out width))
		{
			originalChar = chars[0];
		}

		PdfFontType1 font;
		missingCode = null;

		// A non-negative result means the shared encoding has a code for the character, so the
		// standard font is used; a negative one sends it to the custom font.
		int standardCode = encoding.__n5addd8766633f112ddf9fb43(originalChar);

		if (standardCode >= 0)
		{
			font = GetStandardFont();
			code = (byte)standardCode;
			standardWidths.AddSample(code, width);
			if (useToUnicode)
			{
				standardUnicodeMap.AddMapping(code, chars, unicodeBuffer);
			}
		}
		else
		{
			font = GetCustomFont();
			code = customEncoding.AddChar(originalChar);
			customWidths.AddSample(code, width);
			customUnicodeMap.AddMapping(code, chars, unicodeBuffer);
		}

		// TryGetGlyph above has already ruled out this key in this cache and every ancestor, so
		// Add cannot meet a duplicate here.
		glyphs.Add(key, new GlyphEntry(font, missingCode, code, width, untranslatable, chars));
		return font;
	}

	/// <summary>
	/// Returns the first active standard font found up the parent chain, ancestors before this
	/// instance, or null if none is active.
	/// </summary>
	PdfBasicFont FindActiveFont()
	{
		if (parent != null)
		{
			PdfBasicFont font = parent.FindActiveFont();
			if (font != null)
			{
				return font;
			}
		}

		return isActive ? standardFont : null;
	}

	/// <summary>
	/// An active ancestor's font is returned first. Otherwise this instance activates once, adding
	/// every character of the encoding except U+FFFD that is not yet cached. Each such character
	/// must have an entry in glyphWidthsTable, or the indexer throws. ResetState then flushes the
	/// new widths and mappings.
	/// </summary>
	public override PdfBasicFont __nbce9b55f7c3423a99f586aba()
	{
		if (parent != null)
		{
			PdfBasicFont font = parent.FindActiveFont();
			if (font != null)
			{
				return font;
			}
		}

		if (!isActive)
		{
			isActive = true;

			PdfFontType1 standard = GetStandardFont();
			ValueList<char> keys = new ValueList<char>(encoding.GetUnicodeChars());
			for (int i = 0; i < keys.Count; i++)
			{
				char originalChar = keys[i];
				if (originalChar != '\uFFFD' && !glyphs.ContainsKey(originalChar))
				{
					// The character comes from the encoding's own list, so its code is
					// non-negative and fits the byte cast.
					byte code = (byte)encoding.__n5addd8766633f112ddf9fb43(originalChar);
					int width = glyphWidthsTable[originalChar];
					standardWidths.AddSample(code, width);
					Slice2<char> chars = new Slice2<char>(keys, i, 1);

					if (useToUnicode)
					{
						standardUnicodeMap.AddMapping(code, chars, unicodeBuffer);
					}

					glyphs.Add(originalChar, new GlyphEntry(standard, null, code, width, false, chars));
				}
			}

			ResetState();
		}

		return standardFont;
	}

	/// <summary>
	/// The thresholds are high-water marks. For example, with glyphCountThreshold 5 and 7 glyphs, a
	/// font with 4 width samples against a threshold of 4 is skipped, a font whose count grew is
	/// updated, and glyphCountThreshold becomes 7.
	/// </summary>
	public override void ResetState()
	{
		if (glyphs.Count > glyphCountThreshold)
		{
			if (standardFont != null && standardWidths.GetPointCount() > standardWidthsThreshold)
			{
				standardFont.UpdateWidthsEntries();
				if (standardUnicodeMap != null)
				{
					standardFont.ResetToUnicodeMap();
				}

				standardWidthsThreshold = standardWidths.GetPointCount();
			}

			if (customFont != null && customWidths.GetPointCount() > customWidthsThreshold)
			{
				customFont.UpdateWidthsEntries();
				// The custom font's encoding changes as characters are added, so its descriptor
				// reference is refreshed together with its widths and ToUnicode map.
				customFont.SetDescriptorReference(customEncoding);
				customFont.ResetToUnicodeMap();
				customWidthsThreshold = customWidths.GetPointCount();
			}

			glyphCountThreshold = glyphs.Count;
		}
	}
}
