/*
 * Receives glyph outlines as figures built from moves, lines, and quadratic or cubic Béziers
 * between BeginFigure and EndFigure, plus clip push and pop, rectangle fills and decoration
 * drawing.
 */
using System.Numerics;

internal interface TextTarget
{
	void BeginFigure();

	void MoveTo(Vector2 point);

	void QuadraticBezierTo(Vector2 control, Vector2 end);

	void CubicBezierTo(Vector2 control1, Vector2 control2, Vector2 end);

	void LineTo(Vector2 point);

	void CloseFigure();

	void EndFigure();

	bool PushClip(in RectF bounds, in DrawingOptions options);

	void PopClip();

	void FillRectangle(in RectF rectangle);

	TextDecoration GetDecoration();

	void DrawDecoration(TextDecoration decoration, Vector2 start, Vector2 end, float thickness);
}
