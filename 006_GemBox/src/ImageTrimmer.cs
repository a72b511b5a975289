/*
 * Finds the region of an image whose pixels differ from a background value, then applies dfr with
 * that region to the image itself. Execute renders a temporary copy of the image's chunk through
 * cey and then hct (set up from options.agok()), and scans that copy's blue channel against 0 for
 * the outermost differing rows and columns. Only the resulting Context leaves the copy, and the
 * base Execute runs after dfr has been applied. FindContentBounds picks one per-channel
 * comparison, and four local scans share it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal sealed class ImageTrimmer<T0> : GradientSourceBase<T0> where T0 : unmanaged, IPixel<T0>
{
    /// <summary>
    /// Supplies agok(), which sets up the hct render on the temporary copy.
    /// </summary>
    private readonly byy options;

    public ImageTrimmer(ExecutionSettings settings, byy options, Image<T0> image, Context context) : base(settings, image, context)
    {
        this.options = options;
    }

    protected override void Execute()
    {
        Context contentBounds;

        // The copy is disposed when this block ends, so the bounds must be computed inside it;
        // only contentBounds survives the block.
        using (Image<T0> copy = new Image<T0>(this.czbj, this.czbi.__ndc5c831213cfbeb4980a78f4().__n015fc52748ef41f36c39f572(), (IEnumerable<Chunk<T0>>)new Chunk<T0>[] { this.czbi.cydk.cysu.aqxn() }))
        {
            DocumentExtensions.afwe((Canvas3)this.czbi);
            RenderExtensions.RenderWith(new cey(dgy.apns(), false), this.czbj, copy, this.cedz());
            RenderExtensions.RenderWith(new hct(this.options.agok()), this.czbj, copy, this.cedz());
            // With background 0 and fyf.B, a pixel counts as content when the Z of its
            // GetMaximum() differs from 0 by more than Tolerances.azln.
            contentBounds = ImageTrimmer<T0>.FindContentBounds(copy.cydk.cysu, 0f, fyf.B);
        }

        // dfr is rendered onto this.czbi rather than the copy, so the cey and hct renders only
        // influence where the bounds fall.
        RenderExtensions.RenderWith(new dfr(contentBounds, kf.ocw(this.czbi)), this.czbj, this.czbi, this.cedz());
        base.Execute();
    }

    /// <summary>
    /// Does no work for a chunk; the region is found and applied in Execute before base.Execute
    /// runs.
    /// </summary>
    protected override void OnSurfaceReady(Chunk<T0> chunk)
    {
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static Context ToContext(LineStyle start, LineStyle end)
    {
        // Position comes from start's two coordinates and size from end minus start for each;
        // start (2,3) with end (8,10) gives extents 6 and 7.
        return new Context(start.bejg(), start.beji(), end.bejg() - start.bejg(), end.beji() - start.beji());
    }

    private static Context FindContentBounds(Chunk<T0> chunk, float background, fyf channel)
    {
        // Chosen once so the scans don't switch per pixel; any channel other than R, G or B
        // compares W.
        Func<Chunk<T0>, int, int, float, bool> differs;
        int width = chunk.wcv();
        int height = chunk.wcx();

        switch (channel)
        {
            case fyf.R:
                differs = (pixels, x, y, value) => MathF.Abs(pixels[x, y].GetMaximum().X - value) > Tolerances.azln;
                break;
            case fyf.G:
                differs = (pixels, x, y, value) => MathF.Abs(pixels[x, y].GetMaximum().Y - value) > Tolerances.azln;
                break;
            case fyf.B:
                differs = (pixels, x, y, value) => MathF.Abs(pixels[x, y].GetMaximum().Z - value) > Tolerances.azln;
                break;
            default:
                differs = (pixels, x, y, value) => MathF.Abs(pixels[x, y].GetMaximum().W - value) > Tolerances.azln;
                break;
        }

        LineStyle start = default;
        LineStyle end = default;
        start.bejj(FindTop());
        start.bejh(FindLeft());
        // The +1 makes the end exclusive: content on rows 3 to 7 gives start 3, end 8 and an
        // extent of 5, and the end goes through BitMath.oup with limits 0 and height.
        end.bejj(BitMath.oup(FindBottom() + 1, 0, height));
        end.bejh(BitMath.oup(FindRight() + 1, 0, width));
        return ImageTrimmer<T0>.ToContext(start, end);

        int FindTop()
        {
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    if (differs(chunk, x, y, background))
                    {
                        return y;
                    }
                }
            }

            // When no pixel differs, top falls back to 0 while FindBottom returns height, so
            // height + 1 reaches BitMath.oup; left and right do the same with width.
            return 0;
        }

        int FindBottom()
        {
            // Scans rows bottom up and returns the first row holding any differing pixel.
            for (int y = height - 1; y > -1; y--)
            {
                for (int x = 0; x < width; x++)
                {
                    if (differs(chunk, x, y, background))
                    {
                        return y;
                    }
                }
            }

            return height;
        }

        int FindLeft()
        {
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    if (differs(chunk, x, y, background))
                    {
                        return x;
                    }
                }
            }

            return 0;
        }

        int FindRight()
        {
            // Scans columns right to left, each from top to bottom, and stops at the first
            // differing pixel.
            for (int x = width - 1; x > -1; x--)
            {
                for (int y = 0; y < height; y++)
                {
                    if (differs(chunk, x, y, background))
                    {
                        return x;
                    }
                }
            }

            return width;
        }
    }
}
