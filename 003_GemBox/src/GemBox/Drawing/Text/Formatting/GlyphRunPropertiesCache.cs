/*
 * Interns glyph run properties, fonts and font faces: each Cache call returns the stored instance
 * equal to its argument and creates one the first time. A new entry is built from the argument's
 * values, with its nested font or face interned first, so equal properties share one font and
 * equal fonts share one face. The stored object is a separate instance from the argument.
 * ResetHarfBuzz releases the HarfBuzz font of every cached font.
 */
using System.Collections.Generic;

namespace GemBox.Drawing.Text.Formatting;

internal sealed class GlyphRunPropertiesCache
{
    private readonly Dictionary<GlyphRunProperties, GlyphRunProperties> propertiesCache = new();
    private readonly Dictionary<GlyphRunFont, GlyphRunFont> fontCache = new();
    private readonly Dictionary<GlyphRunFontFace, GlyphRunFontFace> fontFaceCache = new();

    internal GlyphRunProperties Cache(GlyphRunProperties value)
    {
        if (!propertiesCache.TryGetValue(value, out var cachedValue))
        {
            cachedValue = new(Cache(value.Font), value.Language, value.Color, value.FlowDirection);
            propertiesCache.Add(cachedValue, cachedValue);
        }

        return cachedValue;
    }

    internal GlyphRunFont Cache(GlyphRunFont value)
    {
        if (!fontCache.TryGetValue(value, out var cachedValue))
        {
            cachedValue = new(Cache(value.Face), value.Size);
            fontCache.Add(cachedValue, cachedValue);
        }

        return cachedValue;
    }

    internal GlyphRunFontFace Cache(GlyphRunFontFace value)
    {
        if (!fontFaceCache.TryGetValue(value, out var cachedValue))
        {
            cachedValue = new(value.Typeface, value.DeviceFont, value.DeviceFontName);
            fontFaceCache.Add(cachedValue, cachedValue);
        }

        return cachedValue;
    }

    internal void ResetHarfBuzz()
    {
        foreach (var item in fontCache.Keys)
        {
            item.ResetHarfBuzz();
        }
    }
}
