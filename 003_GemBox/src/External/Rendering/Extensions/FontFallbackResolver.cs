/*
 * Picks typefaces for text from a TypefaceCache, falling back to other fonts when the requested
 * one cannot supply a glyph. ResolveFont checks one font and style. On failure it walks the
 * candidate names from GetFontNameFallbacks through TryGetAlternativeTypeface, ending with the
 * regular style of the same font. ResolveTextFonts splits a string into runs, each paired with the
 * key of the typeface that will draw it. Candidate names come first from the caller's delegate,
 * then from FontFamilyMapCollection's code-range table. The mostUsedTypeface field carries the
 * current run's typeface across calls, so an instance's results depend on what it resolved before.
 */
using System;
using System.Collections.Generic;

namespace External.Rendering.Extensions
{
    internal sealed class FontFallbackResolver
    {
        private readonly TypefaceCache typefaceCache;
        /// <summary>
        /// Supplies caller-specific alternative names for a font; it may be null, and its result
        /// may be null or hold null or empty entries, all of which GetFontNameFallbacks skips.
        /// </summary>
        private readonly Func<string, IEnumerable<string>> getAlternativeFontNames;

        /// <summary>
        /// Typeface of the run ResolveTextFonts is building; it is set only on the first call and
        /// never cleared, so a later call resumes from the typeface the previous one ended with.
        /// </summary>
        private KeyValuePair<TypefaceKey, CachedTypeface>? mostUsedTypeface;

        public FontFallbackResolver(TypefaceCache typefaceCache, Func<string, IEnumerable<string>> getAlternativeFontNames)
        {
            this.typefaceCache = typefaceCache;
            this.getAlternativeFontNames = getAlternativeFontNames;
        }

        public TypefaceKey ResolveFont(string fontName, bool isItalic, bool isBold, char glyph)
        {
            var key = TypefaceKey.Create(fontName, isItalic, isBold);

            // Only the cache result decides here, not ContainsGlyph; on failure the full fallback
            // chain, regular style included, is tried, and if that also fails the requested key is
            // returned anyway.
            if (!this.typefaceCache.TryGetOrAdd(key, glyph, out _))
                return this.TryGetAlternativeTypeface(key, glyph, true, out var typeface)
                    ? typeface.Key
                    : key;

            return key;
        }

        /// <summary>
        /// Returns the first candidate that the cache yields and that contains the glyph; on
        /// failure the out value pairs the original key with null.
        /// </summary>
        private bool TryGetAlternativeTypeface(TypefaceKey key, char glyph, bool tryTypefaceRegular,
            out KeyValuePair<TypefaceKey, CachedTypeface> typeface)
        {
            foreach (var fontName in this.GetFontNameFallbacks(key.FontName, glyph))
            {
                var altKey = TypefaceKey.Create(fontName, key.IsItalic, key.IsBold);
                if (this.typefaceCache.TryGetOrAdd(altKey, glyph, out var altTypeface) &&
                    altTypeface.ContainsGlyph(glyph))
                {
                    typeface = new KeyValuePair<TypefaceKey, CachedTypeface>(altKey, altTypeface);
                    return true;
                }
            }

            // Last resort is the same family without bold or italic, skipped when the style is
            // already regular because that key is the one that failed.
            if (tryTypefaceRegular && (key.IsBold || key.IsItalic))
            {
                var altKey = TypefaceKey.Create(key.FontName, false, false);
                if (this.typefaceCache.TryGetOrAdd(altKey, glyph, out var altTypeface) &&
                    altTypeface.ContainsGlyph(glyph))
                {
                    typeface = new KeyValuePair<TypefaceKey, CachedTypeface>(altKey, altTypeface);
                    return true;
                }
            }

            typeface = new KeyValuePair<TypefaceKey, CachedTypeface>(key, null);
            return false;
        }

        public TypefaceKey ResolveFont(string fontName, bool isItalic, bool isBold)
        {
            // Tests the space glyph.
            return this.ResolveFont(fontName, isItalic, isBold, ' ');
        }

        /// <summary>
        /// Iterator, so nothing runs until enumeration starts, the cache lookup included, and
        /// mostUsedTypeface changes as it proceeds. Example: the primary holds 'a' but not 'b', and
        /// a fallback F holds 'b'. For "ab", 'a' extends the primary run; 'b' finds F, yields ("a",
        /// primary), and starts a new run; the end yields ("b", F).
        /// </summary>
        public IEnumerable<KeyValuePair<string, TypefaceKey>> ResolveTextFonts(string text, string fontName,
            bool isItalic, bool isBold)
        {
            var key = TypefaceKey.Create(fontName, isItalic, isBold);
            this.typefaceCache.TryGetOrAdd(key, -1, out var typeface);

            if (!this.mostUsedTypeface.HasValue)
                this.mostUsedTypeface = new KeyValuePair<TypefaceKey, CachedTypeface>(key, typeface);

            var startIndex = 0;
            var length = 0;

            // Substrings are cut from the reordered text, so run contents follow its order rather
            // than the caller's.
            text = UnicodeHelpers.OrderStringChars(text);
            foreach (var glyph in text)
            {
                if (typeface != null && typeface.ContainsGlyph(glyph))
                {
                    if (this.mostUsedTypeface.Value.Value == typeface)
                        length++;
                    else
                    {
                        if ((this.mostUsedTypeface.Value.Value != null) && (length > 0))
                            yield return new KeyValuePair<string, TypefaceKey>(text.Substring(startIndex, length),
                                this.mostUsedTypeface.Value.Key);

                        startIndex += length;
                        length = 1;

                        this.mostUsedTypeface = new KeyValuePair<TypefaceKey, CachedTypeface>(key, typeface);
                    }
                }
                else if ((this.mostUsedTypeface.Value.Value != typeface) && (this.mostUsedTypeface.Value.Value != null) &&
                         this.mostUsedTypeface.Value.Value.IsItalicBold(isItalic, isBold) &&
                         this.mostUsedTypeface.Value.Value.ContainsGlyph(glyph))
                    length++;
                else if (this.TryGetAlternativeTypeface(key, glyph, false, out var fallbackTypeface))
                {
                    if ((this.mostUsedTypeface.Value.Value != null) && (length > 0))
                        yield return new KeyValuePair<string, TypefaceKey>(text.Substring(startIndex, length),
                            this.mostUsedTypeface.Value.Key);

                    startIndex += length;
                    length = 1;

                    this.mostUsedTypeface = fallbackTypeface;
                }
                else
                    length++;
            }

            // Flushes the last run under the same condition as the flushes inside the loop.
            if ((this.mostUsedTypeface.Value.Value != null) && (length > 0))
                yield return new KeyValuePair<string, TypefaceKey>(text.Substring(startIndex, length),
                    this.mostUsedTypeface.Value.Key);
        }

        /// <summary>
        /// Lazily yields caller-provided alternatives first, then every name from the code-range
        /// maps covering the glyph; duplicates are not removed.
        /// </summary>
        private IEnumerable<string> GetFontNameFallbacks(string fontName, char glyph)
        {
            if (fontName != null && this.getAlternativeFontNames != null)
            {
                var alternativeFontNames = this.getAlternativeFontNames(fontName);
                if (alternativeFontNames != null)
                    foreach (var alternativeFontName in alternativeFontNames)
                        if (!string.IsNullOrEmpty(alternativeFontName))
                            yield return alternativeFontName;
            }

            foreach (var fallbackFontName in FontFamilyMapCollection.FindFallbackFontNames(glyph))
                yield return fallbackFontName;
        }
    }
}
