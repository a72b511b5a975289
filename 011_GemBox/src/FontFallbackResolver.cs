using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class FontFallbackResolver
{
	private readonly FontProvider fontProvider;
	private readonly Func<string, IEnumerable<string>> enumerateAlternativeFontNames;
	private KeyValuePair<FontFamily, LoadedFont>? cachedFont;

	public FontFallbackResolver(FontProvider fontProvider, Func<string, IEnumerable<string>> enumerateAlternativeFontNamesDelegate)
	{
		this.fontProvider = fontProvider;
		enumerateAlternativeFontNames = enumerateAlternativeFontNamesDelegate;
	}

	#region Public and internal methods.

	public FontFamily AdjustOrGetAlternativeFontFamily(string name, bool italic, bool bold, int codePoint)
	{
		return AdjustOrGetAlternativeFontFamily(FontFamily.Create(name, italic, bold), codePoint);
	}

	public FontFamily AdjustOrGetAlternativeFontFamily(FontFamily fontFamily, int codePoint)
	{
		// Fast path, the requested font family contains the glyph.
		LoadedFont font;
		// Glyph presence is checked again after TryGetFont succeeds, as the loaded font may lack
		// the code point.
		if (fontProvider.TryGetFont(fontFamily, codePoint, out font) && font.ContainsGlyph(codePoint))
			return fontFamily;

		// A null font or source still allows fallback; only a loaded source that disables fallback
		// skips every step and returns the requested family.
		if (font == null || font.GetSource() == null || !font.GetSource().IsFallbackDisabled())
		{
			KeyValuePair<FontFamily, LoadedFont> fontData;

			// First, try to find similar font family in alternative font names of the requested font.
			if (TryGetAlternativeFontFamily(fontFamily, codePoint, true, out fontData))
				return fontData.Key;

			// Try the default font family with the requested face properties.
			var similarFontFamily = FontFamily.Create(StringTable.Get(-1220612739), fontFamily.IsItalic(), fontFamily.IsBold());
			if (fontProvider.TryGetFont(similarFontFamily, codePoint, out font) && font.ContainsGlyph(codePoint))
				return similarFontFamily;

			if (TryGetCodePointFontFamily(fontFamily, codePoint, true, out fontData))
				return fontData.Key;

			// Try to find a substitute font for the requested font family.
			if (fontProvider.TryGetSubstituteFont(fontFamily, codePoint, out font) && font.GetSource() != null)
			{
				// Only the first family name of the substitute is used; First throws if the source
				// lists no names.
				var substituteFamilyName = font.GetSource().GetFamilyNames().First();
				var alternativeFontName = substituteFamilyName.Value;

				// Reuse face properties from the substitute font.
				var face = font.GetSource().GetFace();
				// Any non-normal style counts as italic, and only weights above normal count as
				// bold.
				bool italic = face.GetStyle() != GemBox.Drawing.FontStyles.Normal;
				face = font.GetSource().GetFace();
				return FontFamily.Create(alternativeFontName, italic, face.GetWeight() > GemBox.Drawing.FontWeights.Normal);
			}

			// Search in names of the matching installed font family.
			bool isExactMatch;
			fontProvider.FindInstalledFontFamily(fontFamily, out isExactMatch, out var installedFontFamily);

			if (TryGetFontFamily(installedFontFamily.GetNames().Select(installedFontName => installedFontName.Value), fontFamily, codePoint, true, out fontData))
				return fontData.Key;

			// Search in all installed fonts, preferring TrueType fonts.
			KeyValuePair<FontFamily, LoadedFont> similarInstalledFont = default;
			// The first font with the glyph is returned if TrueType; any other type is kept and
			// returned only after the default-family check is skipped, so it still wins over
			// TryGetDefaultFontFamily.
			if (TryGetFontFamily(InstalledFonts.GetInstalledFontFamilies().SelectMany(installedFamily => installedFamily.GetNames().Select(installedFontName => installedFontName.Value)), fontFamily, codePoint, true, out fontData))
			{
				if (fontData.Value?.GetSource()?.GetFontType() == FontType.TrueType)
					return fontData.Key;

				similarInstalledFont = fontData;
			}

			if (similarInstalledFont.Value != null)
				return similarInstalledFont.Key;

			// Last, try the default installed font family.
			if (TryGetDefaultFontFamily(fontFamily, codePoint, out fontData))
				return fontData.Key;
		}

		return fontFamily;
	}

	/// <summary>Tries to get the font of the requested font family renamed to the default installed font family.</summary>
	private bool TryGetDefaultFontFamily(FontFamily fontFamily, int codePoint, out KeyValuePair<FontFamily, LoadedFont> fontData)
	{
		var defaultFontFamily = InstalledFonts.GetDefaultFontFamily();

		if (defaultFontFamily.IsEmpty())
		{
			fontData = new KeyValuePair<FontFamily, LoadedFont>(fontFamily, null);
			return false;
		}

		// The glyph is not checked here, so the default family is returned even without the code
		// point, as the last resort.
		var result = fontProvider.TryGetFont(fontFamily.WithName(defaultFontFamily.GetTypeface().GetName()), codePoint, out var font);

		// The key is the requested family, not the renamed one, so callers get the original name
		// back.
		fontData = new KeyValuePair<FontFamily, LoadedFont>(fontFamily, font);

		return result;
	}

	/// <summary>Tries to get a font family from the alternative font names of the given font family.</summary>
	private bool TryGetAlternativeFontFamily(FontFamily fontFamily, int codePoint, bool overrideFace, out KeyValuePair<FontFamily, LoadedFont> fontData)
	{
		return TryGetFontFamily(GetAlternativeFontNames(fontFamily.GetName(), codePoint), fontFamily, codePoint, overrideFace, out fontData);
	}

	/// <summary>Tries to get a font family from the font names proposed for the given code point.</summary>
	private bool TryGetCodePointFontFamily(FontFamily fontFamily, int codePoint, bool overrideFace, out KeyValuePair<FontFamily, LoadedFont> fontData)
	{
		return TryGetFontFamily(AlternativeFamilies.GetFontNames(codePoint), fontFamily, codePoint, overrideFace, out fontData);
	}

	/// <summary>Tries to get a font family from the alternative font names and the font names proposed for the given code point.</summary>
	private bool TryGetFontFamily(FontFamily fontFamily, int codePoint, bool overrideFace, out KeyValuePair<FontFamily, LoadedFont> fontData)
	{
		return TryGetFontFamily(GetAllAlternativeFontNames(fontFamily.GetName(), codePoint), fontFamily, codePoint, overrideFace, out fontData);
	}

	/// <summary>Tries to get the first of the given font names whose font contains the given code point, optionally also with regular face.</summary>
	/// <returns>The font family which contains the given codePoint and also the actually loaded font.</returns>
	private bool TryGetFontFamily(IEnumerable<string> fontNames, FontFamily fontFamily, int codePoint, bool overrideFace, out KeyValuePair<FontFamily, LoadedFont> fontData)
	{
		foreach (var fontName in fontNames)
		{
			var newFontFamily = FontFamily.Create(fontName, fontFamily.IsItalic(), fontFamily.IsBold());
			if (fontProvider.TryGetFont(newFontFamily, codePoint, out var font) && font.ContainsGlyph(codePoint))
			{
				fontData = new KeyValuePair<FontFamily, LoadedFont>(newFontFamily, font);
				return true;
			}
		}

		// A second pass with regular face runs only for bold or italic requests, since for a
		// regular request it would repeat the first.
		if (overrideFace)
		{
			if (fontFamily.IsBold() || fontFamily.IsItalic())
			{
				// fontNames is enumerated twice, so the sequence must be re-enumerable; the given
				// iterators rerun the delegate.
				foreach (var fontName in fontNames)
				{
					var newFontFamily = FontFamily.Create(fontName, false, false);
					if (fontProvider.TryGetFont(newFontFamily, codePoint, out var font) && font.ContainsGlyph(codePoint))
					{
						fontData = new KeyValuePair<FontFamily, LoadedFont>(newFontFamily, font);
						return true;
					}
				}
			}
		}

		fontData = new KeyValuePair<FontFamily, LoadedFont>(fontFamily, null);
		return false;
	}

	#endregion

	#region Private methods.

	/// <summary>Returns the non-empty alternative font names for the given main font name.</summary>
	private IEnumerable<string> GetAlternativeFontNames(string mainFontName, int codePoint)
	{
		// codePoint is unused here; names depend only on the main font name.
		if (mainFontName == null || enumerateAlternativeFontNames == null)
			yield break;

		var fontNames = enumerateAlternativeFontNames(mainFontName);
		if (fontNames == null)
			yield break;

		foreach (var fontName in fontNames)
		{
			if (!string.IsNullOrEmpty(fontName))
				yield return fontName;
		}
	}

	private IEnumerable<string> GetAllAlternativeFontNames(string mainFontName, int codePoint)
	{
		foreach (var fontName in GetAlternativeFontNames(mainFontName, codePoint))
			yield return fontName;

		foreach (var fontFamilyName in AlternativeFamilies.GetFontNames(codePoint))
			yield return fontFamilyName;
	}

	#endregion

	#region Public delegate methods.

	#region GetAlternativeFontFamily

	public FontFamily AdjustOrGetAlternativeFontFamily(string name, bool italic, bool bold)
	{
		// 32 is the space code point, so this overload asks only for a font that exists and can
		// draw a basic char.
		return AdjustOrGetAlternativeFontFamily(name, italic, bold, 32);
	}

	/// <summary>Splits the text into parts, each with the font family that can display it.</summary>
	/// <param name="text">Text to split.</param>
	/// <param name="name">Font name.</param>
	/// <param name="italic">If the font has italic style.</param>
	/// <param name="bold">If the font has bold weight.</param>
	/// <returns>Sequence of text parts and their font families.</returns>
	public IEnumerable<KeyValuePair<string, FontFamily>> GetAlternativeFontFamilies(string text, string name, bool italic, bool bold)
	{
		var fontFamily = FontFamily.Create(name, italic, bold);

		LoadedFont font;
		// Code point -1 loads the font without asking for a glyph; font may be null, and then
		// every char goes through the alternative lookup.
		fontProvider.TryGetFont(fontFamily, -1, out font);

		// cachedFont is set only on the first call and kept across calls, so a later text may
		// start in the previous call's font and only yields once a different font takes over.
		if (!cachedFont.HasValue)
			cachedFont = new KeyValuePair<FontFamily, LoadedFont>(fontFamily, font);

		var loadedChars = 0;
		var loadedUnits = 0;
		var numUnits = 0;

		// Steps by UTF-16 units: a surrogate pair gives a code point above 0xFFFF and advances 2,
		// so loadedUnits and loadedChars stay char offsets for Substring.
		for (var textIndex = 0; textIndex < text.Length; textIndex += numUnits)
		{
			var codePoint = char.ConvertToUtf32(text, textIndex);
			numUnits = codePoint <= 0xFFFF ? 1 : 2;

			// Treat soft and non-breaking hyphens as ordinary hyphens.
			if (codePoint == 0x00AD || codePoint == 0x2011)
				codePoint = 0x002D;

			// Keep using the requested font while it supports the code point.
			if (font != null && font.ContainsGlyph(codePoint))
			{
				// The requested font is already current, so the char joins the pending run without
				// yielding.
				if (ReferenceEquals(cachedFont.Value.Value, font))
				{
					loadedUnits += numUnits;
					continue;
				}

				// Yield the text loaded with the previous font.
				if (cachedFont.Value.Value != null && loadedUnits > 0)
					yield return new KeyValuePair<string, FontFamily>(text.Substring(loadedChars, loadedUnits), cachedFont.Value.Key);

				// The pending run is closed and the current char starts a new run of numUnits in
				// the requested font.
				loadedChars += loadedUnits;
				loadedUnits = numUnits;
				cachedFont = new KeyValuePair<FontFamily, LoadedFont>(fontFamily, font);
				continue;
			}

			// Keep using the current alternative font if it has the requested face and supports the code point.
			if (!ReferenceEquals(cachedFont.Value.Value, font))
			{
				if (cachedFont.Value.Value != null)
				{
					if (cachedFont.Value.Value.MatchesFace(italic, bold))
					{
						if (cachedFont.Value.Value.ContainsGlyph(codePoint))
						{
							loadedUnits += numUnits;
							continue;
						}
					}
				}
			}

			// Try to find an alternative font for the code point.
			KeyValuePair<FontFamily, LoadedFont> alternativeFont;
			// overrideFace is false here, so only fonts with the requested face are tried and bold
			// text never falls back to a regular face in mid-run.
			if (TryGetFontFamily(fontFamily, codePoint, false, out alternativeFont))
			{
				// Yield the text loaded with the previous font.
				if (cachedFont.Value.Value != null && loadedUnits > 0)
					yield return new KeyValuePair<string, FontFamily>(text.Substring(loadedChars, loadedUnits), cachedFont.Value.Key);

				loadedChars += loadedUnits;
				loadedUnits = numUnits;
				cachedFont = alternativeFont;
			}
			else
			{
				// No font has the glyph, so the char joins the pending run and is drawn with the
				// current font, or dropped at yield time if that font is null.
				loadedUnits += numUnits;
			}
		}

		// Yield the last part of the text.
		if (cachedFont.Value.Value != null && loadedUnits > 0)
			yield return new KeyValuePair<string, FontFamily>(text.Substring(loadedChars, loadedUnits), cachedFont.Value.Key);
	}

	#endregion

	#endregion
}
