/*
 * Describes an image fill as a viewport into the picture, a region, a tile alignment, a coordinate
 * unit and a transform. Create derives these values from a picture source, one of four fill kinds
 * and the bounds. The picture's crop becomes the viewport, and the fill kind decides the region.
 * Negative crop values then shrink and shift the region, and the unit decides whether the region
 * is offset by the bounds origin or divided by the bounds sizes. Any case Create cannot build
 * yields one shared empty instance.
 */
using System;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

internal sealed class ImageBrush : grn
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ImageBrush empty;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private AxisFlags? tileAlignment;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private DoubleRect viewport;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private DoubleRect region;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CoordinateUnit tileMode;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly Matrix3x2 Transform;

    public ImageBrush(AxisFlags? tileAlignment, in DoubleRect viewport, in DoubleRect region, CoordinateUnit tileMode, in Matrix3x2 transform)
    {
        SetTileAlignment(tileAlignment);
        SetViewport(viewport);
        SetRegion(region);
        SetTileMode(tileMode);
        Transform = transform;
    }

    static ImageBrush()
    {
        empty = new ImageBrush(default(AxisFlags?), in DoubleRect.bfui, in DoubleRect.bfui, default(CoordinateUnit), default(Matrix3x2));
    }

    [SpecialName]
    public override ImageFillMode GetFillKind() => ImageFillMode.Bounded;

    [SpecialName]
    public override bool IsEmpty() => ReferenceEquals(this, empty);

    public AxisFlags? GetTileAlignment() => tileAlignment;

    public void SetTileAlignment(AxisFlags? value)
    {
        tileAlignment = value;
    }

    public DoubleRect GetViewport() => viewport;

    public void SetViewport(DoubleRect value)
    {
        viewport = value;
    }

    public DoubleRect GetRegion() => region;

    public void SetRegion(DoubleRect value)
    {
        region = value;
    }

    public CoordinateUnit GetTileMode() => tileMode;

    public void SetTileMode(CoordinateUnit value)
    {
        tileMode = value;
    }

    internal override grn ApplyTransform(in Matrix3x2 matrix)
    {
        // With the System.Numerics row-vector convention, Transform * matrix applies the existing
        // transform first and matrix second.
        return new ImageBrush(GetTileAlignment(), GetViewport(), GetRegion(), GetTileMode(), Transform * matrix);
    }

    public override bool Equals(grn? other)
    {
        // Any other grn subtype becomes null through the as cast, so the result is false.
        return IsEqualTo(other as ImageBrush);
    }

    public bool IsEqualTo(ImageBrush other)
    {
        // All five values must match, and two null alignments compare equal.
        return other is not null && GetTileMode() == other.GetTileMode() && GetTileAlignment() == other.GetTileAlignment() && GetViewport() == other.GetViewport() && GetRegion() == other.GetRegion() && Transform == other.Transform;
    }

    public override string ToString(string? format, IFormatProvider? provider)
    {
        return string.Format(provider, StringLookup.ogo(-1326304600), GetTileAlignment().ToString(), GetViewport().ToString(format, provider), GetRegion().ToString(format, provider), GetTileMode().ToString(), MatrixHelper.auel(in Transform, format, provider));
    }

    public static ImageBrush Create(ref PictureSource source, grn fill, in DoubleRect bounds, CoordinateUnit unit, in Matrix3x2 transform)
    {
        var rect = bounds;
        // Returns the shared empty brush when rect.bfux() holds, before the crop or the fill is
        // looked at.
        if (rect.bfux()) return empty;
        ImageCropRegion crop;
        AxisFlags? alignment;
        DoubleRect viewport, region;
        crop = source.Crop;
        // A default crop gives DoubleRect.bfuj as the viewport. Otherwise the crop becomes a
        // viewport on a 1 by 1 rectangle built from its non-negative parts only, because Math.Max
        // clamps negatives to 0. Negative parts are applied to the region further down.
        if (crop == default(ImageCropRegion))
        {
            viewport = DoubleRect.bfuj;
        } else
        {
            if (crop.bpuj()) return empty;
            viewport = new DoubleRect(Math.Max(crop.bpua(), 0), Math.Max(crop.bpuc(), 0), 1, 1);
            viewport.bfut(viewport.bfus() - (viewport.bfvc() + Math.Max(crop.bpue(), 0)));
            viewport.bfuv(viewport.bfuu() - (viewport.bfvd() + Math.Max(crop.bpug(), 0)));
            // source is passed by ref, so the caller's picture source no longer carries a crop;
            // the crop now lives only in viewport.
            source = source.WithCrop(default(ImageCropRegion));
        }
        // Each branch sets alignment and region, and an unknown fill kind returns the empty brush.
        switch (fill.GetFillKind())
        {
            case ImageFillMode.Stretched:
                var stretch = ((awt) fill).vqn();
                if (stretch.bpuj()) return empty;
                alignment = default(AxisFlags?);
                // The region comes from fractions of rect. Example: stretch.bpua() of 0.1 and
                // bpue() of 0.2 with rect.bfus() of 200 give a first value of 0.1 × 200 = 20 and a
                // third value of (1 − 0.3) × 200 = 140.
                region = new DoubleRect(
                    stretch.bpua() * rect.bfus(),
                    stretch.bpuc() * rect.bfuu(),
                    (1 - (stretch.bpua() + stretch.bpue())) * rect.bfus(),
                    (1 - (stretch.bpuc() + stretch.bpug())) * rect.bfuu()
                );
                break;

            case ImageFillMode.Tiled:
                var tile = (dxx) fill;
                alignment = new AxisFlags?(tile.anvz());
                // uyx fills region from the tile's anwa(), and a false result returns empty. The
                // region is then shifted by the leftover space times anwb(), plus anwc(). Example:
                // rect.bfus() 100, region.bfus() 40 and anwb().X 0.5 add 30 on that axis.
                if (!source.uyx(tile.anwa(), out region)) return empty;
                region.bfuz(MatrixFactory.cbjx(
                    (rect.bfus() - region.bfus()) * tile.anwb().X,
                    (rect.bfuu() - region.bfuu()) * tile.anwb().Y
                ) + tile.anwc());
                break;

            case ImageFillMode.Stacked:
                var stack = (ctl) fill;
                alignment = new AxisFlags?(AxisFlags.None);
                if (stack.aggy())
                {
                    // Example: with aggy() and agha() true, rect.bfuu() 100 and an aspect ratio of
                    // 1.5, the region is DoubleRect(0, 0, 150, 100). With agha() false, the first
                    // size is aggz() instead.
                    region = new DoubleRect(0, 0, stack.agha() ? rect.bfuu() * source.Size.GetAspectRatio() : stack.aggz(), rect.bfuu());
                } else
                {
                    region = new DoubleRect(0, 0, rect.bfus(), stack.agha() ? rect.bfus() * source.Size.GetInverseAspectRatio() : stack.aggz());
                    // bfur becomes rect.bfuu() minus the region's bfuu(); for example, 100 and 30
                    // give 70.
                    region.bfur(rect.bfuu() - region.bfuu());
                }
                break;

            case ImageFillMode.Bounded:
                var brush = (ImageBrush) fill;
                // An empty source brush stays empty. Otherwise, with the default tile mode, its
                // region is shifted by minus rect's origin values; with any other mode, all four
                // values are multiplied by rect's sizes. The unit step below then re-expresses the
                // region.
                if (brush.IsEmpty()) return empty;
                alignment = brush.GetTileAlignment();
                rect = bounds;
                region = brush.GetRegion();
                if (brush.GetTileMode() == default(CoordinateUnit))
                {
                    region.bfup(region.bfuo() - rect.bfuo());
                    region.bfur(region.bfuq() - rect.bfuq());
                } else
                {
                    region.bfup(region.bfuo() * rect.bfus());
                    region.bfut(region.bfus() * rect.bfus());
                    region.bfur(region.bfuq() * rect.bfuu());
                    region.bfuv(region.bfuu() * rect.bfuu());
                }
                var scaleX = bounds.bfus() / rect.bfus();
                var scaleY = bounds.bfuu() / rect.bfuu();
                region = new DoubleRect(region.bfuo() * scaleX, region.bfuq() * scaleY, region.bfus() * scaleX, region.bfuu() * scaleY);
                break;

            default:
                return empty;
        }
        // Only negative crop parts act here. Example: with crop.bpua() of -0.25, bpue() of 0 or
        // more and viewport.bfus() of 1, a region.bfus() of 100 becomes 100 / 1.25 = 80. bfuo then
        // moves by 0.25 × 80 = 20, and the final multiply by 1 keeps 80.
        if (crop.bpuk())
        {
            region.bfut(region.bfus() * (1 / (Math.Max(-crop.bpua(), 0) + viewport.bfus() + Math.Max(-crop.bpue(), 0))));
            region.bfuv(region.bfuu() * (1 / (Math.Max(-crop.bpuc(), 0) + viewport.bfuu() + Math.Max(-crop.bpug(), 0))));
            region.bfup(region.bfuo() + Math.Max(-crop.bpua(), 0) * region.bfus());
            region.bfur(region.bfuq() + Math.Max(-crop.bpuc(), 0) * region.bfuu());
            region.bfut(region.bfus() * viewport.bfus());
            region.bfuv(region.bfuu() * viewport.bfuu());
        }
        // The default unit adds rect's bfuo and bfuq back to the region. Any other unit divides
        // all four values by rect's sizes; for example, a bfuo of 50 over rect.bfus() of 200
        // becomes 0.25.
        if (unit == default(CoordinateUnit))
        {
            region.bfup(region.bfuo() + rect.bfuo());
            region.bfur(region.bfuq() + rect.bfuq());
        } else
        {
            region.bfup(region.bfuo() / rect.bfus());
            region.bfut(region.bfus() / rect.bfus());
            region.bfur(region.bfuq() / rect.bfuu());
            region.bfuv(region.bfuu() / rect.bfuu());
        }
        return new ImageBrush(alignment, viewport, region, unit, transform);
    }
}
