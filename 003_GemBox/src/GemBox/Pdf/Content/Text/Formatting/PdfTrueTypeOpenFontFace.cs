/*
 * Builds PDF font objects for a TrueType or OpenType font as needed, giving each requested glyph
 * and its text a character code and a width. Results are cached by a character-and-glyph key. In a
 * non-symbolic font, a single WinAnsi-encodable character whose mapped glyph matches goes to a
 * one-byte simple font. Everything else goes to a Type0 font, whose two-byte codes are glyph ids
 * and which has a ToUnicode map. A face built on a base face asks the base first, so codes
 * assigned there are reused. AcceptChanges writes the font program, names, widths and ToUnicode
 * entries that grew since its last call.
 */
using GemBox.Binary;
using GemBox.Collections;
using GemBox.Drawing.Text.Fonts;
using GemBox.Pdf.Content.Text.FontPrograms;
using GemBox.Pdf.Filters;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Text;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GemBox.Pdf.Content.Text.Formatting
{
	internal sealed class PdfTrueTypeOpenFontFace : PdfBasicFontFace
	{
		/// <summary>
		/// WinAnsi is both the simple font's encoding and the test that decides which characters
		/// may use the simple font.
		/// </summary>
		private static readonly PdfSimpleFontEncoding defaultSimpleFontEncoding = PdfSimpleFontEncodings.Get(PdfSimpleFontEncodingName.WinAnsiEncoding);
		private static readonly PdfName defaultCMapEncodingName = PdfEnum.GetName(PdfPredefinedEncodingCMapName.Identity_H);
		/// <summary>
		/// The Identity-H character collection is cloned for each CIDFont created in CompositeFont.
		/// </summary>
		private static readonly PdfCIDSystemInfo defaultCharacterCollection = PdfEncodingCMaps.GetCharacterCollection(PdfPredefinedEncodingCMapName.Identity_H, PdfVersion.PDF_1_5);

		/// <summary>
		/// An earlier face of the same font whose cached codes take precedence; lookups recurse
		/// through its own base in turn.
		/// </summary>
		private readonly PdfTrueTypeOpenFontFace? @base;
		private readonly PdfFontInfo fontInfo;
		private readonly bool isNonSymbolic;
		private readonly PdfEmbeddedFontProgram fontFile;
		/// <summary>
		/// The key is (ch &lt;&lt; 16) | glyph for a single BMP char, otherwise the bare glyph id.
		/// Composite BMP entries are also stored under the bare glyph id so other chars drawn with
		/// that glyph can reuse the code; e.g. 'A' (0x41) with glyph 36 gives key 0x410024.
		/// </summary>
		private readonly Dictionary<int, PdfBasicFontCharacterCodeAndWidth> cache = [];
		/// <summary>
		/// Glyph ids emitted so far; they select the glyphs kept in a subset and their sum feeds
		/// the subset font name.
		/// </summary>
		private readonly HashSet<int> glyphs = [];
		/// <summary>
		/// Keys whose char shares a composite code already mapped in ToUnicode to different text,
		/// so callers must add replacement text.
		/// </summary>
		private readonly HashSet<int> replacementTextKeys = [];
		private PdfSimpleFont? simpleFont;
		private PdfType0Font? compositeFont;
		private PdfCIDFont? cidFont;
		private PdfSimpleFontWidths? simpleFontWidths;
		private PdfCIDFontWidths? cidFontWidths;
		private PdfToUnicodeCMap? toUnicode;
		private ByteArrayRefBuilder? toUnicodeBuffer;
		/// <summary>
		/// These counts record sizes at the previous AcceptChanges so only grown parts are
		/// rewritten; lastToUnicodeCount starts at -1 so an empty ToUnicode map is still saved
		/// once.
		/// </summary>
		private int lastCacheCount;
		private int lastSimpleFontWidthsCount;
		private int lastCidFontWidthsCount;
		private int lastToUnicodeCount = -1;

		public PdfTrueTypeOpenFontFace(PdfFontInfo fontInfo)
			: base(PdfFontDescriptor.Create())
		{
			// A font whose embedding rights carry NoSubsetting is treated as fully embedded from
			// the start.
			this.isNotSubset = (fontInfo.EmbeddingRights & PdfFontEmbeddingRights.NoSubsetting) != 0;
			this.fontInfo = fontInfo;
			// Only non-symbolic fonts may use the WinAnsi simple font; a symbolic font puts every
			// glyph in the composite font.
			this.isNonSymbolic = (fontInfo.Flags & PdfFontInfo.FontFlags.Symbolic) == 0;

			// The descriptor dictionary becomes an indirect object; both font dictionaries built
			// later are given this same descriptor.
			PdfIndirectObject.Create(this.fontDescriptor.Dictionary);
			this.fontDescriptor.FontName = new PdfFontName(fontInfo.FontName);
			this.fontDescriptor.Flags = (PdfFontDescriptorFlags)fontInfo.Flags;
			// Glyph-space metrics are multiplied by PdfUnitFactor; e.g. with a factor of 0.5, an
			// XMax of 2000 becomes 1000.
			this.fontDescriptor.FontBBox = PdfRectangle.Create(
				fontInfo.XMin * fontInfo.PdfUnitFactor, fontInfo.YMin * fontInfo.PdfUnitFactor,
				fontInfo.XMax * fontInfo.PdfUnitFactor, fontInfo.YMax * fontInfo.PdfUnitFactor);
			// The angle is 16.16 fixed point; e.g. -786432 / 65536 gives -12 degrees.
			this.fontDescriptor.ItalicAngle = fontInfo.ItalicAngle / 65536f;
			this.fontDescriptor.Ascent = fontInfo.Ascent * fontInfo.PdfUnitFactor;
			this.fontDescriptor.Descent = fontInfo.Descent * fontInfo.PdfUnitFactor;
			this.fontDescriptor.CapHeight = fontInfo.CapHeight * fontInfo.PdfUnitFactor;
			// StemV, like StemH below, is copied unscaled, unlike the other metrics.
			this.fontDescriptor.StemV = fontInfo.StemV;
			if (fontInfo.FontFamily != null)
				this.fontDescriptor.FontFamily = fontInfo.FontFamily;
			if (fontInfo.FontStretch != null)
				this.fontDescriptor.FontStretch = (PdfFontStretch)fontInfo.FontStretch.Value.ToOpenTypeStretch();
			if (fontInfo.FontWeight != null)
				this.fontDescriptor.FontWeight = (PdfFontWeight)fontInfo.FontWeight.Value.ToOpenTypeWeight();
			if (fontInfo.Leading != null)
				this.fontDescriptor.Leading = fontInfo.Leading.Value * fontInfo.PdfUnitFactor;
			if (fontInfo.XHeight != null)
				this.fontDescriptor.XHeight = fontInfo.XHeight.Value * fontInfo.PdfUnitFactor;
			if (fontInfo.StemH != null)
				this.fontDescriptor.StemH = fontInfo.StemH.Value;
			if (fontInfo.AvgWidth != null)
				this.fontDescriptor.AvgWidth = fontInfo.AvgWidth.Value * fontInfo.PdfUnitFactor;
			if (fontInfo.MaxWidth != null)
				this.fontDescriptor.MaxWidth = fontInfo.MaxWidth.Value * fontInfo.PdfUnitFactor;
			if (fontInfo.MissingWidth != null)
				this.fontDescriptor.MissingWidth = fontInfo.MissingWidth.Value * fontInfo.PdfUnitFactor;

			this.fontFile = CreateFontFile();
		}

		public PdfTrueTypeOpenFontFace(PdfTrueTypeOpenFontFace @base)
			: base(PdfFontDescriptor.Create(@base.fontDescriptor))
		{
			this.@base = @base;
			this.fontInfo = @base.fontInfo;
			this.isNonSymbolic = @base.isNonSymbolic;
			this.fontFile = CreateFontFile();
			// Resets the name, since the copied descriptor may carry @base's subset tag, so
			// AcceptChanges derives this face's name from the plain font name.
			this.fontDescriptor.FontName = new PdfFontName(fontInfo.FontName);
		}

		/// <summary>
		/// OpenType programs go into FontFile3 with subtype OpenType. Others go into FontFile2 with
		/// Length1, which AcceptChanges sets to the uncompressed size. Both kinds are
		/// Flate-compressed.
		/// </summary>
		private PdfEmbeddedFontProgram CreateFontFile()
		{
			PdfEmbeddedFontProgram fontFile = PdfEmbeddedFontProgram.Create();

			if (fontInfo.Format == FontFormat.OpenType)
			{
				fontFile.Subtype = PdfObjectType.OpenType;
				this.fontDescriptor.FontFile3 = fontFile;
			}
			else
			{
				fontFile.Length1 = 0;
				this.fontDescriptor.FontFile2 = fontFile;
			}

			fontFile.Dictionary.ParentStream.Filters.AddFilter(PdfFilterType.FlateDecode);

			return fontFile;
		}

		/// <summary>
		/// Created on first use with WinAnsi encoding: a Type1 dictionary for OpenType programs and
		/// a TrueType one otherwise. simpleFontWidths is created at the same moment, so it is
		/// non-null whenever simpleFont is.
		/// </summary>
		private PdfSimpleFont SimpleFont
		{
			get
			{
				if (this.simpleFont == null)
				{
					if (fontInfo.Format == FontFormat.OpenType)
					{
						this.simpleFont = new PdfType1Font(this, null,
							this.simpleFontWidths = new(), this.fontDescriptor, defaultSimpleFontEncoding, null);
					}
					else
					{
						this.simpleFont = new PdfTrueTypeFont(this, null,
							this.simpleFontWidths = new(), this.fontDescriptor, defaultSimpleFontEncoding, null);
					}
				}
				return this.simpleFont;
			}
		}

		/// <summary>
		/// Creating the composite font also creates the CIDFont (Type0 CID for OpenType, Type2
		/// otherwise), its widths and a two-byte ToUnicode map with its buffer. The later !
		/// assertions on these fields rely on their being set whenever compositeFont is.
		/// </summary>
		private PdfType0Font CompositeFont
		{
			get
			{
				if (this.compositeFont == null)
				{
					if (fontInfo.Format == FontFormat.OpenType)
					{
						this.cidFont = new PdfType0CIDFont(
							defaultCharacterCollection.Clone(), this.fontDescriptor,
							this.cidFontWidths = new PdfCIDFontWidths());
					}
					else
					{
						this.cidFont = new PdfType2CIDFont(
							defaultCharacterCollection.Clone(), this.fontDescriptor,
							this.cidFontWidths = new PdfCIDFontWidths());
					}

					this.toUnicode = new PdfToUnicodeCMap(null, PdfToUnicodeCMaps.TwoByteCodespaceRanges, new Dictionary<ByteArraySegment, ByteArraySegment>());
					this.toUnicodeBuffer = new ByteArrayRefBuilder();

					this.compositeFont = new PdfType0Font(this, this.toUnicode, defaultCMapEncodingName, this.cidFont);
				}
				return this.compositeFont;
			}
		}

		public override bool IsNonStandard => true;

		public override double UnitFactor => fontInfo.PdfUnitFactor;

		/// <summary>
		/// Only the font dictionaries already created are frozen; a font that was never requested
		/// has no dictionary to freeze.
		/// </summary>
		public override void Seal()
		{
			if (!this.IsSealed)
			{
				base.Seal();

				this.simpleFont?.Dictionary.SetDeepReadOnly();
				this.compositeFont?.Dictionary.SetDeepReadOnly();
			}
		}

		/// <summary>
		/// Looks up a key in this face and then in its bases, trying the deepest base first. An
		/// entry cached without chars is rejected when chars are now supplied, so the calling face
		/// creates its own entry rather than reuse a code that lacks a Unicode mapping.
		/// </summary>
		private bool TryGetFontCharacterCodeAndWidth(int key, ArrayListSegment<char> chars, out PdfBasicFontCharacterCodeAndWidth fontCharacterCodeAndWidth, out bool addReplacementText)
		{
			if (@base != null && @base.TryGetFontCharacterCodeAndWidth(key, chars, out fontCharacterCodeAndWidth, out addReplacementText))
				return true;

			addReplacementText = false;

			// Check if there is a character and key combination already known to this font (cache hit).
			if (this.cache.TryGetValue(key, out fontCharacterCodeAndWidth))
			{
				if (chars.Count > 0 && fontCharacterCodeAndWidth.HasEmptyChars)
				{
					// Cached entry without character data.
					return false;
				}

				addReplacementText = this.replacementTextKeys.Contains(key);
				return true;
			}

			return false;
		}

		public override PdfBasicFont GetFontCharacterCodeAndWidth(int glyph, ArrayListSegment<char> chars, out byte? characterCodeHigh, out byte characterCode, out int width, out bool addReplacementText)
		{
			// Only exactly one UTF-16 unit counts as BMP here; surrogate pairs and empty or
			// multi-char clusters are keyed by the glyph alone.
			bool isBmp = chars.Count == 1;
			char ch;
			int key;
			if (isBmp)
			{
				ch = chars[0];
				key = (ch << 16) | glyph;
			}
			else
			{
				ch = '\0';
				key = glyph;
			}

			PdfBasicFontCharacterCodeAndWidth characterCodeAndWidth;

			// Get character code from the font face base.
			if (@base != null && @base.TryGetFontCharacterCodeAndWidth(key, chars, out characterCodeAndWidth, out addReplacementText))
			{
				characterCodeHigh = characterCodeAndWidth.CharacterCodeHigh;
				characterCode = characterCodeAndWidth.CharacterCode;
				width = characterCodeAndWidth.Width;
				return characterCodeAndWidth.Font;
			}

			// Check if there is a known character code from cache.
			if (this.cache.TryGetValue(key, out characterCodeAndWidth))
			{
				characterCodeHigh = characterCodeAndWidth.CharacterCodeHigh;
				characterCode = characterCodeAndWidth.CharacterCode;
				width = characterCodeAndWidth.Width;

				// A cache hit with empty chars gets its ToUnicode entry filled in; the flag is
				// also set when this key was marked earlier as sharing another char's code.
				CheckExistingCacheEntry(glyph, chars, ref characterCodeAndWidth, out addReplacementText);
				addReplacementText = addReplacementText || this.replacementTextKeys.Contains(key);

				return characterCodeAndWidth.Font;
			}

			// First check if there is a known character code in PdfEncoding and add this font's widths. This covers majority of simple font processing.
			int encodedCharacter;
			// The simple path needs a non-symbolic font, a single char, a WinAnsi byte for it, and
			// the char's cmap glyph equal to the requested glyph. E.g. 'é' has WinAnsi byte 0xE9,
			// but if shaping picked an alternate glyph, the check fails and the composite font is
			// used.
			if (this.isNonSymbolic && isBmp &&
				(encodedCharacter = defaultSimpleFontEncoding.GetByte(ch)) >= 0 &&
				this.fontInfo.CharacterToGlyphMap.TryGet(ch, out int mappedGlyph) && mappedGlyph == glyph)
			{
				addReplacementText = false;
				characterCodeAndWidth = AddSimpleFontCacheEntry(key, glyph, chars, (byte)encodedCharacter);
			}
			else
				characterCodeAndWidth = AddCompositeFontCacheEntry(isBmp, key, glyph, chars, out addReplacementText);

			characterCodeHigh = characterCodeAndWidth.CharacterCodeHigh;
			characterCode = characterCodeAndWidth.CharacterCode;
			width = characterCodeAndWidth.Width;
			return characterCodeAndWidth.Font;
		}

		/// <summary>
		/// Only composite entries can lack chars, since simple entries always get one BMP char, so
		/// toUnicode exists whenever the fill runs. An entry with empty chars is found only under
		/// the bare glyph key, which is where it is rewritten.
		/// </summary>
		private void CheckExistingCacheEntry(int glyph, ArrayListSegment<char> chars, ref PdfBasicFontCharacterCodeAndWidth fontCharacterCodeAndWidth, out bool addReplacementText)
		{
			addReplacementText = false;

			// Add character data if missing.
			if (chars.Count > 0 && fontCharacterCodeAndWidth.HasEmptyChars)
			{
				this.toUnicode!.Add(fontCharacterCodeAndWidth.CharacterCodeHigh.GetValueOrDefault(), fontCharacterCodeAndWidth.CharacterCode, chars, this.toUnicodeBuffer!);
				this.cache[glyph] = fontCharacterCodeAndWidth = new PdfBasicFontCharacterCodeAndWidth(fontCharacterCodeAndWidth.Font, fontCharacterCodeAndWidth.CharacterCodeHigh, fontCharacterCodeAndWidth.CharacterCode, fontCharacterCodeAndWidth.Width, chars);
			}
		}

		/// <summary>
		/// The cache entry keeps the width in font units, while the /Widths entry is scaled; e.g.
		/// an advance of 1229 with a factor of 0.5 is written as 614.5.
		/// </summary>
		private PdfBasicFontCharacterCodeAndWidth AddSimpleFontCacheEntry(int key, int glyph, ArrayListSegment<char> chars, byte characterCode)
		{
			int width = this.fontInfo.AdvanceWidths[glyph];
			var simpleFont = this.SimpleFont;
			this.simpleFontWidths!.Add(characterCode, width * this.fontInfo.PdfUnitFactor);

			var result = new PdfBasicFontCharacterCodeAndWidth(simpleFont, null, characterCode, width, chars);
			this.glyphs.Add(glyph);
			this.cache.Add(key, result);
			return result;
		}

		private PdfBasicFontCharacterCodeAndWidth AddCompositeFontCacheEntry(bool isBmp, int key, int glyph, ArrayListSegment<char> chars, out bool addReplacementText)
		{
			// Try reusing the same glyph cache entry for BMP glyph.
			if (isBmp && this.cache.TryGetValue(glyph, out var characterCodeAndWidth))
			{
				// A glyph entry that already carries characters maps to other text than this char.
				bool hadChars = !characterCodeAndWidth.HasEmptyChars;
				CheckExistingCacheEntry(glyph, chars, ref characterCodeAndWidth, out addReplacementText);
				// Reaching here with a char already on the entry means a different char, since the
				// same char and glyph would have hit the key earlier. E.g. glyph 36 mapped to 'A',
				// then requested for 'Å', keeps 'A' in ToUnicode and flags replacement text.
				if (hadChars)
				{
					addReplacementText = true;
					this.replacementTextKeys.Add(key);
				}
			}
			else
			{
				addReplacementText = false;
				// Under Identity-H, the two-byte code is the glyph id itself; e.g. glyph 300
				// (0x012C) gives high byte 0x01 and low byte 0x2C.
				byte characterCodeHigh = (byte)(glyph >> 8);
				byte characterCode = (byte)glyph;
				int width = this.fontInfo.AdvanceWidths[glyph];
				var compositeFont = this.CompositeFont;
				this.cidFontWidths!.Add(glyph, width * this.fontInfo.PdfUnitFactor);

				if (chars.Count > 0)
					this.toUnicode!.Add(characterCodeHigh, characterCode, chars, this.toUnicodeBuffer!);
				characterCodeAndWidth = new PdfBasicFontCharacterCodeAndWidth(compositeFont, characterCodeHigh, characterCode, width, chars);

				// Storing under the bare glyph id lets later BMP chars for this glyph take the
				// reuse branch above.
				if (isBmp)
					this.cache.Add(glyph, characterCodeAndWidth);

				this.glyphs.Add(glyph);
			}

			// For a non-BMP request the key equals the glyph, so this is its only insert; Add
			// throws if the key already exists.
			this.cache.Add(key, characterCodeAndWidth);
			return characterCodeAndWidth;
		}

		/// <summary>
		/// Returns the full-font dictionary from the nearest face in the base chain that embeds the
		/// whole font, or null; unlike GetNotSubsetFont, it never converts a face.
		/// </summary>
		private PdfBasicFont? GetNotSubsetFontBase()
		{
			if (@base != null)
			{
				var font = @base.GetNotSubsetFontBase();
				if (font != null)
					return font;
			}

			return isNotSubset ? (isNonSymbolic ? simpleFont! : compositeFont!) : null;
		}

		/// <summary>
		/// Converts this face to full embedding once. It caches every char the cmap can reach, then
		/// AcceptChanges writes the whole program, so later text needs no new glyphs. Later calls
		/// return the same dictionary.
		/// </summary>
		public override PdfBasicFont GetNotSubsetFont()
		{
			if (@base != null)
			{
				var font = @base.GetNotSubsetFontBase();
				if (font != null)
					return font;
			}

			if (!isNotSubset)
			{
				isNotSubset = true;
				var characterToGlyphMap = fontInfo.CharacterToGlyphMap;

				if (isNonSymbolic)
				{
					// Walks WinAnsi's characters, skipping slots that hold the replacement
					// character; each char gets a one-char segment over this shared list.
					var chars = new ArrayList<char>(defaultSimpleFontEncoding.Characters);
					for (int charIndex = 0; charIndex < chars.Count; charIndex++)
					{
						char ch = chars[charIndex];

						if (ch != UnicodeUtility.ReplacementCharacter &&
							characterToGlyphMap.TryGet(ch, out int glyph))
						{
							int key = (ch << 16) | glyph;

							if (!this.cache.ContainsKey(key))
								AddSimpleFontCacheEntry(key, glyph, new ArrayListSegment<char>(chars, charIndex, 1), (byte)defaultSimpleFontEncoding.GetByte(ch));
						}
					}
				}
				else
				{
					// Symbolic fonts map every cmap entry into the composite font; a non-BMP code
					// point is appended as a surrogate pair, e.g. U+1F600 becomes D83D DE00.
					var chars = new ArrayList<char>();
					int charIndex = 0;

					foreach (var mapping in characterToGlyphMap)
					{
						int codePoint = mapping.Key;
						int glyph = mapping.Value;
						bool isBmp = UnicodeUtility.IsBmp(codePoint);
						int key = isBmp ? (codePoint << 16) | glyph : glyph;

						if (!this.cache.ContainsKey(key))
						{
							ArrayListSegment<char> charSegment;

							if (isBmp)
							{
								chars.Add((char)codePoint);
								charSegment = new ArrayListSegment<char>(chars, charIndex, 1);
								charIndex++;
							}
							else
							{
								UnicodeUtility.GetSurrogates(codePoint, out char high, out char low);
								chars.Add(high);
								chars.Add(low);
								charSegment = new ArrayListSegment<char>(chars, charIndex, 2);
								charIndex += 2;
							}

							AddCompositeFontCacheEntry(isBmp, key, glyph, charSegment, out bool addReplacementText);
						}
					}
				}

				// Accept changes to make this font saveable.
				AcceptChanges();
			}

			return isNonSymbolic ? simpleFont! : compositeFont!;
		}

		/// <summary>
		/// Font work runs only when the cache grew. ToUnicode is checked on its own because filling
		/// chars into an existing entry grows ToUnicode without growing the cache.
		/// </summary>
		public override void AcceptChanges()
		{
			if (this.cache.Count > this.lastCacheCount)
			{
				bool fontNameChanged = true;
				PdfFontName subsetFontName = default;

				if (isNotSubset)
				{
					if (this.fontDescriptor.FontName.IsSubset)
						subsetFontName = new PdfFontName(fontInfo.FontName);
					else
						fontNameChanged = false;
				}
				else
				{
					// The subset tag is derived from the sum of used glyph ids; e.g. glyphs 3, 36
					// and 300 give 339, so each new glyph renames the font. A full font drops any
					// subset tag once and then keeps its name.
					subsetFontName = this.fontDescriptor.FontName.Subset(this.glyphs.Sum());
				}

				if (fontNameChanged)
					this.fontDescriptor.FontName = subsetFontName;

				// Save embedded font program.
				bool modifiedFontFile = false;
				// While subsetting, the program is rewritten on every growth; a full font is
				// rewritten only when its name changed or its stream is still empty.
				if (!isNotSubset || fontNameChanged || this.fontFile!.Dictionary.ParentStream.Length == 0)
				{
					using (var memoryStream = new MemoryStream())
					{
						if (isNotSubset)
							fontInfo.Save(memoryStream);
						else
							fontInfo.SaveSubsetPdf(memoryStream, this.simpleFont != null, this.glyphs);

						// Length1 records the uncompressed program length, which FontFile2 streams
						// carry and FontFile3 streams do not.
						if (fontInfo.Format != FontFormat.OpenType)
							this.fontFile.Length1 = (int)memoryStream.Length;

						memoryStream.Position = 0;
						using (var stream = this.fontFile.Dictionary.ParentStream.Open(PdfStreamDataMode.Write, PdfStreamDataState.Decoded))
							memoryStream.CopyTo(stream);

						this.fontFile.Dictionary.ParentStream.DecodedLength = default;
						modifiedFontFile = true;
					}
				}

				if (this.simpleFont != null)
				{
					if (fontNameChanged)
						this.simpleFont.BaseFont = subsetFontName;

					// Widths are resaved only when entries were added, and space displacement is
					// reset because it depends on those widths.
					if (this.simpleFontWidths!.Count > this.lastSimpleFontWidthsCount)
					{
						this.simpleFont.SaveWidths();
						this.simpleFont.InvalidateSpaceDisplacement();
						this.lastSimpleFontWidthsCount = this.simpleFontWidths.Count;
					}

					if (modifiedFontFile)
						this.simpleFont.InvalidateEmbeddedFontProgram();
				}

				if (this.compositeFont != null)
				{
					if (fontNameChanged)
					{
						this.cidFont!.BaseFont = subsetFontName;
						// A Type2 CIDFont's name is used as is, while otherwise the Type0 BaseFont
						// joins the name with the Identity-H CMap name.
						this.compositeFont.BaseFont = this.cidFont is PdfType2CIDFont ? subsetFontName : new PdfFontName(subsetFontName, defaultCMapEncodingName);
					}

					if (this.cidFontWidths!.Count > this.lastCidFontWidthsCount)
					{
						this.cidFont!.SaveWidths();
						this.compositeFont.InvalidateSpaceDisplacement();
						this.lastCidFontWidthsCount = this.cidFontWidths.Count;
					}

					if (modifiedFontFile)
						this.compositeFont.InvalidateEmbeddedFontProgram();
				}

				this.lastCacheCount = this.cache.Count;
			}

			if (this.compositeFont != null && this.toUnicode!.Count > this.lastToUnicodeCount)
			{
				this.compositeFont.SaveToUnicode();
				this.lastToUnicodeCount = this.toUnicode.Count;
			}
		}
	}
}
