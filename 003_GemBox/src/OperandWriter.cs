/*
 * Disposable sink for drawing operations modeled on PDF content streams, covering graphics state,
 * paths, text, colors, images, forms, shadings and marked content. Following PDF's model, a path
 * is built with MoveTo, LineTo, CurveTo and shape calls, then consumed by a stroke, fill, clip or
 * EndPath call. Text operations sit between BeginText and EndText. Progress and completion
 * handlers come in add and remove pairs, and Finish is a separate call from Dispose.
 */
using System;
using System.Runtime.CompilerServices;

internal interface OperandWriter : IDisposable
{
    void SetLineWidth(double width);

    void SetDashStyle(int style);

    void SetFillRule(int rule);

    void SetMiterLimit(double limit);

    void ShowTextWithSpacing(PdfArray2 items, double spacing);

    void DrawImage(PdfName name);

    void SetFlatness(double flatness);

    void FillImage(PdfName name);

    /// <summary>
    /// Save and Restore bracket graphics-state changes, so each Save needs a matching Restore, like
    /// PDF's q and Q.
    /// </summary>
    void Save();

    void Restore();

    /// <summary>
    /// The six values form an affine matrix in PDF order, mapping x, y to a·x + c·y + e and b·x +
    /// d·y + f; for example, a=d=1, b=c=0, e=10 and f=20 shift the origin by 10 and 20.
    /// </summary>
    void Transform(double a, double b, double c, double d, double e, double f);

    void MoveTo(double x, double y);

    void LineTo(double x, double y);

    void CurveTo(double x1, double y1, double x2, double y2, double x3, double y3);

    void AddRectangle(double x, double y, double width, double height);

    void AddEllipse(double x, double y, double width, double height);

    void ClosePath();

    void AddArc(double x, double y, double width, double height);

    void Stroke();

    void Fill();

    void FillAndStroke();

    void BeginText();

    void EndText();

    void NewPage();

    void ResetClip();

    /// <summary>
    /// ClipPath and EvenOddClip differ only in the rule that decides which points lie inside, like
    /// PDF's W and W*.
    /// </summary>
    void ClipPath();

    void EvenOddClip();

    void BeginGroup();

    void EndGroup();

    void BeginMarkedContent();

    void EndMarkedContent();

    void EndPath();

    void SetCharacterSpacing(double spacing);

    void SetWordSpacing(double spacing);

    void SetHorizontalScale(double scale);

    void SetLeading(double leading);

    void SetFontAndSize(PdfName font, double size);

    void SetTextRenderingMode(int mode);

    void SetTextRise(double rise);

    void MoveTextPosition(double x, double y);

    void MoveTextLine(double x, double y);

    /// <summary>
    /// The six values use the same matrix layout as Transform, but they apply to the text position.
    /// </summary>
    void SetTextMatrix(double a, double b, double c, double d, double e, double f);

    void NextLine();

    void ShowText(GlyphKey text);

    void ShowTextOnNextLine(GlyphKey text);

    void ShowTextWithOffset(double wordSpacing, double characterSpacing, GlyphKey text);

    void SetFillColorSpace(PdfArray2 colorSpace);

    void SetLineDashOffset(double x, double y);

    void SetCurrentTransform(double a, double b, double c, double d, double e, double f);

    void SetStrokeColorSpace(PdfName name);

    void SetNamedColorSpace(PdfName name);

    void SetDashPattern(System.Collections.Generic.IList<double> components);

    void SetDashPatternWithImage(System.Collections.Generic.IList<double> components, PdfName pattern);

    void SetStrokeDashes(System.Collections.Generic.IList<double> components);

    void SetStrokeDashesWithImage(System.Collections.Generic.IList<double> components, PdfName pattern);

    /// <summary>
    /// Gray takes one component, RGB three and CMYK four; the Fill variants set the non-stroking
    /// color and the Stroke variants set the stroking color.
    /// </summary>
    void SetGrayFill(double gray);

    void SetGrayStroke(double gray);

    void SetRgbFill(double red, double green, double blue);

    void SetRgbStroke(double red, double green, double blue);

    void SetCmykFill(double cyan, double magenta, double yellow, double black);

    void SetCmykStroke(double cyan, double magenta, double yellow, double black);

    void DrawForm(PdfName name);

    void ApplyExpression(ExpressionBase expression);

    void SetSoftMaskImage(PdfName name);

    void SetInlineImage(PdfName name);

    void DrawInlineImageWithFilter(PdfName name, Value2 value);

    void SetGraphicsState(PdfName name);

    void ShowAnnotationWithStyle(PdfName name, Value2 value);

    void BeginShading();

    void EndShading();

    void BeginInlineImage();

    void AddProgressHandler(System.EventHandler<ChangeEventArgs> handler);

    void RemoveProgressHandler(System.EventHandler<ChangeEventArgs> handler);

    void AddCompletedHandler(EventHandler handler);

    void RemoveCompletedHandler(EventHandler handler);

    void WriteResource(ResourceRef resource, OperatorResult result);

    void SetAttribute(string name, OperandList operands);

    void Finish();

    void WriteComment(string comment);
}
