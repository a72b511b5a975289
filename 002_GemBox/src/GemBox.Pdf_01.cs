/*
 * Drawing context that discards drawing: every clear and draw override here has an empty body, so
 * none of these calls reach the context passed to the base forwarder.
 */
using GemBox.Drawing;
using System.Numerics;
#nullable disable
internal sealed class NullGraphicsRenderer : DrawingContextForwarder
{
  /// <summary>
  /// The wrapped context is still handed to DrawingContextForwarder, so members not overridden here
  /// keep the base class behaviour.
  /// </summary>
  public NullGraphicsRenderer(DrawingContext3 context)
    : base(context)
  {
  }

  public override void Clear(Brush4 brush)
  {
  }

  public override void DrawLine(Stroke stroke, Vector2 start, Vector2 end)
  {
  }

  public override void DrawRectangle(Brush4 brush, Stroke stroke, PreciseRect rect)
  {
  }

  public override void DrawRectangleWithOptions(Brush4 brush, Stroke stroke, PreciseRect rect, DoubleSize radius)
  {
  }

  public override void DrawEllipse(Brush4 brush, Stroke stroke, Vector2 center, DoubleSize radius)
  {
  }

  public override void DrawPolyline(Stroke stroke, Vector2[] points)
  {
  }

  public override void DrawPolygon(Brush4 brush, Stroke stroke, Vector2[] points, FillRule2 fillRule)
  {
  }

  public override void DrawRoundedRectangle(Brush4 brush, Stroke stroke, PreciseRect rect, double radiusX, double radiusY)
  {
  }

  public override void DrawPath(Brush4 brush, Stroke stroke, PathGeometry4 geometry)
  {
  }

  /// <summary>
  /// The opacity argument is accepted with its default of 1 but is ignored like everything else.
  /// </summary>
  public override void DrawFormattedText(FormattedText text, Vector2 origin, float opacity = 1f)
  {
  }

  public override void DrawGlyphRun(GlyphRun4 glyphRun, Vector2 origin)
  {
  }

  public override void DrawGlyphRun(GlyphRun4 glyphRun, Matrix3x2 transform, Stroke stroke)
  {
  }

  public override void DrawImage(ImageSource3 image, PreciseRect rect)
  {
  }

  public override void DrawArc(
    Brush4 brush,
    Stroke stroke,
    PreciseRect rect,
    double startAngle,
    double sweepAngle,
    double radiusX,
    double radiusY)
  {
  }
}
