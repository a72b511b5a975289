/*
 * Represents a font descriptor at a given size and builds the objects that drawing and shaping
 * need when first asked: a FontVariant, a SkiaSharp SKFont and a HarfBuzz font, each cached in a
 * field. The Reset methods dispose the cached SkiaSharp or HarfBuzz object. When the face's source
 * location is an EmbeddedUri, they also release the face's typeface or HarfBuzz face. Ascent and
 * descent are cached too, with 0 meaning not yet computed. Equality and hashing use only the
 * descriptor and size, never the caches.
 */
using SkiaSharp;
using System;
using HBFont = HarfBuzzSharp.Font;

internal sealed class TextFont : IEquatable<TextFont>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private FontVariant variant;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly float italicSkew;

    static TextFont()
    {
        // Negated once so that every italic SKFont gets the same horizontal skew.
        italicSkew = (float)(-CacheEntry.ItalicSkew);
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private SKFont skFont;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private double ascent;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private double descent;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private FontDescriptor2 fontDescriptor;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private double size; // Font size in pt
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly double scale;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ITextMeasurer measurer;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private HBFont harfBuzzFont;

    internal TextFont()
    {
        SetFontDescriptor(new FontDescriptor2());
        // -1 differs from the 0 sentinel, so GetAscent and GetDescent return -1 here without
        // computing. MeasureGlyph still computes on its first call, since no measurer is recorded
        // yet.
        ascent = descent = -1;
    }

    internal TextFont(FontDescriptor2 descriptor, double fontSize)
    {
        SetFontDescriptor(descriptor);
        SetSize(fontSize);
        // Converts font units to the size: 12 pt with 1000 units per em gives 0.012. The
        // parameterless constructor leaves scale at 0.
        scale = GetSize() / GetFontDescriptor().GetUnitsPerEm();
    }

    internal FontVariant GetTypeface()
    {
        if (variant == null)
        {
            CacheEntry entry = GetFontDescriptor().GetFace();
            if (entry == null)
                throw new InvalidOperationException();
            variant = entry.CreateVariant((float)GetSize(), entry.IsBold(), entry.IsItalic());
        }
        return variant;
    }

    /// <summary>
    /// created is true only when this call built the SKFont; later calls return the cached one with
    /// created false.
    /// </summary>
    internal SKFont GetSkFont(out bool created)
    {
        created = false;
        if (skFont == null)
        {
            CacheEntry entry = GetFontDescriptor().GetFace();
            SKFont font = new SKFont(entry.GetTypeface(), (float)GetSize(), 1, entry.IsItalic() ? italicSkew : 0)
            {
                Embolden = entry.IsBold(), // FauxBold
            };
            skFont = font;
            created = true;
        }
        return skFont;
    }

    internal void ResetSkFont()
    {
        if (skFont != null)
        {
            skFont.Dispose();
            skFont = null;
            CacheEntry entry = GetFontDescriptor().GetFace();
            if (entry.GetSource().GetLocation() is EmbeddedUri)
                entry.ReleaseTypeface();
        }
    }

    public FontDescriptor2 GetFontDescriptor()
    {
        return fontDescriptor;
    }

    private void SetFontDescriptor(FontDescriptor2 value)
    {
        fontDescriptor = value;
    }

    public double GetSize()
    {
        return size;
    }

    private void SetSize(double value)
    {
        size = value;
    }

    public double GetScale()
    {
        return scale;
    }

    public double GetAscent()
    {
        // The font's metric is multiplied by the size, so 0.8 at 12 pt gives 9.6.
        if (ascent == 0)
            ascent = GetFontDescriptor().GetEffectiveFont().GetAscent() * GetSize(); // Ascent
        return ascent;
    }

    public double GetDescent()
    {
        if (descent == 0)
            descent = GetFontDescriptor().GetEffectiveFont().GetDescent() * GetSize(); // Descent
        return descent;
    }

    public double MeasureGlyph(ITextMeasurer textMeasurer, out double result)
    {
        if (textMeasurer == null)
            return MeasureGlyph(DefaultRenderContext.Instance, out result);
        // Recomputes when nothing is cached or when the measurer differs from the last one used;
        // the results overwrite the same ascent and descent fields that GetAscent and GetDescent
        // use.
        if (ascent == 0 || measurer != textMeasurer)
        {
            int first, second;
            first = GetFontDescriptor().GetEffectiveFont().GetMetrics(out second, textMeasurer);
            ascent = textMeasurer.Measure(this, first, second, out descent);
            measurer = textMeasurer;
        }
        result = descent;
        return ascent;
    }

    internal void Assign(CacheEntry entry, CidFont font, string name, double fontSize)
    {
        // Only the descriptor contents and the size change; scale and any cached variant, fonts,
        // ascent and descent keep their earlier values.
        GetFontDescriptor().Initialize(entry, font, name);
        SetSize(fontSize);
    }

    public override bool Equals(object obj)
    {
        return obj is TextFont other && Equals(other);
    }

    public bool Equals(TextFont other)
    {
        return GetFontDescriptor().Equals(other.GetFontDescriptor()) && GetSize() == other.GetSize();
    }

    public override int GetHashCode()
    {
        return HashHelper2.Finish(HashHelper2.Mix(GetFontDescriptor().GetHashCode()) + GetSize().GetHashCode());
    }

    internal HBFont GetHarfBuzzFont()
    {
        if (harfBuzzFont == null)
        {
            HBFont font = new HBFont(GetFontDescriptor().GetFace().GetHarfBuzzFace());
            HarfBuzzFontSupport.SetFontPtem(font.Handle, (float)GetSize());
            harfBuzzFont = font;
        }
        return harfBuzzFont;
    }

    internal void ResetHarfBuzzFont()
    {
        if (harfBuzzFont != null)
        {
            harfBuzzFont.Dispose();
            harfBuzzFont = null;
            CacheEntry entry = GetFontDescriptor().GetFace();
            if (entry.GetSource().GetLocation() is EmbeddedUri)
                entry.ReleaseHarfBuzzFace();
        }
    }
}
