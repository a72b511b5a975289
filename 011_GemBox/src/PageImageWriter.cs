/*
 * Renders pages of a Document2 to ARGB canvases and encodes them to a stream with the encoder
 * picked by options.GetFirstIndex(). When that encoder is a PagedEncoder and the document does not
 * have exactly one page, the first frame of each later page is appended to page 0's image, so all
 * pages go out as one sequence. Otherwise only page 0 is written. RenderPageImage also reports an
 * output size that ComputeSize derives from the page size, requested pixel sizes and resolutions.
 */
using System;
using System.Diagnostics;
using System.IO;

internal sealed class PageImageWriter : ImageWriterBase
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IFormatCodes options;

    public PageImageWriter(IFormatCodes a, FontContext b)
        : base(b)
    {
        this.options = a ?? throw new ArgumentNullException(StringTable.bvwc(
            -1060958914));
    }

    public override void Write(Document2 a, string b, Stream c)
    {
        this.WritePages(a, c);
    }

    private void WritePages(Document2 a, Stream b)
    {
        IDocumentNode d;

        // Indices 0 to 4 select an encoder; any other value throws NotSupportedException.
        switch (this.options.GetFirstIndex())
        {
            case 0:
                d = PngEncoder.awnk();
                break;
            case 1:
                d = ShaperRegistration.GetInstance();
                break;
            case 2:
                d = DefaultFormatDescriptor.GetInstance();
                break;
            case 3:
                d = SignatureProviderFactory.GetInstance();
                break;
            case 4:
                d = BmpEncoder.vtk();
                break;
            default: // Should not happen.
                throw new NotSupportedException(StringTable.bvwc(-1060958927));
        }

        if (a.PageCount != 1 && d is PagedEncoder)
        {
            using var image = this.RenderPage(a, 0);
            for (int pageIndex = 1; pageIndex < a.PageCount; pageIndex++)
            {
                using var page = this.RenderPage(a, pageIndex);
                // Each page canvas is disposed at the end of its iteration, after its first frame
                // has gone to the combined image.
                image.cfxj.ktw(page.cfxj[0]);
            }
            EncoderWriter.bjzj((FrameSequence)image, b, d);
        }
        else
        {
            using var image = this.RenderPage(a, 0);
            EncoderWriter.bjzj((FrameSequence)image, b, d);
        }
    }

    private Canvas3<ArgbPixel> RenderPage(Document2 a, int b)
    {
        return RenderPageImage(a, b, this.options, afpc, out _);
    }

    internal static Canvas3<ArgbPixel> RenderPageImage(Document2 a, int b,
        IRasterSource c, object d, out Size2 e)
    {
        PageSize page = a.GetPage(b);
        Canvas3<ArgbPixel> image;

        // For a DrawingContextBase whose ykv() has a value, ykw holds a value from aevj while the
        // page is drawn and is set back to 0 afterwards.
        if (d is DrawingContextBase context && context.ykv().HasValue)
        {
            context.ykw(ExportHelper.aevj(page, c.Gamma(), c.Threshold(),
                ExportHelper.aevd(c), ExportHelper.aeve(c), 268435456,
                out _, out _));
            image = ImageWriterBase.afpe(a, b, c, d);
            context.ykw(0d);
        }
        else
        {
            image = ImageWriterBase.afpe(a, b, c, d);
        }

        // The page size from arej() and arel() is the default; when IsPremultiplied() holds, the
        // bounds from afpd replace it.
        var bounds = new FillStyle(0f, 0f, (float)page.arej(), (float)page.arel());
        if (c.IsPremultiplied())
            bounds = ImageWriterBase.afpd(a, b, d);

        Size2 size = bounds.bpqi();

        e = ComputeSize(size, (int?)c.Gamma(), (int?)c.Threshold(),
            (float)ExportHelper.aevd(c), (float)ExportHelper.aeve(c));

        return image;
    }

    private static Size2 ComputeSize(Size2 a, int? b, int? c, float d, float e)
    {
        // b and c are pixel counts and d and e resolutions, so pixels * 72 / resolution gives
        // points. With one side given, the other keeps the page's aspect ratio: a 540 x 720 page
        // with b = 960 at d = 96 becomes 720 x 960. With neither given, the size is left
        // unchanged.
        bool resized = true;

        if (b != null && c != null)
        {
            a = new Size2(b.Value * 72 / d, c.Value * 72 / e);
        }
        else if (b != null)
        {
            float width = b.Value * 72 / d;
            a = new Size2(width, a.bvag() * width / a.bvae());
        }
        else if (c != null)
        {
            float height = c.Value * 72 / e;
            a = new Size2(a.bvae() * height / a.bvag(), height);
        }
        else
        {
            resized = false;
        }

        // Only a resized size is checked. Its pixel counts go to aevk, and when that returns true
        // both sides are multiplied by the scale it reports.
        if (resized && ExportHelper.aevk(268435456, int.MaxValue, int.MaxValue,
            (int)(a.bvae() * d / 72f), (int)(a.bvag() * e / 72f), out double scale))
        {
            a = new Size2((float)(a.bvae() * scale), (float)(a.bvag() * scale));
        }

        return a;
    }

    /// <summary>
    /// Explicit pixel sizes are used as given. As in ComputeSize, one given side rescales the other
    /// to keep the aspect ratio; with none given, each side is points * dpi / 72, floored. For
    /// example, 540 pt at 96 dpi gives 720.
    /// </summary>
    internal static void ComputePixelSize(Size2 a,
        int? b, int? c, double d, double e, out int f, out int g)
    {
        if (b != null && c != null)
        {
            // Both dimensions are set.
            f = (int)b;
            g = (int)c;
        }
        else if (b != null)
        {
            // For example, a 540 x 720 page with b = 800 and equal resolutions gives g = floor(720
            // * 800 / 540) = 1066.
            f = (int)b;
            g = (int)System.Math.Floor(a.bvag() * (int)b / a.bvae() *
                e / d);
        }
        else if (c != null)
        {
            f = (int)System.Math.Floor(a.bvae() * (int)c / a.bvag() *
                d / e);
            g = (int)c;
        }
        else
        {
            f = (int)System.Math.Floor(a.bvae() *
                d / 72.0d);
            g = (int)System.Math.Floor(a.bvag() *
                e / 72.0d);
        }

        // This is the same aevk check as in ComputeSize, but here it always runs, and scaled sides
        // are floored again.
        if (ExportHelper.aevk(268435456, int.MaxValue,
            int.MaxValue, f, g, out double scale))
        {
            f = (int)System.Math.Floor(f * scale);
            g = (int)System.Math.Floor(g * scale);
        }
    }
}
