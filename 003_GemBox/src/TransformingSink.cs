/*
 * Forwards path-building calls to another sink after mapping each point through a fixed scale,
 * translation, rotation, Y flip and offset. A pathOpen flag records whether a figure is in
 * progress. Drawing calls set it; ending, closing, flushing and the two segment calls clear it.
 * MoveTo uses the flag to end the previous figure before starting a new one. Because this is a
 * mutable struct, a copy carries its own flag, and calls made on a copy leave the original's state
 * unchanged.
 */
using System.Numerics;
using System.Runtime.CompilerServices;

internal struct TransformingSink : IPathSink
{
  [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  private readonly IPathSink target;
  [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  private Vector2 offset;
  [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  private Vector2 scale;
  [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  private Vector2 translation;
  [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  private Matrix3x2 rotation;
  [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  private bool pathOpen;

  [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
  private static readonly Vector2 flipY = new Vector2(1f, -1f);

  public TransformingSink(IPathSink target, Vector2 offset, Vector2 scale, Vector2 translate, Matrix3x2 rotation)
  {
    this.target = target;
    this.offset = offset;
    this.scale = scale;
    this.translation = translate;
    this.rotation = rotation;
    this.SetPathOpen(false);
  }

  public readonly bool IsPathOpen()
  {
    return pathOpen;
  }

  public void SetPathOpen(bool value)
  {
    pathOpen = value;
  }


  public void BeginFigure()
  {
    this.SetPathOpen(true);
    this.target.BeginFigure();
  }

  public bool TryAddCurve(in PathSegment2 startVertex, in PathOptions edge)
  {
    this.SetPathOpen(false);
    return this.target.__n5078bf013e2b8a50ba9a7fca(startVertex, edge);
  }

  public void AddSegment(in PathSegment2 startVertex)
  {
    this.SetPathOpen(false);
    this.target.__n8e7c8a42d64587b31d4832f8(startVertex);
  }


  public void EndFigure()
  {
    this.SetPathOpen(false);
    this.target.EndFigure();
  }

  public void Close()
  {
    this.SetPathOpen(false);
    this.target.Close();
  }

  public void Flush()
  {
    this.SetPathOpen(false);
    this.target.Flush();
  }

  public void LineTo(Vector2 point)
  {
    this.SetPathOpen(true);
    this.target.LineTo(Transform(point));
  }

  public void MoveTo(Vector2 point)
  {
    // An open figure is ended first, so consecutive MoveTo calls each start their own figure.
    if (this.IsPathOpen())
      this.EndFigure();

    this.BeginFigure();
    this.target.MoveTo(Transform(point));
    this.SetPathOpen(true);
  }

  public void CurveTo(Vector2 controlPoint1, Vector2 controlPoint2, Vector2 endPoint)
  {
    this.SetPathOpen(true);
    this.target.CurveTo(Transform(controlPoint1), Transform(controlPoint2), Transform(endPoint));
  }

  public void QuadraticTo(Vector2 controlPoint, Vector2 endPoint)
  {
    this.SetPathOpen(true);
    this.target.QuadraticTo(Transform(controlPoint), Transform(endPoint));
  }

  public Geometry GetGeometry()
  {
    return this.target.GetGeometry();
  }

  public void DrawGeometry(Geometry sweepDirection, Vector2 endPoint, Vector2 radius, float rotationAngleInRadians)
  {
    this.target.DrawGeometry(sweepDirection, Transform(endPoint), Transform(radius), rotationAngleInRadians);
  }


  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  private Vector2 Transform(Vector2 point)
  {
    // The order is scale, translate, rotate, flip Y, then offset. Example: point (1, 2) with scale
    // (2, 2), translation (1, 0), identity rotation and offset (0, 10) becomes (3, 4), flips to
    // (3, -4), and ends at (3, 6).
    return Vector2.Transform(point * scale + translation, rotation) * flipY + offset;
  }

  /// <summary>
  /// The explicit interface members go through the public methods, so the flag is updated whichever
  /// way the sink is called.
  /// </summary>
  bool IPathSink.__n5078bf013e2b8a50ba9a7fca(in PathSegment2 startVertex, in PathOptions edge)
  {
    return TryAddCurve(startVertex, edge);
  }

  void IPathSink.__n8e7c8a42d64587b31d4832f8(in PathSegment2 startVertex)
  {
    AddSegment(startVertex);
  }
}
