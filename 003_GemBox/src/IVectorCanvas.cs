using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.IO;


internal interface IVectorCanvas : IDisposable
{
    void SetLineWidth(double width);

    void SetPen(LineCap2 pen);

    void SetBrush(StrokeJoin brush);

    void SetOpacity(double opacity);

    void SetFont(FontDescriptor2 font);

    void SetTransform(MatrixSpec matrix);

    void SetMiterLimit(double limit);

    void SetClipPath(ClipShape clip);

    void SaveState();

    void RestoreState();

    void Concatenate(double a, double b, double c, double d, double e, double f);

    void MoveTo(ColorValue point);

    void CurveTo(ColorValue control1, ColorValue control2, ColorValue end);

    void QuadraticCurveTo(ColorValue control, ColorValue end);

    void ArcTo(ColorValue radius, ColorValue end);

    void ClosePath();

    void AddArc(ColorValue center, double startAngle, double sweepAngle);

    void BeginPath();

    void EndPath();

    void Stroke();

    void Fill();

    void FillAndStroke();

    void ClipToPath();

    void Flush();

    void ResetTransform();

    void Clear();

    void BeginGroup();

    void EndGroup();

    void Push();

    void Pop();

    void Restart();

    void SetFlatness(double flatness);

    void SetSpacing(double spacing);

    void SetDashPhase(double phase);

    void SetRise(double rise);

    void SetDash(CellReference2 pattern, double phase);

    void SetJoin(PaintOperation operation);

    void SetAlpha(double alpha);

    void LineTo(ColorValue point);

    void ShowPoint(ColorValue point);

    void SetTextMatrix(double a, double b, double c, double d, double e, double f);

    void LineTo();

    void DrawShape(ImageRef image);

    void DrawImage(ImageRef image);

    void DrawImage(double x, double y, ImageRef image);

    void DrawInlineImage(ImageRef image);

    void Polyline(ColorValue point);

    void Polyline(ColorValue first, ColorValue second, ColorValue third);

    void DrawText(ColorSpaceConverter text);

    void DrawTextRun(ColorSpaceConverter text);

    void AddValues(IList<double> values);

    void AddValues(IList<double> values, KeyValue key);

    void InsertValues(IList<double> values);

    void InsertValues(IList<double> values, KeyValue key);

    void AddValues(double value);

    void InsertValues(double value);

    void AddValues(double first, double second, double third);

    void InsertValues(double first, double second, double third);

    void AddValues(double first, double second, double third, double fourth);

    void InsertValues(double first, double second, double third, double fourth);

    void Apply(CellValue4 value);

    void SetColorKey(ColorKeyName key);

    void Apply(TextStyle style);

    void FillRegion(TextWrapper region);

    void FillRegion(TextWrapper region, MarkData mark);

    void StrokeRegion(TextWrapper region);

    void StrokeRegion(TextWrapper region, MarkData mark);

    void ResetClip();

    void BeginShape();

    void EndShape();

    void AddProgressHandler(EventHandler<ChangeEventArgs> handler);

    void RemoveProgressHandler(EventHandler<ChangeEventArgs> handler);

    void AddCompleteHandler(EventHandler handler);

    void RemoveCompleteHandler(EventHandler handler);

    void EmbedResource(ResourceRef resource, OperatorResult result);

    void SetMetadata(string key, OperandList operands);

    void Commit();

    void SetComment(string comment);
}
