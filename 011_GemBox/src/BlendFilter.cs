/*
 * Blends a foreground pixel table onto a background one, row by row, using a blender built from a
 * blend mode and a composite operator. The blend takes a strength between 0 and 1 and an optional
 * clipping shape. The constructor checks and stores these inputs. BlendJob carries the
 * per-operation slices, so each row y can be blended on its own: it reads the foreground row
 * shifted by sourceOffsetY and starting at column sourceX.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed partial class BlendFilter<TPixelBg, TPixelFg> : QuantizerCore<TPixelBg>
    where TPixelBg : unmanaged, IPixel<TPixelBg>
    where TPixelFg : unmanaged, IPixel<TPixelFg>
{
    public BlendFilter(FontMetrics3 configuration, ColorTable<TPixelFg> foreground, ColorTable<TPixelBg> background, QuantizerOptions bounds, GraphicsOptions options, BlendMode blendMode, CompositeOperator compositeOperator, float strength, IShape clip = null)
        : base(configuration, background, bounds)
    {
        // strength must lie within [0, 1]; a value outside that range throws before any field is
        // assigned.
        ArgumentCheck.InRange(strength, 0f, 1f, StringLookup.Get(-1326043165));
        // Clip bounds and path are set only when a shape is given; without one they keep their
        // default values.
        if (clip != null)
        {
            clipBounds = QuantizerOptions.FromBounds(clip.GetBounds());
            clipPath = clip.GetPath();
        }
        secondaryInput = foreground;
        this.strength = strength;
        // The blender is resolved once here from the mode and operator, then reused for every row.
        converter = PixelConverter<TPixelBg>.Instance.CreateBlender(blendMode, compositeOperator);
        this.options = options;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public ColorTable<TPixelFg> SecondaryInput
    {
        get
        {
            return secondaryInput;
        }
    }

    public float Strength()
    {
        return strength;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public PixelBlender<TPixelBg> Converter
    {
        get
        {
            return converter;
        }
    }

    public GraphicsOptions Options()
    {
        return options;
    }

    private readonly partial struct BlendJob : ILevelSettable
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public BlendJob(Buffer2<TPixelBg> targetPixels, Buffer2<TPixelFg> sourcePixels, PixelBlender<TPixelBg> blender, FontMetrics3 configuration, int targetX, int width, int sourceOffsetY, int sourceX, float opacity)
        {
            this.targetPixels = targetPixels;
            this.sourcePixels = sourcePixels;
            this.blender = blender;
            this.configuration = configuration;
            this.targetX = targetX;
            this.width = width;
            this.sourceOffsetY = sourceOffsetY;
            this.sourceX = sourceX;
            this.opacity = opacity;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Invoke(int y)
        {
            // Background row y, sliced to the target columns, is both the destination and the
            // first blend operand, so the result is written in place.
            Span<TPixelBg> background = targetPixels.GetRowSpan(y).Slice(targetX, width);
            // The foreground row index is y minus sourceOffsetY, so target row 10 with offset 4
            // reads foreground row 6. Both slices have the same width.
            Span<TPixelFg> foreground = sourcePixels.GetRowSpan(y - sourceOffsetY).Slice(sourceX, width);
            blender.Blend<TPixelFg>(configuration, background, background, foreground, opacity);
        }
    }
}
