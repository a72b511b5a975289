/*
 * Crops an image to the area that differs from a threshold result. A copy of the root frame is put
 * through a color conversion and then a threshold step, with the threshold taken from the supplied
 * OpacityProcessor. The resulting mask is scanned from each edge to find the first row or column
 * containing a pixel whose blue component differs from 0. The bounds found are then attached as a
 * processing operation on the source image, and the base class runs it. The mask is disposed
 * before the crop is attached, so only the rectangle outlives it.
 */
using System;

internal sealed class AutoCropProcessor<T0> : ProcessorBase2<T0> where T0 : unmanaged, IPixel<T0>
{
    /// <summary>
    /// Provides the opacity value used as the threshold when building the mask in Execute.
    /// </summary>
    private OpacityProcessor opacityProcessor;

    public AutoCropProcessor(ImageCache cache, OpacityProcessor opacityProcessor, ImageFrame<T0> source, ProcessingOptions options) : base(cache, source, options)
    {
        this.opacityProcessor = opacityProcessor;
    }

    protected override void Execute()
    {
        ProcessingOptions cropArea;
        // The mask is built from a clone of the root frame and a deep-cloned palette, so
        // converting and thresholding it leaves Source unchanged.
        using (var mask = new ImageFrame<T0>(Cache, Source.GetPalette().DeepClone(), new ImageSource4<T0>[] { Source.Pixels.RootFrame.Clone() }))
        {
            ConfigurationHelper.GetCache(Source);
            PointExtensions.Attach(new ColorConversionOperator(SharedColorDefaults.GetQuinaryColorSpace(), false), Cache, mask, GetOptions());
            PointExtensions.Attach(new ThresholdProcessor(opacityProcessor.GetOpacity()), Cache, mask, GetOptions());
            // With reference 0 on channel B, any mask pixel whose blue component differs from 0 by
            // more than ColorTolerance.Epsilon counts as content.
            cropArea = AutoCropProcessor<T0>.FindBounds(mask.Pixels.RootFrame, 0f, ColorChannel.B);
        }

        // The crop must be attached before base.Execute so that the base run applies it to Source.
        PointExtensions.Attach(new ProcessingOperation(cropArea, TargetFactory.Create(Source)), Cache, Source, GetOptions());
        base.Execute();
    }

    /// <summary>
    /// No per-frame work is done here; the crop comes only from the operation attached in Execute.
    /// </summary>
    protected override void OnFrameProcessed(ImageSource4<T0> frame)
    {
    }

    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static ProcessingOptions ToRectangle(IntPoint topLeft, IntPoint bottomRight)
    {
        // Bottom and right are exclusive, so the size is a plain subtraction: corners (2,3) and
        // (10,8) give x 2, y 3, width 8, height 5.
        return new ProcessingOptions(topLeft.GetX(), topLeft.GetY(), bottomRight.GetX() - topLeft.GetX(), bottomRight.GetY() - topLeft.GetY());
    }

    private static ProcessingOptions FindBounds(ImageSource4<T0> frame, float reference, ColorChannel channel)
    {
        AutoCropProcessor<T0>.ScanState state;
        Func<ImageSource4<T0>, int, int, float, bool> difference;
        state.Reference = reference;
        state.Width = frame.GetWidth();
        state.Height = frame.GetHeight();
        IntPoint topLeft;
        topLeft = default;
        IntPoint bottomRight;
        bottomRight = default;
        // Channels other than R, G and B all fall to the default branch, which compares the alpha
        // component (W).
        switch (channel)
        {
            case ColorChannel.R:
                difference = (source, x, y, value) =>
                    { return MathF.Abs(source[x, y].ToVector4().X - value) > ColorTolerance.Epsilon; };
                break;
            case ColorChannel.G:
                difference = (source, x, y, value) =>
                    { return MathF.Abs(source[x, y].ToVector4().Y - value) > ColorTolerance.Epsilon; };
                break;
            case ColorChannel.B:
                difference = (source, x, y, value) =>
                    { return MathF.Abs(source[x, y].ToVector4().Z - value) > ColorTolerance.Epsilon; };
                break;
            default:
                difference = (source, x, y, value) =>
                    { return MathF.Abs(source[x, y].ToVector4().W - value) > ColorTolerance.Epsilon; };
                break;
        }

        state.IsDifferent = difference;
        topLeft.SetY(AutoCropProcessor<T0>.FindTop(frame, ref state));
        topLeft.SetX(AutoCropProcessor<T0>.FindLeft(frame, ref state));
        // FindBottom returns an inclusive row, so adding 1 makes it exclusive: content in rows 3
        // to 7 gives 8. When nothing is found, FindBottom returns Height, and the clamp keeps
        // Height + 1 at Height.
        bottomRight.SetY(AbsDifferenceSums.Clamp(AutoCropProcessor<T0>.FindBottom(frame, ref state) + 1, 0, state.Height));
        bottomRight.SetX(AbsDifferenceSums.Clamp(AutoCropProcessor<T0>.FindRight(frame, ref state) + 1, 0, state.Width));
        // If the mask has no differing pixel, top and left are 0 and bottom and right clamp to
        // Height and Width, so the whole frame is kept.
        return AutoCropProcessor<T0>.ToRectangle(topLeft, bottomRight);
    }

    private static int FindTop(ImageSource4<T0> frame, ref AutoCropProcessor<T0>.ScanState state)
    {
        // Scans rows from the top, each from left to right, and returns the first row with a
        // differing pixel. Returns 0 if there is none.
        for (int num = 0; num < state.Height; num++)
        {
            for (int i = 0; i < state.Width; i++)
            {
                if (state.IsDifferent(frame, i, num, state.Reference))
                {
                    return num;
                }
            }
        }

        return 0;
    }

    private static int FindBottom(ImageSource4<T0> frame, ref AutoCropProcessor<T0>.ScanState state)
    {
        // Scans rows from the bottom up and returns the last row with content. Returns Height if
        // there is none, which FindBounds clamps.
        for (int num = state.Height - 1; num > -1; num--)
        {
            for (int i = 0; i < state.Width; i++)
            {
                if (state.IsDifferent(frame, i, num, state.Reference))
                {
                    return num;
                }
            }
        }

        return state.Height;
    }

    private static int FindLeft(ImageSource4<T0> frame, ref AutoCropProcessor<T0>.ScanState state)
    {
        // Same as FindTop but by columns: each column is scanned top to bottom, starting from the
        // left edge.
        for (int num = 0; num < state.Width; num++)
        {
            for (int i = 0; i < state.Height; i++)
            {
                if (state.IsDifferent(frame, num, i, state.Reference))
                {
                    return num;
                }
            }
        }

        return 0;
    }

    private static int FindRight(ImageSource4<T0> frame, ref AutoCropProcessor<T0>.ScanState state)
    {
        // Scans columns from the right edge. Returns Width if no column has content.
        for (int num = state.Width - 1; num > -1; num--)
        {
            for (int i = 0; i < state.Height; i++)
            {
                if (state.IsDifferent(frame, num, i, state.Reference))
                {
                    return num;
                }
            }
        }

        return state.Width;
    }

    /// <summary>
    /// Holds the channel comparison, the reference value and the frame size shared by the four edge
    /// scans.
    /// </summary>
    private struct ScanState
    {
        public Func<ImageSource4<T0>, int, int, float, bool> IsDifferent;
        public float Reference;
        public int Width;
        public int Height;
    }
}
