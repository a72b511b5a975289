/*
 * Disposable drawing target that receives a stream of rendering commands. Callers set pen and
 * brush state, such as width, caps, joins, dashes, colours, opacity and blend mode. They build a
 * figure from MoveTo, LineTo, curve, arc and rectangle calls, then paint it with Fill, Stroke or
 * FillAndStroke. State is saved and restored with SaveState and RestoreState, and Begin/End pairs
 * bracket figures, clips, transparency groups, shapes and text. Listeners attach through Add and
 * Remove methods for change and finish events.
 */
using System;
using System.Collections.Generic;

internal interface IGraphicsContext : System.IDisposable
{
    void SetLineWidth(double width);
    void SetLineCap(int cap);
    void SetLineJoin(int join);
    void SetMiterLimit(double limit);
    void SetBrushOpacity(bsp brush, double opacity);
    void SetBrush(aso brush);
    void SetOpacity(double opacity);
    void SetStrokeBrush(aso brush);
    void BeginFigure();
    void EndFigure();
    void CubicTo(double a, double b, double c, double d, double tx, double ty);
    void MoveTo(double dx, double dy);
    void LineTo(double x, double y);
    void CubicToSmooth(double m11, double m12, double m21, double m22, double dx, double dy);
    void QuadTo(double startX, double startY, double endX, double endY);
    void ArcTo(double x, double y, double width, double height);
    void ClosePath();
    void AddRectangle(double x, double y, double width, double height);
    void Fill();
    void Stroke();
    void FillAndStroke();
    void SaveState();
    void RestoreState();
    void Flush();
    void BeginTransparencyGroup();
    void EndTransparencyGroup();
    void BeginClip();
    void EndClip();
    void ResetTransform();
    void ResetClip();
    void Reset();
    void CompleteDrawing();
    void Rotate(double angle);
    void ScaleUniform(double scale);
    void SetFlatness(double flatness);
    void SetDashOffset(double offset);
    void SetPatternBrush(aso brush, double opacity);
    void SetBlendMode(int mode);
    void SetWidthScale(double scale);
    void Translate(double x, double y);
    void ScaleXY(double scaleX, double scaleY);
    /// <summary>
    /// The six values are the affine matrix entries in the order m11, m12, m21, m22, dx, dy;
    /// SetTextMatrix takes the same layout.
    /// </summary>
    void Transform(double m11, double m12, double m21, double m22, double dx, double dy);
    void EndText();
    void DrawImage(dlv image);
    void DrawImageMask(dlv image);
    void DrawScaledImage(double width, double height, dlv image);
    void SetFillPaint(bsp paint);
    void MoveText(double x, double y);
    void SetTextMatrix(double m11, double m12, double m21, double m22, double dx, double dy);
    void SetTextFill(aso color);
    void SetTextStroke(aso color);
    /// <summary>
    /// Four dash setters: two take only the dash array, and two also take an aso pen colour.
    /// </summary>
    void SetDashPattern(IList<double> strokeDashArray);
    void SetDashPatternBrush(IList<double> strokeDashArray, aso penColor);
    void SetCustomDashes(IList<double> strokeDashArray);
    void SetCustomDashBrush(IList<double> strokeDashArray, aso penColor);
    void SetCharSpacing(double spacing);
    void SetWordSpacing(double spacing);
    /// <summary>
    /// Colour components are passed as separate doubles, with one call for each colour model: RGB,
    /// Lab or CMYK.
    /// </summary>
    void SetColorRgb(double red, double green, double blue);
    void SetColorLab(double lightness, double a, double b);
    void SetColorCmyk(double cyan, double magenta, double yellow, double black);
    /// <summary>
    /// CMYK is the only colour model with a separate stroke setter here.
    /// </summary>
    void SetStrokeColorCmyk(double cyan, double magenta, double yellow, double black);
    void SetPaint(aso paint);
    void SetImageFilter(fdw filter);
    void SetShadow(aso shadow);
    void SetGlow(aso glow);
    /// <summary>
    /// Shape and outline styles take an extra PdfObject value alongside the aso style.
    /// </summary>
    void SetShapeStyle(aso style, PdfObject value);
    void SetOutline(aso outline);
    void SetOutlineStyle(aso style, PdfObject value);
    void BeginShape();
    void EndShape();
    void BeginText();
    void AddChanged(System.EventHandler<fcm> handler);
    void RemoveChanged(System.EventHandler<fcm> handler);
    /// <summary>
    /// Unlike the change handlers, the finish handlers are declared nullable.
    /// </summary>
    void AddFinished(System.EventHandler? handler);
    void RemoveFinished(System.EventHandler? handler);
    void Render(abe obj, iaq callback);
    void AddComment(string message, dnf type);
    void Finish();
    void SetTitle(string name);
}
