/*
 * Crops an image to a region taken from crop options. CreateBounds sizes the output to the
 * region's width and height. CopyRegionJob copies the bounded slice of each source row into the
 * matching target row.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed partial class CopyRegionFilter<TPixel> : CloningFilterBase<TPixel>
    where TPixel : unmanaged, IPixel<TPixel>
{
    public CopyRegionFilter(FontMetrics3 configuration, CropOptions cropOptions, ColorTable<TPixel> source, QuantizerOptions bounds)
        : base(configuration, source, bounds)
    {
        // The region is captured once, and CreateBounds derives the output size from it.
        region = cropOptions.GetRegion();
    }

    protected override ColorInfo CreateBounds()
    {
        return new ColorInfo(region.GetWidth(), region.GetHeight());
    }

    private readonly partial struct CopyRegionJob : ILevelSettable
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public CopyRegionJob(QuantizerOptions bounds, Buffer2<TPixel> source, Buffer2<TPixel> target)
        {
            this.bounds = bounds;
            this.source = source;
            this.target = target;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Invoke(int y)
        {
            // The source row starts at the left edge of bounds, and the target row index is
            // shifted by the top of bounds. With left 5, top 2 and width 20, source row 2, columns
            // 5..24, lands in target row 0, columns 0..19.
            Span<TPixel> sourceRow = source.GetRowSpan(y).Slice(bounds.GetLeft());
            Span<TPixel> targetRow = target.GetRowSpan(y - bounds.GetTop());
            sourceRow.Slice(0, bounds.GetWidth()).CopyTo(targetRow);
        }
    }
}
