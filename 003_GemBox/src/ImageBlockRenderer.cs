/*
 * Fills image regions for a pixel type TColor, using a FormulaOperation as the data source.
 * TryGetWrapper decides whether that source is a plain paint: it checks for an ItemWrapper and
 * then asks StyleExtensions2.IsSimplePaint. Work is handed out row by row through btm workers.
 * FillBlockWorker writes one colour into a column range of every row in the interval it receives.
 * ImageBlockWorker holds a target and a float buffer and passes each interval on to yld.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed partial class ImageBlockRenderer<TColor> : frn<TColor>
    where TColor : unmanaged, IPixel<TColor>
{
    public ImageBlockRenderer(Configuration a, FormulaOperation b, ImageFrame<TColor> c, RenderOptions d)
        : base(a, c, d)
    {
        dataSource = b;
    }

    private bool TryGetWrapper(out ItemWrapper a)
    {
        // The result is false whenever cdxr() is not an ItemWrapper; otherwise it is the answer of
        // IsSimplePaint.
        a = (object)dataSource.cdxr() as ItemWrapper;

        if (a == null)
            return false;

        return StyleExtensions2.IsSimplePaint(dataSource.cdxs().ahok(), a.tmv());
    }

    private readonly partial struct ImageBlockWorker : btm
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ImageBlockWorker(RenderOptions a, dpd<TColor> b, Memory<float> c)
        {
            region = a;
            target = b;
            buffer = c;
        }

        void btm.Invoke(in bg a)
        {
            yld(in a);
        }
    }

    private readonly partial struct FillBlockWorker : btm
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public FillBlockWorker(RenderOptions a, PixelImage<TColor> b, TColor c)
        {
            region = a;
            image = b;
            fillValue = c;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Invoke(in bg a)
        {
            // Rows run from mxt() up to but not including mxu(). In each row, aswl() pixels are
            // filled starting at column aswh().
            for (var i = a.mxt(); i < a.mxu(); i++)
            {
                Span<TColor> e = image.dejs.cfkg(i);
                e.Slice(region.aswh(), region.aswl()).Fill(fillValue);
            }
        }

        void btm.Invoke(in bg a)
        {
            Invoke(in a);
        }
    }
}
