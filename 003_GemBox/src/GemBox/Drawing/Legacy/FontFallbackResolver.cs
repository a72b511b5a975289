/*
 * Picks which font should draw given characters, and splits text into runs that each pair with one
 * font key. Each lookup first tries the requested typeface from the shared cache. Failing that, it
 * tries the alternative names from the delegate, then the names FontFamilyMapCollection lists for
 * the character. ResolveTextFonts keeps the font of the last run in a field across calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Drawing.Text.Formatting;

namespace GemBox.Drawing.Legacy;

/// <summary>
/// Represents the resolver for a specified font name and its characters.
/// </summary>
internal sealed class FontFallbackResolver
{
	private readonly TypefaceCache typefaceCache;
	/// <summary>
	/// Maps a font name to alternative names. FindFallbackFontNames tries these first, skipping
	/// null or empty names.
	/// </summary>
	private readonly Func<string, IEnumerable<string>> alternativeFontNames;

	/// <summary>
	/// Face of the run being built in ResolveTextFonts. It is only set when null, so a later call
	/// starts from the face the previous call ended on.
	/// </summary>
	private KeyValuePair<TypefaceKey, GlyphRunFontFace>? currentFontFace;


	/// <summary>
	/// Initializes a new instance of <see cref="FontFallbackResolver"/>.
	/// </summary>
	/// <param name="typefaceCache">The typeface cache to get fonts for.</param>
	/// <param name="alternativeFontNames">The delegate method that provides alternative font names for the specified font name.</param>
	public FontFallbackResolver(TypefaceCache typefaceCache, Func<string, IEnumerable<string>> alternativeFontNames)
	{
		this.typefaceCache = typefaceCache;
		this.alternativeFontNames = alternativeFontNames;
	}

	public TypefaceKey ResolveFont(string fontName, bool italic, bool bold, int testChar)
	{
		return this.ResolveFont(TypefaceKey.Create(fontName, italic, bold), testChar);
	}

	/// <summary>
	/// Falls back in steps: the exact key, then fallback names with the same style, then the same
	/// names with no style. Next comes the cache's font-file selector, whose key is rebuilt from
	/// the typeface's first Win32 family name. It counts as italic for any non-normal style and
	/// bold only for weight above normal. If every step fails, the original key comes back
	/// unchanged.
	/// </summary>
	private TypefaceKey ResolveFont(TypefaceKey key, int testChar)
	{
		if (this.typefaceCache.TryGetOrAdd(key, testChar, out GlyphRunFontFace? val) && val.ContainsGlyph(testChar))
			return key;

		if (this.TryGetOrAddFallbackFont(key, testChar, true, out var kvp))
			return kvp.Key;

		if (this.typefaceCache.TryGetFontFileSelectorFallbackFont(key, testChar, out val) && val.Typeface != null)
			return TypefaceKey.Create(val.Typeface.Win32FamilyNames.First().Value,
				val.Typeface.Axes.Style != FontStyles.Normal, val.Typeface.Axes.Weight > FontWeights.Normal);
		return key;
	}

	/// <summary>
	/// Scans the fallback names for the first font whose face has the glyph. The style-free second
	/// pass runs only when allowed and the key is bold or italic. On failure the output holds the
	/// input key with a null face, which callers must not use.
	/// </summary>
	private bool TryGetOrAddFallbackFont(TypefaceKey key, int testChar, bool fallbackWithoutStyles, out KeyValuePair<TypefaceKey, GlyphRunFontFace> fallbackFontFace)
	{
		foreach (var fallbackFontName in this.FindFallbackFontNames(key.FontName, testChar))
		{
			var fallbackKey = TypefaceKey.Create(fallbackFontName, key.IsItalic, key.IsBold);

			if (this.typefaceCache.TryGetOrAdd(fallbackKey, testChar, out var val) && val.ContainsGlyph(testChar))
			{
				fallbackFontFace = new KeyValuePair<TypefaceKey, GlyphRunFontFace>(fallbackKey, val);
				return true;
			}
		}

		if (fallbackWithoutStyles)
			if (key.IsBold || key.IsItalic)
				foreach (var fallbackFontName in this.FindFallbackFontNames(key.FontName, testChar))
				{
					var fallbackKey = TypefaceKey.Create(fallbackFontName, false, false);

					if (this.typefaceCache.TryGetOrAdd(fallbackKey, testChar, out var val) && val.ContainsGlyph(testChar))
					{
						fallbackFontFace = new KeyValuePair<TypefaceKey, GlyphRunFontFace>(fallbackKey, val);
						return true;
					}
				}

		fallbackFontFace = new KeyValuePair<TypefaceKey, GlyphRunFontFace>(key, null!);
		return false;
	}


	/// <summary>
	/// Lazy sequence: the delegate's names first, then the names FontFamilyMapCollection gives for
	/// the code point, so callers can stop at the first match.
	/// </summary>
	private IEnumerable<string> FindFallbackFontNames(string? fontName, int testChar)
	{
		if (fontName != null && this.alternativeFontNames != null && this.alternativeFontNames(fontName) is { } altNames)
			foreach (var emName in altNames)
				if (!string.IsNullOrEmpty(emName))
					yield return emName;

		foreach (var name in FontFamilyMapCollection.FindFallbackFontNames(testChar))
			yield return name;
	}


	public TypefaceKey ResolveFont(string fontName, bool italic, bool bold)
	{
		// Tests with code point 32 (space), which almost any font has, so the requested font is
		// normally kept.
		return this.ResolveFont(fontName, italic, bold, 32);
	}

	public IEnumerable<KeyValuePair<string, TypefaceKey>> ResolveTextFonts(string text, string initialFontName, bool italic, bool bold)
	{
		var initialFontFaceKey = TypefaceKey.Create(initialFontName, italic, bold);

		this.typefaceCache.TryGetOrAdd(initialFontFaceKey, -1, out var initialFontFace);
		this.currentFontFace ??= new KeyValuePair<TypefaceKey, GlyphRunFontFace>(initialFontFaceKey, initialFontFace);

		int startIndex = 0, length = 0;

		// The index steps by charLength, so a surrogate pair is read as one code point and never
		// split.
		for (int i = 0; i < text.Length;)
		{
			int charUTF32 = char.ConvertToUtf32(text, i);
			int charLength = charUTF32 <= ushort.MaxValue ? 1 : 2;

			// Soft hyphen and non-breaking hyphen are tested as '-'; the substring still holds the
			// original characters.
			if (charUTF32 is '\x00AD' or '\x2011')
				charUTF32 = '-';

			if (initialFontFace != null && initialFontFace.ContainsGlyph(charUTF32))
			{
				// If test char exists in the initial font and current one isn't it - yield return it. Otherwise, skip it.
				if (this.currentFontFace.Value.Value == initialFontFace)
					length += charLength;
				else
				{
					if (this.currentFontFace.Value.Value != null && length > 0)
						yield return new KeyValuePair<string, TypefaceKey>(text.Substring(startIndex, length), this.currentFontFace.Value.Key);

					startIndex += length;
					length = charLength;
					this.currentFontFace = new KeyValuePair<TypefaceKey, GlyphRunFontFace>(initialFontFaceKey, initialFontFace);
				}
			}
			else
			{
				// A fallback face is kept only while its style matches the request and it has the
				// glyph. This keeps neighbouring missing characters in one run.
				if (this.currentFontFace.Value.Value != initialFontFace && this.currentFontFace.Value.Value != null && this.currentFontFace.Value.Value.IsItalicBold(italic, bold) && this.currentFontFace.Value.Value.ContainsGlyph(charUTF32))
				{
					length += charLength;
				}
				else if (this.TryGetOrAddFallbackFont(initialFontFaceKey, charUTF32, false, out var fallbackFontFace))
				{
					if (this.currentFontFace.Value.Value != null && length > 0)
						yield return new KeyValuePair<string, TypefaceKey>(text.Substring(startIndex, length), this.currentFontFace.Value.Key);

					startIndex += length;
					length = charLength;
					this.currentFontFace = fallbackFontFace;
				}
				else
				{
					// No font has the glyph, so the character joins the current run rather than
					// starting one.
					length += charLength;
				}
			}

			i += charLength;
		}

		// Flushes the last run. Runs whose face is null are never yielded.
		if (this.currentFontFace.Value.Value != null && length > 0)
			yield return new KeyValuePair<string, TypefaceKey>(text.Substring(startIndex, length), this.currentFontFace.Value.Key);
	}
}
