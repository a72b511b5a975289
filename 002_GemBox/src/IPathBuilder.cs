internal interface IPathBuilder
{
void BeginPath();
void MoveTo(System.Numerics.Vector2 point);
void LineTo(System.Numerics.Vector2 start, System.Numerics.Vector2 end);
void CubicTo(System.Numerics.Vector2 control1, System.Numerics.Vector2 control2, System.Numerics.Vector2 end);
void LineToSmooth(System.Numerics.Vector2 point);
void CloseFigure();
void EndPath();
bool TryGetBounds(in Rect2 rect, in Paint paint);
void Reset();
void AddSegment(in Rect2 rect);
DecorationKind3 ToGeometry();
void AppendArc(DecorationKind3 kind, System.Numerics.Vector2 center, System.Numerics.Vector2 radius, float angle);
}
