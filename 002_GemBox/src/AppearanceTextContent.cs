/*
 * Exposes the text styling held in a PDF appearance's operator string (color, font, size, opacity,
 * alignment) as values that can be read and set. The constructor takes that string from the
 * appearance or, for field appearances, from the form default. It copies the string into a private
 * content stream and parses it into the inherited graphics state and a pending text matrix.
 * Getters read that state; setters change it through GraphicsStateExtensions and, when something
 * changed, call UpdateAppearance, which writes the state out and stores the result back on the
 * appearance. The explicit ContentSource members let the parser and writer treat this object as a
 * content source.
 */
using System;
using System.Diagnostics;
using System.IO;
using GemBox.Pdf;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Forms;
using GemBox.Pdf.Objects;

internal sealed partial class AppearanceTextContent : PdfDocumentSource, ContentSource, IPageContentProvider
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PdfAppearance appearance;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfMatrix textMatrix;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfStream contentStream;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfFontFace fontFace;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfTextDecoration underline;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfTextDecoration strikethrough;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool suspended;
    internal AppearanceTextContent(PdfDocument pdfDocument, PdfAppearance appearance)
      : base(pdfDocument, null)
    {
        Stream stream;
        this.appearance = appearance;
        // The appearance's own string wins; only a PdfFieldAppearance falls back to the form's
        // default, and with neither, nothing is parsed and contentStream stays null.
        PdfString defaultAppearance = this.appearance.GetStateName() ?? (this.appearance is PdfFieldAppearance ? document.Form.GetDefaultAppearance() : null);
        if (defaultAppearance != null)
        {
            PdfStream newStream = PdfStream.Create();
            stream = newStream.Open(PdfStreamDataMode.Write, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default);
            try
            {
                // The string's bytes are written as decoded data, so the stream holds the
                // operators exactly as they appear in the string.
                ByteSegment segment = defaultAppearance.__n004fb3ac266f947c471777a5();
                stream.Write(segment.jfz, segment.jfx, segment.jgb());
            }
            finally
            {
                if (stream != null)
                {
                    ((IDisposable)stream).Dispose();
                }
            }
            contentStream = newStream;
            ContentStreamWriter2 writer = new ContentStreamWriter2(pdfDocument, GetResources());
            try
            {
                // Parses contentStream through this object as a ContentSource; the writer's final
                // graphics state and pending text matrix become the starting state for every
                // getter below.
                PdfStreamExtensions.WriteContentTo(this, writer, new WriteSettings(null, null, false), null, ContentFixMode.ReportInvalid);
                settings = writer.GetSettings();
                textMatrix = writer.GetPendingMatrix();
            }
            finally
            {
                ((IDisposable)writer).Dispose();
            }
            pdfDocument.boze.ppd();
        }
    }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfCatalog emptyResources = CreateLockedResources();
    public PdfColor GetColor()
    {
        // Fill takes precedence: text that is both filled and stroked reports its fill color, and
        // with neither paint the default color is returned.
        PaintMode mode = settings.bdla().ybq();
        if (PaintOperatorExtensions.HasPaint(mode, PathPaintMode.Fill))
        {
            return settings.bdkw().nrp();
        }
        if (PaintOperatorExtensions.HasPaint(mode, PathPaintMode.Stroke))
        {
            return settings.bdky().azgy();
        }
        return default(PdfColor);
    }
    public bool SetColor(PdfColor color)
    {
        PaintMode mode = settings.bdla().ybq();
        bool changed = false;
        // Each painted component is updated on its own, so a fill-and-stroke mode changes both
        // colors; the appearance is rewritten only if at least one of them changed.
        if (PaintOperatorExtensions.HasPaint(mode, PathPaintMode.Fill) && GraphicsStateExtensions.SetFillColor(this, color, true))
        {
            changed = true;
        }
        if (PaintOperatorExtensions.HasPaint(mode, PathPaintMode.Stroke) && GraphicsStateExtensions.SetStrokeColor(this, color, true))
        {
            changed = true;
        }
        if (changed)
        {
            UpdateAppearance();
        }
        return changed;
    }
    public PdfColor GetStrokeColor()
    {
        return settings.bdky().azgy();
    }
    public bool SetStrokeColor(PdfColor color)
    {
        // Changes the stroke color whatever the current paint mode is.
        if (GraphicsStateExtensions.SetStrokeColor(this, color, true))
        {
            UpdateAppearance();
            return true;
        }
        return false;
    }
    public double GetFontSize()
    {
        double size = settings.bdla().ybo();
        // NaN means the operator string set no size, so the appearance-wide fallback from
        // PdfAppearance.bkku is returned.
        if (!double.IsNaN(size))
        {
            return size;
        }
        return PdfAppearance.bkku();
    }
    public bool SetFontSize(double size)
    {
        if (PdfNumber.botd(size) < 0)
        {
            throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898165010), size, ResourceStrings.ResolveString(1898171492));
        }
        // With a font already in the state, only the size changes; otherwise the appearance's own
        // face is installed together with the new size.
        if ((settings.bdla().ybm() != null) ? GraphicsStateExtensions.SetFont(this, settings.bdla().ybm(), size, true) : SetFont(appearance.__n3f0312a6488bc8f8890d4570(), size))
        {
            UpdateAppearance();
            return true;
        }
        return false;
    }
    public PdfFontFace GetFontFace()
    {
        if (fontFace == null)
        {
            PdfBasicFont font = settings.bdla().ybm();
            if (font == null)
            {
                fontFace = appearance.__n3f0312a6488bc8f8890d4570();
            }
            else
            {
                // Simulations come from the parsed state: bold when settings.bdlg() holds, italic
                // when the pending text matrix has only an X skew, and both flags together when
                // both hold.
                FontSimulation simulation = FontSimulation.None;
                if (settings.bdlg())
                {
                    simulation |= FontSimulation.BoldSimulation;
                }
                if (textMatrix.HasOnlySkewX())
                {
                    simulation |= FontSimulation.ItalicSimulation;
                }
                fontFace = font.CreateFontFace(simulation, true, FontTableKind.Kern);
            }
        }
        return fontFace;
    }
    public bool SetFontFace(PdfFontFace face)
    {
        Guard.ThrowIfNull(face, ResourceStrings.ResolveString(1898425893));
        double size = settings.bdla().ybo();
        // Keeps the current size, or the fallback size when none was set, while swapping the face.
        if (SetFont(face, double.IsNaN(size) ? PdfAppearance.bkku() : size))
        {
            UpdateAppearance();
            return true;
        }
        return false;
    }
    public PdfFont GetFont()
    {
        // Built from GetFontSize and GetFontFace, so both of their fallbacks apply.
        return new PdfFont(GetFontSize(), GetFontFace());
    }
    public bool SetFont(PdfFont font)
    {
        Guard.ThrowIfNull(font, ResourceStrings.ResolveString(1898425893));
        if (SetFont(font.Face, font.Size))
        {
            UpdateAppearance();
            return true;
        }
        return false;
    }
    public PdfTextAlignment GetAlignment()
    {
        int quadding;
        // The code comes from the appearance, then from the form for field appearances, then 0.
        // Example: with no value anywhere, 0 gives Left, and an unknown code such as 3 also gives
        // Left.
        quadding = (appearance.GetRotation() ?? ((appearance is PdfFieldAppearance) ? document.Form.bnhy() : default(int?))) ?? 0;
        switch (quadding)
        {
            case 0:
                return PdfTextAlignment.Left;
            case 1:
                return PdfTextAlignment.Center;
            case 2:
                return PdfTextAlignment.Right;
            default:
                return PdfTextAlignment.Left;
        }
    }
    public bool SetAlignment(PdfTextAlignment alignment)
    {
        // Reports no change when the alignment already matches; since GetAlignment only yields
        // Left, Center or Right, any other value reaches the throwing default branch.
        if (alignment != GetAlignment())
        {
            int quadding;
            switch (alignment)
            {
                case PdfTextAlignment.Left:
                    {
                        quadding = 0;
                        break;
                    }
                case PdfTextAlignment.Center:
                    {
                        quadding = 1;
                        break;
                    }
                case PdfTextAlignment.Right:
                    {
                        quadding = 2;
                        break;
                    }
                default:
                    throw new ArgumentException(ResourceStrings.ResolveString(1898164997), ResourceStrings.ResolveString(1898165101));
            }
            // Stored on the appearance through SetRotation; the operator string is not rewritten
            // here.
            appearance.SetRotation(quadding);
            return true;
        }
        return false;
    }
    internal double GetOpacity()
    {
        // Same precedence as GetColor: fill alpha first, then stroke alpha, and NaN when the text
        // is neither filled nor stroked.
        PaintMode mode = settings.bdla().ybq();
        if (PaintOperatorExtensions.HasPaint(mode, PathPaintMode.Fill))
        {
            return settings.bdkw().nrn();
        }
        if (PaintOperatorExtensions.HasPaint(mode, PathPaintMode.Stroke))
        {
            return settings.bdky().azgw();
        }
        return double.NaN;
    }
    internal bool SetOpacity(double opacity)
    {
        if (opacity < 0 || opacity > 1)
        {
            throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898165088), opacity, FormatHelpers.FormatPairValues(0, 1));
        }
        PaintMode mode = settings.bdla().ybq();
        bool changed = false;
        // As in SetColor, fill and stroke alpha are set independently, and the appearance is
        // rewritten only after a change.
        if (PaintOperatorExtensions.HasPaint(mode, PathPaintMode.Fill) && GraphicsStateExtensions.SetFillAlpha(this, opacity, true))
        {
            changed = true;
        }
        if (PaintOperatorExtensions.HasPaint(mode, PathPaintMode.Stroke) && GraphicsStateExtensions.SetStrokeAlpha(this, opacity, true))
        {
            changed = true;
        }
        if (changed)
        {
            UpdateAppearance();
        }
        return changed;
    }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfTextDecoration UnderlineDecoration
    {
        get
        {
            return underline;
        }
    }
    internal bool SetUnderline(PdfTextDecoration decoration)
    {
        // Only stores the decoration and reports whether it differed; nothing is written to the
        // appearance, and ApplyTo copies it onto formatted text.
        if (!PdfTextDecoration.AreEqual(underline, decoration))
        {
            underline = decoration;
            return true;
        }
        return false;
    }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfTextDecoration StrikethroughDecoration
    {
        get
        {
            return strikethrough;
        }
    }
    internal bool SetStrikethrough(PdfTextDecoration decoration)
    {
        // Same rule as SetUnderline, for the strikethrough decoration.
        if (!PdfTextDecoration.AreEqual(strikethrough, decoration))
        {
            strikethrough = decoration;
            return true;
        }
        return false;
    }
    internal bool IsSuspended()
    {
        return suspended;
    }
    internal void SetSuspended(bool value)
    {
        if (suspended != value)
        {
            // The flag is cleared while faces are swapped and set to the requested value only at
            // the end, so IsSuspended reports false during the calls below.
            suspended = false;
            if (value)
            {
                if (fontFace != null)
                {
                    // Suspending writes the appearance's own face into the content but puts the
                    // cached face back into fontFace afterwards, so that face is still there for
                    // resuming.
                    PdfFontFace currentFace = fontFace;
                    SetFontFace(appearance.__n3f0312a6488bc8f8890d4570());
                    fontFace = currentFace;
                }
            }
            else if (fontFace != null)
            {
                // Resuming reapplies the face kept in fontFace; with no cached face, nothing is
                // written in either direction.
                SetFontFace(fontFace);
            }
            suspended = value;
        }
    }
    internal EdgeThickness GetPadding()
    {
        // Example: width 1 with Underline or Inset style gives 4, 1, 4, 1, and with another style
        // gives 2, 1, 2, 1; a width of 0 or less gives zero on every edge.
        double borderWidth = appearance.bkma();
        if (borderWidth > 0)
        {
            PdfBorderStyle style = appearance.bkmc();
            if (style == PdfBorderStyle.Underline || style == PdfBorderStyle.Inset)
            {
                return new EdgeThickness(borderWidth * 4, borderWidth, borderWidth * 4, borderWidth);
            }
            return new EdgeThickness(borderWidth * 2, borderWidth, borderWidth * 2, borderWidth);
        }
        return new EdgeThickness(0);
    }
    private static string GetFontName(FaceSource faceSource)
    {
        string name = faceSource.__n8cd2a0c77baf6ced03630a4e();
        if (name != null)
        {
            return name;
        }
        CacheEntry entry = faceSource as CacheEntry;
        if (entry != null)
        {
            name = entry.uni()?.aine();
            if (name != null)
            {
                name = name.Replace(ResourceStrings.ResolveString(1898437289), string.Empty);
                switch (entry.unl())
                {
                    case FontSimulation.BoldSimulation:
                        {
                            name += ResourceStrings.ResolveString(1898165147);
                            break;
                        }
                    case FontSimulation.ItalicSimulation:
                        {
                            name += ResourceStrings.ResolveString(1898165135);
                            break;
                        }
                    case FontSimulation.BoldItalicSimulation:
                        {
                            name += ResourceStrings.ResolveString(1898165181);
                            break;
                        }
                }
            }
        }
        return name;
    }
    private void UpdateAppearance()
    {
        // Before writing, a state with no font gets the appearance's own face at the current size
        // or the fallback size.
        if (settings.bdla().ybm() == null)
        {
            SetFont(appearance.__n3f0312a6488bc8f8890d4570(), double.IsNaN(settings.bdla().ybo()) ? PdfAppearance.bkku() : settings.bdla().ybo());
        }
        if (contentStream == null)
        {
            contentStream = PdfStream.Create();
        }
        PdfCatalog resources;
        PdfInteractiveForm form = document.Form;
        // Output is written against the form's default resources: when there are none, a new empty
        // catalog is created and set; a catalog that has content and on which TryExtract succeeds
        // is replaced by the extracted one.
        resources = form.bnhs();
        if (resources == null)
        {
            form.SetDefaultResources(resources = PdfCatalog.CreateNew(false));
        }
        else
        {
            PdfCatalog extracted;
            if (resources.HasContent() && resources.TryExtract(out extracted))
            {
                form.SetDefaultResources(resources = extracted);
            }
        }
        MemoryStream buffer = new MemoryStream();
        AppearanceTextContent owner = this;
        MemoryStream output = buffer;
        TextSettings textSettings = new TextSettings();
        // A space is used as the line terminator and the buffer size is unbounded for the writer
        // below.
        textSettings.SetLineTerminator(' ');
        textSettings.SetBufferSize(int.MaxValue);
        using (ContentStreamWriter writer = new ContentStreamWriter(new InlineImageWriter(owner, output, textSettings), resources))
        {
            // Writes the current graphics state and pending text matrix through the writer;
            // settings is passed by reference, so the call may change it.
            new TransformedResource(writer, true, resources.GetActions(), document).ApplyTransform(ref settings, in textMatrix);
        }
        PdfString content = null;
        if (contentStream != null)
        {
            // The string stored on the appearance is built from the decoded bytes of contentStream
            // as a literal string.
            using (Stream stream = contentStream.Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
            {
                content = PdfString.bowi(PdfStringForm.Literal, new ByteSegment(StreamExtensions3.AsMemoryStream(stream, true).ToArray()));
            }
        }
        // Replaces the appearance's operator string, so later lookups such as ToString see the new
        // state.
        appearance.SetStateName(content);
        document.boze.ppd();
    }
    /// <summary>
    /// Returns the resource catalog from GetResources, which is never null.
    /// </summary>
    PdfCatalog IPageContentProvider.GetContentStream()
    {
        return GetResources();
    }
    /// <summary>
    /// Supplies contentStream as the container that the constructor's parse reads.
    /// </summary>
    PdfBasicContainer ContentSource.__n2b316e5e129272151367af24()
    {
        return contentStream;
    }
    /// <summary>
    /// Ignores the container it is given; contentStream is assigned only inside this class.
    /// </summary>
    void ContentSource.__n77a54e0ae62393edacf53bee(PdfBasicContainer container)
    {
    }
    bool ContentSource.__n4fa73ddea63765d64a1f5baa()
    {
        return true;
    }
    bool ContentSource.__n082f3f72c76561cf24ab6007()
    {
        return false;
    }
    bool ContentSource.__ncf4e046882e4bd2effcf7e5e()
    {
        return true;
    }
    bool ContentSource.__n1bc2b3333c396526cd1a74c0()
    {
        return true;
    }
    PdfDocument ContentSource.__ne2956424da387b4027480213()
    {
        return document;
    }
    ContentFlags ContentSource.__n33bfb10e0d36ecf7d5718579()
    {
        return ContentFlags.Explicit;
    }
    /// <summary>
    /// No page, form content or wrapper object backs this content, so these members return null.
    /// </summary>
    PdfPage ContentSource.__n635d7c6ed0f3977ef7ff2075()
    {
        return null;
    }
    PdfFormContent ContentSource.__n9e74a478be7d5af9955577c8()
    {
        return null;
    }
    PdfObjectWrapper ContentSource.__n079ed2e60ed1c97c347a8ba0()
    {
        return null;
    }
    /// <summary>
    /// Ignores the resources it is given; GetResources always reads the form's defaults.
    /// </summary>
    void ContentSource.__n5715c1fd1cfa250fb72a13a1(PdfCatalog resources)
    {
    }
    private static PdfCatalog CreateLockedResources()
    {
        PdfCatalog resources = PdfCatalog.CreateNew(false);
        resources.Lock();
        return resources;
    }
    private PdfCatalog GetResources()
    {
        // Falls back to the locked empty catalog when the form has no default resources.
        return document.Form.bnhs() ?? emptyResources;
    }
    public override string ToString()
    {
        // Same lookup as the constructor; an empty string results when neither the appearance nor,
        // for field appearances, the form has an operator string.
        PdfString defaultAppearance = appearance.GetStateName() ?? (appearance is PdfFieldAppearance ? document.Form.GetDefaultAppearance() : null);
        if (defaultAppearance == null)
        {
            return string.Empty;
        }
        return defaultAppearance.ToString();
    }
    internal void ApplyTo(PdfFormattedText text)
    {
        text.Color = GetColor();
        double size = GetFontSize();
        // Two fallbacks for a zero size. Example: a parsed size of 0 with a bkku() value of 0 ends
        // at 12; a NaN size has already been replaced inside GetFontSize.
        if (size == 0)
        {
            size = PdfAppearance.bkku();
        }
        if (size == 0)
        {
            size = 12;
        }
        text.FontSize = size;
        text.FontFace = GetFontFace();
        text.Opacity = GetOpacity();
        text.Underline = UnderlineDecoration;
        text.Strikethrough = StrikethroughDecoration;
    }
}
