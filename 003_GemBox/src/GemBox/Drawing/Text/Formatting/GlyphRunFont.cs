/*
 * Describes one font face at one size for glyph runs, turning the face's design-unit metrics into
 * sizes by multiplying them by Scale, which is the size divided by the face's units per em. It
 * also lazily creates a HarfBuzz font for shaping, sets it to the same point size and keeps it
 * until ResetHarfBuzz disposes it. Equality and hashing combine the face with the size, so
 * instances can act as dictionary keys. Set replaces the face data and the size in place.
 */
using System;
using System.Diagnostics;
using GemBox.Drawing.Legacy;
using HarfBuzzSharp;

namespace GemBox.Drawing.Text.Formatting;

internal sealed class GlyphRunFont : IEquatable<GlyphRunFont>
{
    public GlyphRunFontFace Face { get; private set; }
    public double Size { get; private set; }
    /// <summary>
    /// Converts design units to size units. For example, Size 12 and UnitsPerEm 2048 give 12/2048,
    /// so a CellAscent of 1854 becomes 1854 * 12 / 2048, about 10.86.
    /// </summary>
    public double Scale { get; }

    internal double Ascent => ToEmSize(Face.CellAscent);
    internal double Descent => ToEmSize(Face.CellDescent);
    internal double HeightLegacy => ToEmSize(Face.CellHeight);
    internal double LineSpacing => ToEmSize(Face.CellLineSpacing);

    private double ToEmSize(int value) => value * Scale;

    /// <summary>
    /// Returns this instance when the size is unchanged; otherwise it asks the typeface cache for
    /// the font with the same face at the new size.
    /// </summary>
    internal GlyphRunFont Resize(double size, TypefaceCache typefaceCache)
    {
        if (size == Size)
            return this;

        return typefaceCache.GetFont(Face, size);
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double height;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double baseline;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Font? harfBuzzFont;

    internal GlyphRunFont()
    {
        Face = new GlyphRunFontFace();
        height = baseline = -1;
    }

    internal GlyphRunFont(GlyphRunFontFace face, double size)
    {
        Face = face;
        Size = size;
        Scale = Size / face.UnitsPerEm;
    }

    public double Height
    {
        get
        {
            if (height == 0)
                height = Face.DeviceFontOrTypeface.LineSpacing * Size;

            return height;
        }
    }

    public double Baseline
    {
        get
        {
            if (baseline == 0)
                baseline = Face.DeviceFontOrTypeface.BaselineWithHalfLineGap * Size;

            return baseline;
        }
    }

    internal void Set(CanonicalGlyphTypeface typeface, CanonicalCompositeTypeface? deviceFont, string? deviceFontName, double size)
    {
        Face.Set(typeface, deviceFont, deviceFontName);
        Size = size;
    }

    public override bool Equals(object? obj) => obj is GlyphRunFont other && Equals(other);

    public bool Equals(GlyphRunFont? other) => Face.Equals(other.Face) && Size == other.Size;

    public override int GetHashCode() => Hash.Scramble(Hash.Multiply(Face.GetHashCode()) + Size.GetHashCode());

    internal Font GetHarfBuzz()
    {
        if (harfBuzzFont is null)
        {
            var typeface = Face.Typeface.GetHarfBuzz();
            var font = new Font(typeface);

            // Passes Size to HarfBuzz as the font's point size through the native export.
            HarfBuzzInterop.hb_font_set_ptem(font.Handle, (float) Size);

            harfBuzzFont = font;
        }

        return harfBuzzFont;
    }

    internal void ResetHarfBuzz()
    {
        if (harfBuzzFont is not null)
        {
            harfBuzzFont.Dispose();
            harfBuzzFont = null;

            var typeface = Face.Typeface;
            // A typeface loaded from a PackFontUri also drops its own HarfBuzz data, not just this
            // font's.
            if (typeface.Id.FontUri is PackFontUri)
                typeface.ResetHarfBuzz();
        }
    }
}
