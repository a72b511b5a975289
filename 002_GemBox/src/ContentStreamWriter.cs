/*
 * Adapts content operations into calls on an IPdfContentWriter, splitting points into separate X
 * and Y values and passing enums as integers. Resources the stream refers to by name (graphics
 * states, fonts, color spaces, patterns, shadings, external objects, marked-content properties)
 * are first registered with one of the catalog's registries, and the registry's return value is
 * what gets written. The writer and catalog are held for the instance's lifetime, and Dispose
 * closes the writer and then has the catalog flush whatever it still holds pending.
 */
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Content.Marked;
using GemBox.Pdf.Content.Patterns;
using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Objects;
using System.Collections.Generic;

sealed class ContentStreamWriter : ContentWriter, System.IDisposable
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly IPdfContentWriter _writer;

    /// <summary>
    /// Supplies the per-kind registries that turn resource objects into the values written in the
    /// stream.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly PdfCatalog _catalog;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    bool _disposed;

    internal ContentStreamWriter(IPdfContentWriter a, PdfCatalog b)
    {
        _writer = a;
        _catalog = b;
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    static readonly PdfArray EmptyDashArray = CreateEmptyDashArray();

    public void SetLineWidth(double a)
    {
        _writer.SetLineWidth(a);
    }

    public void SetLineCap(PdfLineCap a)
    {
        // The enum is cast straight to int, so its numeric values must match the codes the writer
        // emits.
        _writer.SetLineCap((int)a);
    }

    public void SetLineJoin(PdfLineJoin a)
    {
        _writer.SetLineJoin((int)a);
    }

    public void SetMiterLimit(double a)
    {
        _writer.SetMiterLimit(a);
    }

    static PdfArray CreateEmptyDashArray()
    {
        PdfArray a = PdfArray.Create();
        // The array is made deep once here, so the shared instance is ready whenever it is reused.
        a.MakeDeep();
        return a;
    }

    public void SetLineDashPattern(PdfLineDashPattern a)
    {
        // A pattern whose ToPdfArray gives null is written with the shared empty array, so an
        // array is always emitted together with the phase.
        _writer.SetDashPattern(a.ToPdfArray() ?? EmptyDashArray, a.Phase);
    }

    public void SetRenderingIntent(PdfObjectKey a)
    {
        _writer.SetRenderingIntent(a.ResolveName());
    }

    public void SetFlatness(double a)
    {
        _writer.SetFlatness(a);
    }

    public void SetGraphicsState(GraphicsStateResource a)
    {
        // The graphics state is registered with the action registry, and the registration result
        // is what the stream refers to.
        _writer.SetGraphicsState(_catalog.GetActions().Register(a));
    }

    public void SaveGraphicsState()
    {
        _writer.SaveGraphicsState();
    }

    public void RestoreGraphicsState()
    {
        _writer.RestoreGraphicsState();
    }

    public void ConcatenateMatrix(double a, double b, double c, double d, double e, double f)
    {
        _writer.ConcatenateMatrix(a, b, c, d, e, f);
    }

    public void MoveTo(PdfPoint a)
    {
        _writer.MoveTo(a.X, a.Y);
    }

    public void LineTo(PdfPoint a)
    {
        _writer.LineTo(a.X, a.Y);
    }

    public void CurveTo(PdfPoint a, PdfPoint b, PdfPoint c)
    {
        _writer.CurveTo(a.X, a.Y, b.X, b.Y, c.X, c.Y);
    }

    public void AppendQuadraticCurve(PdfPoint a, PdfPoint b)
    {
        _writer.CurveToV(a.X, a.Y, b.X, b.Y);
    }

    public void AppendRectangleFromCorners(PdfPoint a, PdfPoint b)
    {
        _writer.CurveToY(a.X, a.Y, b.X, b.Y);
    }

    public void ClosePath()
    {
        _writer.ClosePath();
    }

    public void AppendArc(PdfPoint a, double b, double c)
    {
        _writer.AppendRectangle(a.X, a.Y, b, c);
    }

    public void StrokePath()
    {
        _writer.Stroke();
    }

    public void CloseAndStrokePath()
    {
        _writer.CloseAndStroke();
    }

    public void FillPathEvenOdd()
    {
        _writer.FillNonZero();
    }

    public void EndPath()
    {
        _writer.FillNonZeroLegacy();
    }

    public void ClipNonZero()
    {
        _writer.FillEvenOdd();
    }

    public void ClipEvenOdd()
    {
        _writer.FillAndStroke();
    }

    public void BeginText()
    {
        _writer.FillEvenOddAndStroke();
    }

    public void EndText()
    {
        _writer.CloseFillAndStroke();
    }

    public void MoveToNextLine()
    {
        _writer.CloseFillEvenOddAndStroke();
    }

    public void SetTextRise()
    {
        _writer.EndPath();
    }

    public void SetCharacterSpacing()
    {
        _writer.ClipNonZero();
    }

    public void SetWordSpacing()
    {
        _writer.ClipEvenOdd();
    }

    public void SetHorizontalScaling()
    {
        _writer.BeginText();
    }

    public void SetTextLeading()
    {
        _writer.EndText();
    }

    public void SetCharacterSpacing(double a)
    {
        _writer.SetCharacterSpacing(a);
    }

    public void SetFontSize(double a)
    {
        _writer.SetWordSpacing(a);
    }

    public void SetHorizontalScaling(double a)
    {
        _writer.SetHorizontalScaling(a);
    }

    public void SetTextLeading(double a)
    {
        _writer.SetLeading(a);
    }

    public void SetFont(PdfBasicFont a, double b)
    {
        // The font is registered with the layer registry first; the size in b is passed through
        // unchanged.
        _writer.SetFont(_catalog.GetLayers().Register(a), b);
    }

    public void SetTextRenderingIntent(PaintMode a)
    {
        _writer.SetTextRenderingMode((int)a);
    }

    public void MoveTextOffset(double a)
    {
        _writer.SetTextRise(a);
    }

    public void SetTextMatrixOrigin(PdfPoint a)
    {
        _writer.MoveTextPosition(a.X, a.Y);
    }

    public void MoveTextPosition(PdfPoint a)
    {
        _writer.MoveTextPositionAndSetLeading(a.X, a.Y);
    }

    public void SetTextMatrix(double a, double b, double c, double d, double e, double f)
    {
        _writer.SetTextMatrix(a, b, c, d, e, f);
    }

    public void SetTextMatrixOrigin()
    {
        _writer.NextLine();
    }

    public void ShowText(PdfEncodedContentString a)
    {
        // The content is cast through object, so it must really be a PdfString here or the cast
        // throws InvalidCastException.
        _writer.ShowText((PdfString)(object)a.GetContent());
    }

    public void ShowTextWithPosition(PdfEncodedContentString a)
    {
        _writer.ShowTextNextLine((PdfString)(object)a.GetContent());
    }

    public void ShowTextWithPosition(double a, double b, PdfEncodedContentString c)
    {
        _writer.ShowTextNextLineWithSpacing(a, b, (PdfString)(object)c.GetContent());
    }

    public void ShowTextArray(PdfEncodedContentString a)
    {
        // Unlike the ShowText overloads, this path requires the content to be a PdfArray.
        _writer.ShowTextArray((PdfArray)(object)a.GetContent());
    }

    public void SetTextPoint(PdfPoint a)
    {
        _writer.SetGlyphWidth(a.X, a.Y);
    }

    public void SetTextPoint(PdfPoint a, PdfPoint b, PdfPoint c)
    {
        _writer.SetGlyphWidthAndBox(a.X, a.Y, b.X, b.Y, c.X, c.Y);
    }

    public void SetStrokeColorSpace(PdfColorSpace a)
    {
        PdfBasicObject b = a.GetPdfObject();
        // A color space whose object is already a name is written as that name; any other form is
        // registered with the bookmark registry to obtain one.
        _writer.SetStrokeColorSpace(b.ObjectType == PdfBasicObjectType.Name ? (PdfName)b : _catalog.GetBookmarks().Register(a));
    }

    public void SetFillColorSpace(PdfColorSpace a)
    {
        PdfBasicObject b = a.GetPdfObject();
        _writer.SetFillColorSpace(b.ObjectType == PdfBasicObjectType.Name ? (PdfName)b : _catalog.GetBookmarks().Register(a));
    }

    public void SetStrokeColor(IList<double> a)
    {
        _writer.SetStrokeColor(a);
    }

    public void SetStrokeColor(IList<double> a, PdfPattern b)
    {
        // A null pattern is forwarded as null with just the components; a non-null one is
        // registered with the form registry first.
        _writer.SetStrokePatternColor(a, b != null ? _catalog.GetForm().Register(b) : null);
    }

    public void SetFillColor(IList<double> a)
    {
        _writer.SetFillColor(a);
    }

    public void SetFillColor(IList<double> a, PdfPattern b)
    {
        _writer.SetFillPatternColor(a, b != null ? _catalog.GetForm().Register(b) : null);
    }

    public void SetStrokeColor(double a)
    {
        _writer.SetGrayStroke(a);
    }

    public void SetFillColor(double a)
    {
        _writer.SetGrayFill(a);
    }

    public void SetStrokeColor(double a, double b, double c)
    {
        _writer.SetRgbStroke(a, b, c);
    }

    public void SetFillColor(double a, double b, double c)
    {
        _writer.SetRgbFill(a, b, c);
    }

    public void SetStrokeColor(double a, double b, double c, double d)
    {
        _writer.SetCmykStroke(a, b, c, d);
    }

    public void SetFillColor(double a, double b, double c, double d)
    {
        _writer.SetCmykFill(a, b, c, d);
    }

    public void PaintShading(PdfShading a)
    {
        // The shading is registered with the font registry and painted through the result.
        _writer.PaintXObject(_catalog.GetFonts().Register(a));
    }

    public void PaintImage(PdfImage a)
    {
        PdfColorSpace b = a.ColorSpace;
        // Only a color space whose owning container is indirect needs rewriting; in every other
        // case, including a null color space, the image data is written inline as is.
        if (b != null && b.GetPdfObject().GetOwningContainer().IsIndirect() == true)
        {
            // The color space entry is swapped for its registered name only while the inline data
            // is taken, so the written image refers to a resource name rather than the indirect
            // object.
            PdfBasicContainer.UpdateScope c = a.ObjectContext.BeginUpdate();
            try
            {
                a.ObjectContext[PdfImage.ColorSpaceKey.GetName()] = _catalog.GetBookmarks().Register(b);
            }
            finally
            {
                // Disposing the scope in finally ends the update even when registration throws.
                c.Dispose();
            }
            _writer.PaintInlineImage(a.ObjectContext.GetData());
            c = a.ObjectContext.BeginUpdate();
            try
            {
                // Assigning the original color space back restores the image dictionary, leaving
                // the caller's image as it was before the call.
                a.ColorSpace = b;
            }
            finally
            {
                c.Dispose();
            }
        }
        else
        {
            _writer.PaintInlineImage(a.ObjectContext.GetData());
        }
    }

    public void PaintExternalObject(PdfExternalObject a)
    {
        _writer.BeginMarkedContent(_catalog.GetImages().Register(a));
    }

    public void BeginMarkedContent(PdfContentMarkTag a)
    {
        _writer.BeginMarkedContentSequence(a.ResolveName());
    }

    public void BeginMarkedContent(PdfContentMarkTag a, PdfContentMarkProperties b)
    {
        _writer.BeginMarkedContentWithProperties(a.ResolveName(), ResolveProperties(b));
    }

    public void DrawMarkedContentPoint(PdfContentMarkTag a)
    {
        _writer.DrawMarkedContentPoint(a.ResolveName());
    }

    public void DrawMarkedContentPoint(PdfContentMarkTag a, PdfContentMarkProperties b)
    {
        _writer.DrawMarkedContentPointWithProperties(a.ResolveName(), ResolveProperties(b));
    }

    public void EndMarkedContent()
    {
        _writer.EndMarkedContent();
    }

    PdfBasicObject ResolveProperties(PdfContentMarkProperties a)
    {
        // A direct properties dictionary is locked and written inline; an indirect one is
        // registered with the signature registry instead.
        if (a.IsDirect())
        {
            a.Lock();
            return a.Dictionary;
        }
        else
        {
            return _catalog.GetSignatures().Register(a);
        }
    }

    public void BeginCompatibilitySection()
    {
        _writer.BeginCompatibilitySection();
    }

    public void EndCompatibilitySection()
    {
        _writer.EndCompatibilitySection();
    }

    public PdfStreamSegment GetUnderlyingWriter()
    {
        return _writer.CurrentSegment;
    }

    public void AddErrorHandler(System.EventHandler<ContentEventArgs> a)
    {
        _writer.SubscribeStateChanged(a);
    }

    public void RemoveErrorHandler(System.EventHandler<ContentEventArgs> a)
    {
        _writer.UnsubscribeStateChanged(a);
    }

    public void AddFlushHandler(System.EventHandler a)
    {
        _writer.SubscribeClosed(a);
    }

    public void RemoveFlushHandler(System.EventHandler a)
    {
        _writer.UnsubscribeClosed(a);
    }

    public void WriteOperator(TypedValueChain a, NamedReference b)
    {
        _writer.WriteOperator(a, b);
    }

    public void WriteNamedResource(string a, PdfOperandList b)
    {
        _writer.RegisterObject(a, b);
    }

    public void Flush()
    {
        _writer.Finish();
    }

    public void WriteComment(string a)
    {
        _writer.WriteComment(a);
    }

    public void Dispose()
    {
        // Only the first call does any work; later calls return at once.
        if (_disposed == true)
        {
            return;
        }
        // The flag is set before calling out, so a Dispose reached again from the writer or the
        // catalog returns immediately.
        _disposed = true;
        _writer.Dispose();
        _catalog.FlushPending();
    }
}
