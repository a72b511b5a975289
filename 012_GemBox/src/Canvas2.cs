/*
 * Declares a drawing surface that builds paths from moves, lines, cubic and quadratic curves, ends
 * or closes them, and then clips, strokes, draws or paints gradients through a brush size.
 */
using System.Numerics;

internal interface Canvas2
{
    void BeginPath();

    void MoveTo(Vector2 point);

    void LineTo(Vector2 start, Vector2 end);

    void CurveTo(Vector2 control1, Vector2 control2, Vector2 end);

    void QuadraticTo(Vector2 point);

    void EndPath();

    void ClosePath();

    bool TryClip(in MatchHeader header, in ShapeRenderContext context);

    void Stroke();

    void Draw(in MatchHeader header);

    ElementSize CreateBrush();

    void DrawGradient(ElementSize size, Vector2 start, Vector2 end, float value);
}
