/// <summary>
/// Saves a workbook to a stream through one of two rendering paths chosen by the renderer setting,
/// scaled from a point size. Save resolves the renderer, opens three nested scopes over the
/// workbook, then calls SaveWithSkia or SaveWithInternal. Each of those builds an option object,
/// gives it GetScale through bmqo and passes a writer to PageMetrics.bmku. SetRenderer and
/// ResolveRenderer switch over the same renderer cases.
/// </summary>
internal sealed class DocumentExporter : SaveOptions2
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private double pointSize = double.NaN;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private cfg renderer = dqy.aqyr(RendererMode.Internal);

    public DocumentExporter()
    {
    }

    public double GetPointSize()
    {
        return pointSize;
    }

    public void SetPointSize(double value)
    {
        // NaN fails this test and is stored, which returns the exporter to the unset state; zero
        // and negative values throw.
        if (value <= 0)
        {
            throw new System.ArgumentOutOfRangeException(StringTable.GetLabel(-535535942), value, FormatHelper.FormatArgument(0));
        }
        pointSize = value;
    }

    private double GetScale()
    {
        // With pointSize 144 the scale is 144 / 72 = 2; NaN is not greater than zero, so the
        // fallback is used.
        return (pointSize > 0) ? (pointSize / 72) : 4.166666666666667;
    }

    public cfg GetRenderer()
    {
        return renderer;
    }

    public void SetRenderer(cfg value)
    {
        // Each accepted case runs its own preparation call first; the field is assigned only after
        // the switch, so a throwing case leaves the previous renderer in place.
        switch (value)
        {
            default:
                throw new System.NotSupportedException();
            case cfg.Internal:
                dqy.aqyn(value);
                break;
            case cfg.Skia:
                gia.bgyx();
                break;
            case cfg.WPF:
            case (cfg)(-2):
                throw new System.NotSupportedException(StringTable.GetLabel(-535757869));
        }
        renderer = value;
    }

    private cfg ResolveRenderer(out bool adjusted)
    {
        // The Internal case is passed to dqy.aqyo, which supplies both the returned renderer and
        // adjusted; every other case sets adjusted to false.
        if (renderer == cfg.Internal)
        {
            return dqy.aqyo(renderer, out adjusted);
        }
        adjusted = false;
        switch (renderer)
        {
            default:
                throw new System.NotSupportedException();
            case cfg.Skia:
                // Skia is returned only when jca.bysy is true; otherwise
                // PlatformNotSupportedException is thrown before anything is written.
                if (jca.bysy)
                {
                    return renderer;
                }
                throw new System.PlatformNotSupportedException(ConfigLoader.cefr() + StringTable.GetLabel(-535535947));
            case cfg.WPF:
            case (cfg)(-2):
                return renderer;
        }
    }

    internal override void Save(dje_zN6LC7G2QZUU2F64UAQ77WHT2ALAQ_ejd workbook, System.IO.Stream stream, string fileName)
    {
        // Resolving first means an unusable renderer throws before workbook.czzb() runs or any
        // scope is opened.
        cfg resolved = ResolveRenderer(out bool adjusted);
        workbook.czzb();
        using (AttachmentScope attachmentScope = new AttachmentScope(workbook))
        {
            using (ScopeRegistration scopeRegistration = new ScopeRegistration(workbook))
            {
                using (haa scope = haa.blqn(workbook))
                {
                    switch (resolved)
                    {
                        default:
                            throw new System.NotSupportedException();
                        case cfg.Skia:
                            SaveWithSkia(workbook, stream, fileName);
                            break;
                        case cfg.Internal:
                            SaveWithInternal(workbook, stream, fileName);
                            break;
                        case cfg.WPF:
                        case (cfg)(-2):
                            // These cases pass through all three scopes without writing to the
                            // stream.
                            break;
                    }
                }
            }
        }
    }

    private void SaveWithSkia(dje_zN6LC7G2QZUU2F64UAQ77WHT2ALAQ_ejd workbook, System.IO.Stream stream, string fileName)
    {
        using (new idi(workbook, this, cfg.Skia, null, OutputTarget.Screen, true, false))
        {
            RenderOptions3 options = new RenderOptions3(new PictureCache(null, bvo.adwb), false, false);
            options.bmqo(GetScale());
            using (options)
            {
                PageMetrics.bmku(new XpsDocumentWriter(options), workbook, stream, fileName);
            }
        }
    }

    private void SaveWithInternal(dje_zN6LC7G2QZUU2F64UAQ77WHT2ALAQ_ejd workbook, System.IO.Stream stream, string fileName)
    {
        using (new idi(workbook, this, cfg.Internal, FontDataKind.Kern, OutputTarget.Screen, true, false))
        {
            PackageContainer container = new PackageContainer(new PictureCache(null, bvo.adwc));
            container.bmqo(GetScale());
            using (container)
            {
                PageMetrics.bmku(new FontPackageWriter(container), workbook, stream, fileName);
            }
        }
    }
}
