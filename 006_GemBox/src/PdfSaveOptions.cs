/*
 * Holds the DPI and render mode for saving a PdfDocument2 and sends Save to a Skia or internal
 * rendering path. SetRenderMode validates a mode before storing it. Save resolves the effective
 * mode again, which can still reject Skia at save time. It then prepares the document, opens
 * binding, linked-item and engine scopes, and writes through an engine scaled by
 * GetEffectiveScale.
 */
using System;
using System.IO;

internal sealed class PdfSaveOptions : SaveOptionsFactory
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private double dpi = double.NaN;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private RenderMode renderMode = efc.aupo(FormattingSource.Internal);

    public double GetDpi() => this.dpi;

    public void SetDpi(double value)
    {
        // Zero and negative values throw ArgumentOutOfRangeException, and the field keeps its
        // previous value.
        if (value <= 0)
            throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864745550), value, StringFormatter.ameh(0));

        this.dpi = value;
    }

    /// <summary>
    /// Converts DPI into a scale relative to 72. Unset gives 300 / 72 ≈ 4.17, and 144 gives 2.
    /// </summary>
    private double GetEffectiveScale() => (this.dpi > 0 ? this.dpi : 300) / 72;

    public RenderMode GetRenderMode() => this.renderMode;

    public void SetRenderMode(RenderMode value)
    {
        switch (value)
        {
            case RenderMode.Internal:
                efc.aupk(value);
                break;
            case RenderMode.WPF:
                throw new NotSupportedException(ResourceStrings.GetString(-1864920390));
            case RenderMode.Legacy:
                throw new NotSupportedException(ResourceStrings.GetString(-1864920390));
            case RenderMode.Skia:
                tf.qfn();
                break;
            default:
                throw new NotSupportedException();
        }
        // Reached only for Internal and Skia, after their helper call returns, so a rejected mode
        // never replaces the stored one.
        this.renderMode = value;
    }

    private RenderMode GetRenderMode(out bool isInternal)
    {
        // For Internal, efc.aupl supplies both the returned mode and the isInternal flag.
        if (this.renderMode == RenderMode.Internal)
            return efc.aupl(this.renderMode, out isInternal);

        isInternal = false;

        switch (this.renderMode)
        {
            case RenderMode.Skia:
                // When kcy.cigu is false, Skia fails here, before cttz is called on the document.
                if (!kcy.cigu)
                    throw new PlatformNotSupportedException(Constants.bkuq() + ResourceStrings.GetString(-1864745561));
                break;
            case RenderMode.Legacy:
            case RenderMode.WPF:
                break;
            default:
                throw new NotSupportedException();
        }

        return this.renderMode;
    }

    internal override void Save(PdfDocument2 document, Stream stream, string fileName)
    {
        var renderMode = this.GetRenderMode(out var isInternalEngine);

        document.cttz();

        using var bindingScope = new BindingScope(document);
        using var linkedItemScope = new LinkedItemScope(document);

        // The using declarations dispose these scopes in reverse order when Save returns, after
        // the engine has finished writing.
        using var enginesContainer = djc.aqbb(document);

        switch (renderMode)
        {
            case RenderMode.Skia:
                this.SaveWithSkiaEngine(document, stream, fileName);
                break;
            case RenderMode.Internal:
                this.SaveWithInternalEngine(document, stream, fileName);
                break;
            case RenderMode.Legacy:
            case RenderMode.WPF:
                break;
            default:
                throw new NotSupportedException();
        }
    }

    private void SaveWithSkiaEngine(PdfDocument2 document, Stream stream, string fileName)
    {
        using var container = new RenderContext(document, this, RenderMode.Skia, null, OutputTarget2.Screen, true, false);

        var skiaEngine = new RenderScope(new ImageCache(null, PlatformRenderer.SkiaRenderer), false, false);
        skiaEngine.SetScaleX(this.GetEffectiveScale());

        // The engine is disposed at the end of this block, before the render context, which lives
        // until the method returns.
        using (skiaEngine)
            DpiInfo.chqy(new XpsWriter(skiaEngine), document, stream, fileName);
    }

    private void SaveWithInternalEngine(PdfDocument2 document, Stream stream, string fileName)
    {
        using var container = new RenderContext(document, this, RenderMode.Internal, FontFamily.Kern, OutputTarget2.Screen, true, false);

        var internalEngine = new ResourceCache(new ImageCache(null, PlatformRenderer.InternalRenderer));
        internalEngine.SetScaleX(this.GetEffectiveScale());

        using (internalEngine)
            DpiInfo.chqy(new PdfFontWriter(internalEngine), document, stream, fileName);
    }
}
