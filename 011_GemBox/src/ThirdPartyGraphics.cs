/*
 * Declares a disposable graphics context that callers drive through many methods. They set drawing
 * state such as line width, opacity, caps, transforms, dashes and colors. They build paths and
 * then stroke, fill or clip them, and bracket work with save/restore, layer, group, page and
 * document calls. Text, images, annotations and content objects are drawn through it, and handlers
 * for page, flush and close events are attached to it. Two enums round out the file: a border
 * style keyed by one-letter CMapInfoAttribute names, and a uint-backed fill type.
 */
using System;
using System.Collections.Generic;
/// <summary>
/// Extends IDisposable, so whoever creates a context releases it with Dispose or a using block.
/// </summary>
internal interface IGraphicsContext : IDisposable
{
	void SetLineWidth(double width);
	void SetFillBrush(LineCap2 brush);
	void SetFont(BlendKind blend);
	void SetOpacity(double opacity);
	void SetStrokeStyle(CellValue style);
	void SetLineCap(ColorIntentValue cap);
	void SetRotation(double angle);
	void SetTransform(Annotation2 transform);
	void BeginPath();
	void ClosePath();
	/// <summary>
	/// Takes the transform as six raw doubles, four matrix entries and then the two offsets, unlike
	/// SetTransform, which takes an Annotation2.
	/// </summary>
	void SetMatrix(double m11, double m12, double m21, double m22, double offsetX, double offsetY);
	void MoveTo(Point4 point);
	void CubicBezierTo(Point4 control1, Point4 control2, Point4 end);
	void QuadraticBezierTo(Point4 control, Point4 end);
	void ArcTo(Point4 control2, Point4 end);
	void StrokePath();
	void AddEllipse(Point4 center, double radiusX, double radiusY);
	void FillPath();
	void StrokeAndFillPath();
	/// <summary>
	/// SaveState and RestoreState take no arguments, so the interface leaves matching each save
	/// with a restore to the caller.
	/// </summary>
	void SaveState();
	void RestoreState();
	void ResetTransform();
	void Flush();
	void ClearClip();
	void EndLayer();
	void BeginLayer();
	void EndGroup();
	void BeginGroup();
	void ApplyClip();
	void Reset();
	void Commit();
	void SetMiterLimit(double limit);
	void SetFlatness(double flatness);
	void SetShadowBlur(double blur);
	void SetCharacterSpacing(double spacing);
	void SelectFont(FontBase font, double size);
	void SetColorSpace(PaintMode mode);
	void SetScale(double scale);
	void DrawLine(Point4 control);
	void DrawPolyline(Point4 control2);
	/// <summary>
	/// Takes three coordinate pairs as plain doubles, while CubicBezierTo takes the same kind of
	/// curve as Point4 values.
	/// </summary>
	void DrawCubicBezier(double x1, double y1, double x2, double y2, double x3, double y3);
	void DrawLine();
	void DrawRectangle(TextContent content);
	void ShowText(TextContent content);
	/// <summary>
	/// This overload adds an x and y position to the one-argument ShowText.
	/// </summary>
	void ShowText(double x, double y, TextContent content);
	void FillRectangle(TextContent content);
	void AddSegment(Point4 point);
	void AddSegment(Point4 center, Point4 start, Point4 end);
	void DrawImage(ColorSpace colorSpace);
	void DrawImageMask(ColorSpace colorSpace);
	void SetDashPattern(IList<double> values);
	/// <summary>
	/// Each list setter, for dashes and for positions, has a second overload that also takes a
	/// ParameterSet.
	/// </summary>
	void SetDashPattern(IList<double> values, ParameterSet parameters);
	void SetPositions(IList<double> values);
	void SetPositions(IList<double> values, ParameterSet parameters);
	void SetDashOffset(double value);
	void SetGradientOffset(double value);
	/// <summary>
	/// RGB setters take three doubles and CMYK setters take four, with separate fill and stroke
	/// variants for each.
	/// </summary>
	void SetColorRgb(double value, double second, double third);
	void SetStrokeRgb(double value, double second, double third);
	void SetColorCmyk(double value, double second, double third, double fourth);
	void SetStrokeCmyk(double value, double second, double third, double fourth);
	void AddObject(PdfAnnotation annotation);
	void DrawText(PdfImage image);
	void AddObject(ContentObject2 content);
	void DrawPath(ElementInfo element);
	void DrawPath(ElementInfo element, htq options);
	void ClipToPath(ElementInfo element);
	void ClipToPath(ElementInfo element, htq options);
	void BeginDocument();
	void EndDocument();
	void BeginPage();
	/// <summary>
	/// Handlers are attached only through these Add methods; the interface declares no way to
	/// remove them.
	/// </summary>
	void AddPageStarted(EventHandler<ContentEventArgs> handler);
	void AddPageEnded(EventHandler<ContentEventArgs> handler);
	void AddFlushed(EventHandler handler);
	void AddClosed(EventHandler handler);
	void SetMetadata(PendingOperation operation, ErrorInfo error);
	void SetLink(string uri, ContentOperandList operands);
	void EndPage();
	void SetTitle(string title);
}
internal enum BorderStyle : int
{
	/// <summary>
	/// Unknown is 0 and its attribute gives a null name, while each other border style maps to a
	/// single letter.
	/// </summary>
	[CMapInfoAttribute(null, false)]
	Unknown,
	[CMapInfoAttribute("S", false)]
	Solid,
	[CMapInfoAttribute("D", false)]
	Dashed,
	[CMapInfoAttribute("B", false)]
	Beveled,
	[CMapInfoAttribute("I", false)]
	Inset,
	[CMapInfoAttribute("U", false)]
	Underlined
}
/// <summary>
/// Backed by uint and numbered implicitly, so SolidColor is 0 and LinearGradient is 4.
/// </summary>
internal enum FillType : uint
{
	SolidColor,
	HatchFill,
	TextureFill,
	PathGradient,
	LinearGradient
}
