/*
 * Wraps a font spec and a size and lazily builds the objects that depend on them: a NodeSeed
 * typeface, a SkiaSharp SKFont and a HarfBuzz Font. Each is created on first request and cached.
 * ResetSkFont and ResetHbFont dispose the cached font. When the source's mjk().ysm() is a
 * PackageUri, they also call mji or mlt on the source. Ascent, descent and the ClipState-based
 * metrics are cached as well. Equality and hashing depend only on the spec and the size.
 */
using System;
using System.Diagnostics;
using HarfBuzzSharp;
using SkiaSharp;
using static dmy;

#region TextFont

internal sealed class TextFont : IEquatable<TextFont>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    NodeSeed cachedTypeface;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly float italicSkew;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    SKFont skFont;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    double ascent;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    double descent;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    FontCacheKey spec;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    double size;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly double scale;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    ClipState clipState;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    Font hbFont;

    internal TextFont()
    {
        this.SetSpec(new FontCacheKey());
        this.ascent = this.descent = -1;
    }

    internal TextFont(FontCacheKey typeface, double size)
    {
        this.SetSpec(typeface);
        this.SetSize(size);

        // scale is set only by this constructor, as size divided by the spec's GetMaxLength. For
        // example, 12 over 1000 gives 0.012.
        this.scale = this.GetSize() / this.GetSpec().GetMaxLength();
    }

    static TextFont()
    {
        // Stored negated, and applied to an SKFont only when the source's
        // __n12ed22570bc016087aa6f33f returns true.
        italicSkew = (float)-CmapTable.miv;
    }

    internal NodeSeed GetTypeface()
    {
        if (this.cachedTypeface is null)
        {
            // A spec without a font source throws InvalidOperationException instead of caching
            // anything.
            CmapTable typeFace = this.GetSpec().GetFontSource() ?? throw new InvalidOperationException();
            this.cachedTypeface = typeFace.mjg((float)this.GetSize(), typeFace.__nbfee5e477ccc1a6fc34d8041(), typeFace.__n12ed22570bc016087aa6f33f());
        }

        return this.cachedTypeface;
    }

    internal SKFont GetSkFont(out bool created)
    {
        // created reports whether this call built the font. It is true only on the first call
        // after construction or after ResetSkFont.
        created = false;
        if (this.skFont is null)
        {
            CmapTable typeFace = this.GetSpec().GetFontSource();
            // The SKFont arguments are typeface, text size, horizontal scale 1 and skew. The skew
            // is nonzero only for sources flagged by __n12ed22570bc016087aa6f33f.
            this.skFont = new(typeFace.mjh(), (float)this.GetSize(), 1f, typeFace.__n12ed22570bc016087aa6f33f() ? italicSkew : 0f)
            {
                // Emulate font bolding - Skia does not apply Synthetic Bold by itself.
                Embolden = typeFace.__nbfee5e477ccc1a6fc34d8041()
            };
            created = true;
        }

        return this.skFont;
    }

    internal void ResetSkFont()
    {
        if (this.skFont is not null)
        {
            this.skFont.Dispose();
            this.skFont = null;

            CmapTable typeFace = this.GetSpec().GetFontSource();
            if (typeFace.mjk().ysm() is PackageUri)
            {
                typeFace.mji();
            }
        }
    }

    public FontCacheKey GetSpec()
    {
        return this.spec;
    }

    private void SetSpec(FontCacheKey value)
    {
        this.spec = value;
    }

    public double GetSize()
    {
        return this.size;
    }

    private void SetSize(double value)
    {
        this.size = value;
    }

    public double GetScale()
    {
        return this.scale;
    }

    public double Ascent()
    {
        // A cached 0 means the value is not yet computed. The effective font's factor is
        // multiplied by size, so 0.8 at size 10 gives 8.
        if (this.ascent == 0)
        {
            this.ascent = this.GetSpec().GetEffectiveFont().__ne0a13ff6416df85f23298c03() * this.GetSize();
        }

        return this.ascent;
    }

    public double Descent()
    {
        if (this.descent == 0)
        {
            this.descent = this.GetSpec().GetEffectiveFont().__n4ece10ae2825ab827ad82f18() * this.GetSize();
        }

        return this.descent;
    }

    public double MeasureExtent(ClipState value, out double descent)
    {
        if (value is null)
        {
            // A null state is replaced by the statically imported aqzs.
            return this.MeasureExtent(aqzs, out descent);
        }

        // Recomputed when no ascent is cached or a different ClipState is passed. The descent is
        // written at the same time, and clipState records which state the pair belongs to.
        if (this.ascent == 0 || this.clipState != value)
        {
            this.ascent = value.__nc168224f728fcfabb47a0a80(
                this,
                this.GetSpec().GetEffectiveFont().__n2e2120b6bfe48f9514704412(out int lineGap, value),
                lineGap,
                out this.descent);

            this.clipState = value;
        }

        descent = this.descent;
        return this.ascent;
    }

    internal void Configure(CmapTable fontFactory, TextRun3 resource, string name, double size)
    {
        this.GetSpec().Reset(fontFactory, resource, name);
        this.SetSize(size);
    }

    public override bool Equals(object value)
    {
        return value is TextFont other && this.Equals(other);
    }

    public bool Equals(TextFont value)
    {
        // Sizes are compared with exact double equality, so 12.0 and 12.0000001 are different
        // fonts.
        return this.GetSpec().Equals(value.GetSpec()) && this.GetSize() == value.GetSize();
    }

    public override int GetHashCode()
    {
        // The spec hash goes through MultiplyBy101, the size hash is added, and HashMod reduces
        // the sum. Both inputs are the values Equals compares, so equal fonts hash alike.
        return HashMath.HashMod(HashMath.MultiplyBy101(this.GetSpec().GetHashCode()) + this.GetSize().GetHashCode());
    }

    internal Font GetHbFont()
    {
        if (this.hbFont is null)
        {
            this.hbFont = new(this.GetSpec().GetFontSource().mls());

            // The size is applied to the font handle through hyq.btsl once, at creation.
            hyq.btsl(this.hbFont.Handle, (float)this.GetSize());
        }

        return this.hbFont;
    }

    internal void ResetHbFont()
    {
        if (this.hbFont is not null)
        {
            this.hbFont.Dispose();
            this.hbFont = null;

            CmapTable typeFace = this.GetSpec().GetFontSource();
            // Mirrors ResetSkFont, but calls mlt instead of mji for PackageUri sources.
            if (typeFace.mjk().ysm() is PackageUri)
            {
                typeFace.mlt();
            }
        }
    }
}
#endregion
