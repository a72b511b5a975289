/*
 * Turns geometries or raw coordinates into a list of segments. Each segment holds a vertex and the
 * length of the edge that arrives at it from the previously kept vertex. Input geometries first
 * fill a pooled point buffer, and the coordinate overload of CreateSegments then builds the
 * segments. When simplify is set, that overload drops vertices that continue straight on and, for
 * closed lines, trailing points that nearly repeat the start. The private constructor computes the
 * bounds and total length once, and GetPointAtDistance walks the stored edges to find a point and
 * an angle at a given arc distance.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

#pragma warning disable 0436

internal sealed class Polyline
{
  /// <summary>
  /// In an open line the first entry has Length 0. In a closed line the first entry is the start
  /// vertex and its Length is the closing edge from the last kept vertex.
  /// </summary>
  readonly Polyline.SegmentBuffer segments;
  readonly bool isClosed;
  readonly FloatRect bounds;
  readonly float length;
  private static readonly Vector2 maxVector = 
  new Vector2
  (float.MaxValue);
  internal Polyline
  (IEnumerable<GeometryBase2> geometries, bool isClosed, 
  float scale = 1f, bool simplify = true)
  : 
  this
  (Polyline.CreateSegments(geometries, isClosed, scale, simplify), 
  isClosed)
  {
  }

  internal Polyline
  (ReadOnlySpan<GeometryBase2> geometries, bool isClosed, 
  float scale = 1f, bool simplify = true)
  : 
  this
  (Polyline.CreateSegments(geometries, isClosed, scale, simplify), 
  isClosed)
  {
  }

  internal Polyline
  (ReadOnlySpan<bu> parts, GeometryBase2[] geometries,
  bool isClosed, float scale = 1f, 
  bool simplify = true)
  : 
  this
  (Polyline.CreateSegments(parts, geometries, isClosed, scale, simplify), 
  isClosed)
  {
  }

  internal Polyline
  (IEnumerable<Coordinate> points, float scale, 
  bool isClosed)
  : 
  this
  (Polyline.CreateSegments(points, isClosed, scale, true), 
  isClosed)
  {
  }

  internal Polyline
  (ReadOnlySpan<Coordinate> points, float scale, 
  bool isClosed)
  : 
  this
  (Polyline.CreateSegments(points, isClosed, scale, true), 
  isClosed)
  {
  }

  /// <summary>
  /// Bounds come from the kept vertices only. For example, vertices (0,0) and (3,4) give bounds
  /// (0,0,3,4) and length 5. With no segments the bounds are FloatRect.Empty and the length is 0.
  /// </summary>
  private Polyline(Polyline.SegmentBuffer segments, bool isClosed)
  {
    this.segments = segments;
    this.isClosed = isClosed;
    Span<Polyline.Segment> items = this.Segments;
    if(items.Length > 0)
    {
      float totalLength = 0;
      float minX = float.MaxValue;
      float minY = float.MaxValue;
      float maxX = float.MinValue;
      float maxY = float.MinValue;
      for(int i = 0; 
      i < items.Length; 
      i++)
      {
        Polyline.Segment segment = items[i];
        totalLength += segment.Length;
        minX = Math.Min(segment.Point.bkcq(), minX);
        minY = Math.Min(segment.Point.bkcs(), minY);
        maxX = Math.Max(segment.Point.bkcq(), maxX);
        maxY = Math.Max(segment.Point.bkcs(), maxY);
      }
      this.bounds = 
      new FloatRect
      (minX, minY, 
      maxX-minX, 
      maxY-minY);
      this.length = totalLength;
      return;
    }
    this.bounds = FloatRect.Empty;
    this.length = 0;
  }

  private Span<Polyline.Segment> Segments
  {
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    get
    {
      return this.segments.AsSpan();
    }
  }

  public FloatRect GetBounds()
  {
    return this.bounds;
  }

  public float GetLength()
  {
    return this.length;
  }

  public int GetSegmentCount()
  {
    return this.Segments.Length;
  }

  /// <summary>
  /// Returns a new array on each call, holding one entry per kept vertex.
  /// </summary>
  internal ReadOnlyMemory<Coordinate> GetVertices()
  {
    Span<Polyline.Segment> items = this.Segments;
    Coordinate[] vertices = 
    new Coordinate[items.Length];
    for(int i = 0; 
    i < items.Length; 
    i++)
    {
      vertices[i] = 
      items[i].Point;
    }
    return vertices;
  }

  /// <summary>
  /// Edge i to next is measured by the Length stored at next, and the angle points from next back
  /// to i. For example, with open points (0,0) and (10,0), distance 4 gives (4,0) at angle π. Past
  /// the end, the leftover distance is carried beyond the last vertex along the direction of the
  /// last edge, so distance 12 gives (12,0).
  /// </summary>
  internal ColorStop2 GetPointAtDistance
  (float distance)
  {
    int count = this.GetSegmentCount();
    // Closed lines wrap the distance by the total length, and on the last step next wraps to 0 so
    // the closing edge is covered.
    if(this.isClosed)
    {
      distance %= this.GetLength();
    }
    for(int i = 0; 
    i < count; 
    i++)
    {
      int next = 
      Polyline.WrapIndex(i+1, this.GetSegmentCount());
      Span<Polyline.Segment> items = this.Segments;
      if(distance < items[next].Length)
      {
        float amount = distance/items[next].Length;
        Vector2 point = Vector2.Lerp
        ((Vector2)items[i].Point, 
        (Vector2)items[next].Point, 
        amount);
        Vector2 direction = 
        (Vector2)(items[i].Point-
        items[next].Point);
        return new ColorStop2
         ()
        {Color = (Coordinate)point, 
        Position = 
        (float)(Math.Atan2
        (direction.Y, 
        direction.X)%(2*Math.PI))};
      }
      // For an open line the final step wraps to the first entry, whose Length is 0, so the
      // leftover reaching the extrapolation equals the distance minus the total length.
      distance -= items[next].Length;
    }
    Span<Polyline.Segment> all = this.Segments;
    Coordinate previous = 
    all[Math.Max
    (all.Length-2, 0)].Point;
    Coordinate last = 
    all[all.Length-1].Point;
    Vector2 delta = (Vector2)(previous-last);
    float angle = (float)
    (Math.Atan2
    (delta.Y, 
    delta.X)%(2*Math.PI));
    Matrix3x2 transform = Matrix3x2.Multiply
    (Matrix3x2.CreateRotation
    (angle-(float)Math.PI), 
    Matrix3x2.CreateTranslation
    (last.bkcq(), 
    last.bkcs()));
    return new ColorStop2
     ()
    {Color = (Coordinate)Vector2.Transform
    (new Vector2
    (distance, 0), 
    transform), Position = angle};
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  static int WrapIndex(int index, int count)
  {
    if(index >= count)
    {
      return index-count;
    }
    return index;
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  static Orientation GetOrientation
  (Vector2 first, 
  Vector2 second, 
  Vector2 third, float scale)
  {
    Vector2 edge1 = second-first;
    Vector2 edge2 = third-second;
    float cross = 
    edge1.Y*edge2.X-edge1.X*edge2.Y;
    float tolerance = 0.003f*scale;
    if(cross > -tolerance&&cross < tolerance)
    {
      return Orientation.Collinear;
    }
    if(!(cross > 0))
    {
      return Orientation.Counterclockwise;
    }
    return Orientation.Clockwise;
  }

  /// <summary>
  /// Same test applied directly to two direction vectors, with a fixed tolerance that ignores
  /// scale.
  /// </summary>
  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  static Orientation GetOrientation
  (Vector2 first, 
  Vector2 second)
  {
    float cross = 
    first.Y*second.X-first.X*second.Y;
    if(cross > -0.003f&&
    cross < 0.003f)
    {
      return Orientation.Collinear;
    }
    if(!(cross > 0))
    {
      return Orientation.Counterclockwise;
    }
    return Orientation.Clockwise;
  }

  /// <summary>
  /// Each geometry appends its points to one shared buffer, so the pieces join into a single path
  /// before the segments are built.
  /// </summary>
  static Polyline.SegmentBuffer CreateSegments(IEnumerable<GeometryBase2> geometries, 
  bool isClosed, float scale, bool simplify)
  {
    PointBuffer<Coordinate> points;
    points = default;
    foreach(GeometryBase2 geometry in geometries)
    {
      geometry.FillItemsWithin
      (ref points, scale);
    }
    Polyline.SegmentBuffer result = 
    Polyline.CreateSegments((ReadOnlySpan<Coordinate>)points.brxc(), 
    isClosed, scale, simplify);
    points.brwo();
    return result;
  }

  static Polyline.SegmentBuffer CreateSegments(ReadOnlySpan<bu> parts, 
  GeometryBase2[] geometries,
  bool isClosed, float scale, bool simplify)
  {
    PointBuffer<Coordinate> points;
    points = default;
    ReadOnlySpan<bu> items = parts;
    for(int i = 0; 
    i < items.Length; 
    i++)
    {
      bu part = items[i];
      part.lxr(geometries, scale, ref points);
    }
    Polyline.SegmentBuffer result = 
    Polyline.CreateSegments((ReadOnlySpan<Coordinate>)points.brxc(), 
    isClosed, scale, simplify);
    points.brwo();
    return result;
  }

  static Polyline.SegmentBuffer CreateSegments(ReadOnlySpan<GeometryBase2> geometries, 
  bool isClosed, float scale, bool simplify)
  {
    PointBuffer<Coordinate> points;
    points = default;
    ReadOnlySpan<GeometryBase2> items = geometries;
    for(int i = 0; 
    i < items.Length; 
    i++)
    {
      items[i].FillItemsWithin
      (ref points, scale);
    }
    Polyline.SegmentBuffer result = 
    Polyline.CreateSegments((ReadOnlySpan<Coordinate>)points.brxc(), 
    isClosed, scale, simplify);
    points.brwo();
    return result;
  }

  /// <summary>
  /// An array goes straight to the span overload without copying; any other sequence is first
  /// copied into a pooled buffer.
  /// </summary>
  static Polyline.SegmentBuffer CreateSegments(IEnumerable<Coordinate> points, 
  bool isClosed, float scale, bool simplify)
  {
    Coordinate[] array = 
    points as Coordinate[];
    if(array != null)
    {
      return Polyline.CreateSegments
      ((ReadOnlySpan<Coordinate>)array, isClosed, scale, simplify);
    }
    PointBuffer<Coordinate> buffer;
    Polyline.SegmentBuffer result;
    buffer = default;
    try
    {
      foreach(Coordinate point in points)
      {
        buffer.brws(point);
      }
      result = 
      Polyline.CreateSegments((ReadOnlySpan<Coordinate>)buffer.brxc(), 
      isClosed, scale, simplify);
    }
    finally
    {
      buffer.brwo();
    }

    return result;
  }

  /// <summary>
  /// Worked example, open with simplify: (0,0),(5,0),(10,0),(10,5). (5,0) is dropped as straight
  /// and forward. (10,0) is kept with Length 10, and (10,5) is kept because its next index wraps to
  /// 0, with Length 5, for a total of 15.
  /// </summary>
  static Polyline.SegmentBuffer CreateSegments(ReadOnlySpan<Coordinate> points, 
  bool isClosed, 
  float scale, bool simplify)
  {
    int count = points.Length;
    if(count == 0)
    {
      return new Polyline.SegmentBuffer(0);
    }
    PointBuffer<Polyline.Segment> buffer;
    buffer = default;
    try
    {
      Vector2 previous = (Vector2)points[0];
      if(!isClosed)
      {
        Polyline.Segment first = default;
        first.Point = points[0];
        first.Length = 0;
        buffer.brws(first);
      }
      else
      {
        // Walks back from the end, discarding points within 0.2 times scale of the first while
        // simplify is set; without simplify the loop runs once. If everything collapses onto the
        // first point, the result is a single segment of Length 0.
        int last = count;
        do
        {
          last--;
          if(last == 0)
          {
            Polyline.Segment single = default;
            single.Point = points[0];
            single.Length = 0;
            buffer.brws(single);
            Polyline.SegmentBuffer singleResult = 
            new Polyline.SegmentBuffer
            (buffer.brwp());
            buffer.brxc().CopyTo(singleResult.AsSpan());
            return singleResult;
          }
        }
        while(simplify&&
        VectorExtensions.NearlyEquals(points[0], points[last], 
        0.2f*scale));
        count = last+1;
        previous = (Vector2)points[last];
        Polyline.Segment closing = default;
        closing.Point = points[0];
        closing.Length = 
        Vector2.Distance
        (previous, 
        (Vector2)points[0]);
        buffer.brws(closing);
        previous = (Vector2)points[0];
      }
      for(int i = 1; 
      i < count; 
      i++)
      {
        int next = 
        Polyline.WrapIndex(i+1, count);
        Orientation orientation = Polyline.GetOrientation
        (previous, 
        (Vector2)points[i], 
        (Vector2)points[next], scale);
        // A vertex is dropped only when simplify is on, the turn is collinear, the path keeps
        // going forward, and the next index does not wrap to 0. A reversal such as
        // (0,0),(5,0),(2,0) is collinear but is kept.
        if(!simplify||
        orientation != Orientation.Collinear||
        next == 0||
        !Polyline.IsForward(previous, 
        (Vector2)points[i], 
        (Vector2)points[next]))
        {
          float segmentLength = 
          Vector2.Distance
          (previous, 
          (Vector2)points[i]);
          Polyline.Segment segment = default;
          segment.Point = points[i];
          segment.Length = segmentLength;
          buffer.brws(segment);
          previous = 
          (Vector2)points[i];
        }
      }
      // Trims trailing vertices that lie straight on the way back to the start, always leaving at
      // least two.
      if(isClosed&&simplify)
      {
        while(buffer.brwp() > 2&&
        Polyline.GetOrientation
        ((Vector2)buffer[buffer.brwp()-2].Point, 
        (Vector2)
        buffer[buffer.brwp()-1].Point, 
        (Vector2)buffer[0].Point, 
        scale) == Orientation.Collinear&&
        Polyline.IsForward
        ((Vector2)buffer[buffer.brwp()-2].Point, 
        (Vector2)
        buffer[buffer.brwp()-1].Point, 
        (Vector2)buffer[0].Point))
        {
          buffer.brwz
          (buffer.brwp()-1);
        }
      }
      Polyline.SegmentBuffer result = new Polyline.SegmentBuffer(buffer.brwp());
      buffer.brxc().CopyTo(result.AsSpan());
      // The first entry's Length is recomputed because trimming may have changed which vertex is
      // now last.
      if(isClosed&&simplify)
      {
        Span<Polyline.Segment> kept = result.AsSpan();
        kept[0].Length = Vector2.Distance
        ((Vector2)kept[kept.Length-1].Point, 
        (Vector2)kept[0].Point);
      }
      return result;
    }
    finally
    {
      buffer.brwo();
    }
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  static bool IsForward
  (Vector2 first, 
  Vector2 second, 
  Vector2 third)
  {
    // A zero dot product counts as forward, so a right-angle turn passes this test.
    return Vector2.Dot
    (second-first, 
    third-second) >= 0;
  }

  internal struct Segment : 
  System.IEquatable<Polyline.Segment>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public Coordinate Point;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public float Length;
    public bool Equals
    (Polyline.Segment other)
    {
      // Compares Length exactly, with no float tolerance.
      return this.Point == 
      other.Point&&
      this.Length == 
      other.Length;
    }
  }

  /// <summary>
  /// The rented array can be longer than count, so AsSpan exposes only the first count entries.
  /// Dispose hands the array back to the shared pool once and then forgets it.
  /// </summary>
  internal sealed class SegmentBuffer : IDisposable
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    Polyline.Segment[] items;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly int count;
    public SegmentBuffer
    (int count)
    {
      this.items = 
      ArrayPool<Polyline.Segment>.Shared.Rent
      (count);
      this.count = count;
    }

    public Span<Polyline.Segment> AsSpan()
    {
      return this.items.AsSpan
      (0, this.count);
    }

    public void Dispose()
    {
      Polyline.Segment[] rented = 
      this.items;
      if(rented != null)
      {
        this.items = null;
        ArrayPool<Polyline.Segment>.Shared.Return
        (rented, false);
      }
    }
  }
}
