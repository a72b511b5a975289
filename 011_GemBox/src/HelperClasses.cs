/*
 * Holds two unrelated helpers. MaskBuffer builds an in-memory package, registers it in
 * PackageStore under a per-instance URI, writes font data into its parts on demand and caches one
 * GlyphTypeface per font family and simulation; Dispose unregisters and closes it. GeometryHelper
 * is a set of stateless routines for cross and dot products, rounding, segment intersection,
 * closest points and point-in-polygon tests.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Media;

internal sealed class MaskBuffer : IDisposable
{
  /// <summary>
  /// Shared by all instances and bumped with Interlocked.Increment, so each buffer gets a distinct
  /// temporary package URI even when created on different threads.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private static Int32 _tempIndex;

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly Uri _tempPackageUri;

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly Uri _packageSourceUri;

  /// <summary>
  /// Only read back by IsTemporary.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly Boolean _disposePackage;

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly MemoryStream _packageSource;

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly Package _package;

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly System.Collections.Generic.Dictionary<FontFace3, GlyphTypeface> _glyphTypefaceDictionary = new System.Collections.Generic.Dictionary<FontFace3, GlyphTypeface>();

  internal MaskBuffer(Boolean disposePackage)
  {
    PoolLimiter.Instance.Trim(true, true);

    String temp_uri = StringTable.GetString(-1060902040) + Interlocked.Increment(ref _tempIndex).ToString(CultureInfo.InvariantCulture) + StringTable.GetString(-1060707650);
    _tempPackageUri = new Uri(temp_uri);
    _packageSourceUri = UriHelper2.GetPackageBaseUri(temp_uri);

    _disposePackage = disposePackage;

    _packageSource = new MemoryStream();
    _package = Package.Open(_packageSource, FileMode.Create);

    // The package must be registered before any GlyphTypeface is created from a URI that points
    // into it.
    PackageStore.AddPackage(_tempPackageUri, _package);
  }

  internal Uri GetPackageUri()
  {
    return _packageSourceUri;
  }

  internal Boolean IsTemporary()
  {
    return _disposePackage;
  }

  /// <summary>
  /// A cache miss writes the font table into a package part and builds a GlyphTypeface from the
  /// key's font URI. The result is stored even when it is null, so a font that failed once returns
  /// null from the cache without another attempt.
  /// </summary>
  public GlyphTypeface GetGlyphTypeface(FontFamily2 fontFamily, FontSimulation simulation)
  {
    GlyphTypefaceKey fontUri = new GlyphTypefaceKey(this, fontFamily);
    FontFace3 glyphTypefaceKey = new FontFace3(fontUri, simulation);

    if (!_glyphTypefaceDictionary.TryGetValue(glyphTypefaceKey, out GlyphTypeface glyphTypeface))
    {
      Uri partName = new Uri(fontFamily.GetPartName(), UriKind.Relative);

      // The part name comes from the family alone, so several simulations of one family share one
      // part and its data is written only once.
      if (!_package.PartExists(partName))
      {
        using Stream partStream = _package.CreatePart(partName, StringTable.GetString(-1060794349)).GetStream();

        fontUri.GetOpenTypeTable().WriteTo(partStream);
      }

      // Any exception from the GlyphTypeface constructor is turned into a null result.
      try
      {
        glyphTypeface = new GlyphTypeface(glyphTypefaceKey.GetFontUri(), glyphTypefaceKey.GetStyleSimulations());
      }
      catch
      {
        glyphTypeface = null;
      }

      // Stored on the key as well, so the key can later hand back a Typeface through GetTypeface.
      fontUri.SetGlyphTypeface(glyphTypeface);
      _glyphTypefaceDictionary.Add(glyphTypefaceKey, glyphTypeface);
    }

    return glyphTypeface;
  }

  public Typeface GetTypeface(FontFamily2 fontFamily, FontSimulation simulation)
  {
    GlyphTypeface glyphTypeface = GetGlyphTypeface(fontFamily, simulation);
    if (glyphTypeface == null)
    {
      return null;
    }

    // The cast assumes the FontUri of a cached glyph typeface is the GlyphTypefaceKey that created
    // it.
    GlyphTypefaceKey fontUri = (GlyphTypefaceKey)glyphTypeface.FontUri;
    return fontUri.GetTypeface();
  }

  /// <summary>
  /// Once _packageSource is closed, CanWrite is false, so a second Dispose does nothing. The
  /// package is removed from the store before it is closed.
  /// </summary>
  public void Dispose()
  {
    if (_packageSource.CanWrite)
    {
      PackageStore.RemovePackage(_tempPackageUri);

      _package.Close();
      _packageSource.Close();
    }
  }
}

internal static class GeometryHelper
{
  private static readonly String _messageGeneric = StringTable.GetString(-1060706874);

  /// <summary>
  /// Returns a new list: X and Y are copied and the third component is replaced by z, and the input
  /// list is left unchanged.
  /// </summary>
  public static ItemList OffsetPoints(ItemList points, Int64 z)
  {
    ItemList clone = new ItemList(points.Count);

    foreach (BrushValue point in points)
    {
      clone.Add(new BrushValue(point.X, point.Y, z));
    }

    return clone;
  }

  internal static void ValidateCoordinate(Int32 offset)
  {
    // Accepts -8 through 8 inclusive and throws for anything else.
    if (offset is < -8 or > 8)
    {
      throw new Exception(_messageGeneric);
    }
  }

  internal static Boolean IsNearZero(Double value)
  {
    const Double zero_tolerance = 1e-12;
    return Math.Abs(value) <= zero_tolerance;
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  internal static Double CrossProduct(BrushValue point0_, BrushValue point1_, BrushValue point2_)
  {
    return ((Double)(point1_.X - point0_.X) * (Double)(point2_.Y - point1_.Y)) - ((Double)(point1_.Y - point0_.Y) * (Double)(point2_.X - point1_.X));
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  internal static Double DotProduct(BrushValue point0_, BrushValue point1_, BrushValue point2_)
  {
    return ((Double)(point1_.X - point0_.X) * (Double)(point2_.X - point1_.X)) + ((Double)(point1_.Y - point0_.Y) * (Double)(point2_.Y - point1_.Y));
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  internal static Double CrossProduct(PathPoint point0, PathPoint point1)
  {
    return (point0.Y * point1.X) - (point1.Y * point0.X);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  internal static Double DotProduct(PathPoint point0, PathPoint point1)
  {
    return (point0.X * point1.X) + (point0.Y * point1.Y);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  internal static Int64 RoundToLong(Double d)
  {
    return d >= Int64.MaxValue / 4 || d <= Int64.MinValue / 4
      ? Int64.MaxValue
      : (Int64)Math.Round(d);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static Boolean TrySegmentIntersection(BrushValue point00, BrushValue point01, BrushValue point10, BrushValue point11, out BrushValue intersection)
  {
    Double d1dy = point01.Y - point00.Y;
    Double d1dx = point01.X - point00.X;
    Double d2dy = point11.Y - point10.Y;
    Double d2dx = point11.X - point10.X;
    Double det = (d1dy * d2dx) - (d2dy * d1dx);

    if (det == 0)
    {
      intersection = default; // Parallel segments doesn't intersect.
      return false;
    }

    Double interpolant = ((point00.X - point10.X) * d2dy - (point00.Y - point10.Y) * d2dx) / det;

    if (interpolant <= 0)
    {
      intersection = point00;
    }
    else if (interpolant >= 1)
    {
      intersection = point01;
    }
    else
    {
      intersection = new BrushValue(point00.X + interpolant * d1dx, point00.Y + interpolant * d1dy, 0d);
    }

    return true;
  }

  /// <summary>
  /// With includeEndpoints, touching endpoints count, but fully collinear segments (all four
  /// products zero) return false. Without it, only strict crossings count.
  /// </summary>
  internal static Boolean SegmentsIntersect(BrushValue point00_, BrushValue point01_, BrushValue point10_, BrushValue point11_, Boolean includeEndpoints)
  {
    if (includeEndpoints)
    {
      Double pl0 = CrossProduct(point00_, point10_, point11_);
      Double pl1 = CrossProduct(point01_, point10_, point11_);
      if (pl0 * pl1 > 0)
      {
        return false;
      }

      Double pl2 = CrossProduct(point10_, point00_, point01_);
      Double pl3 = CrossProduct(point11_, point00_, point01_);
      if (pl2 * pl3 > 0)
      {
        return false;
      }

      return pl0 != 0 || pl1 != 0 || pl2 != 0 || pl3 != 0;
    }

    return CrossProduct(point00_, point10_, point11_) * CrossProduct(point01_, point10_, point11_) < 0
      && CrossProduct(point10_, point00_, point01_) * CrossProduct(point11_, point00_, point01_) < 0;
  }

  /// <summary>
  /// Projects the point onto the segment, clamps t to [0,1] and rounds the offsets. For (1,5) on
  /// (0,0)-(4,0): t = 4/16 = 0.25, giving (1,0).
  /// </summary>
  public static BrushValue ClosestPointOnSegment(BrushValue point, BrushValue segmentBegin, BrushValue segmentEnd)
  {
    if (segmentBegin.X == segmentEnd.X && segmentBegin.Y == segmentEnd.Y) return segmentBegin;

    Double dx = segmentEnd.X - segmentBegin.X;
    Double dy = segmentEnd.Y - segmentBegin.Y;

    // Calculate the t that minimizes the distance.
    Double t = ((point.X - segmentBegin.X) * dx + (point.Y - segmentBegin.Y) * dy) / (dx * dx + dy * dy);

    // See if this represents one of the segment's end points.
    if (t < 0) t = 0;
    else if (t > 1) t = 1;

    // Return the point.
    return new BrushValue(segmentBegin.X + Math.Round(t * dx), segmentBegin.Y + Math.Round(t * dy), 0d);
  }

  /// <summary>
  /// Casts a horizontal ray and toggles wno on each crossing, so it gives even-odd parity rather
  /// than a winding count. Rings with fewer than 3 vertices, or whose vertices all lie on the
  /// point's horizontal line, count as outside.
  /// </summary>
  public static ContainmentResult PointInPolygon(BrushValue point, ItemList ring)
  {
    Int32 wno = 0;
    Int32 index = 0;
    Int32 ring_size = ring.Count;

    if (ring_size < 3)
    {
      return ContainmentResult.IsOutside;
    }

    // The scan must start from a vertex off the ray's line so the first direction is defined.
    while (ring[index].Y == point.Y)
    {
      if (++index == ring_size)
      {
        return ContainmentResult.IsOutside;
      }
    }

    Boolean line_direction_is_up = ring[index].Y < point.Y; // Initial line direction.
    Boolean initial_line_direction = line_direction_is_up;

    Int32 index_p1 = index + 1;
    Int32 index_end = ring_size;

    while (true)
    {
      // Once the end is reached, the scan wraps to index 0 and stops at the starting vertex.
      if (index_p1 == index_end)
      {
        if (index_end == 0 || index == 0) break;
        index_end = index;
        index_p1 = 0;
      }

      if (line_direction_is_up)
      {
        while (index_p1 < index_end && ring[index_p1].Y < point.Y) index_p1++;
        if (index_p1 == index_end) continue;
      }
      else
      {
        while (index_p1 < index_end && ring[index_p1].Y > point.Y) index_p1++;
        if (index_p1 == index_end) continue;
      }

      BrushValue vertex_curr = ring[index_p1];
      BrushValue vertex_prev = index_p1 > 0 ? ring[index_p1 - 1] : ring[ring_size - 1];

      // A vertex on the ray's line counts as on-edge if it equals the point, or if it ends a
      // horizontal edge whose X range spans the point.
      if (vertex_curr.Y == point.Y)
      {
        // Test if the point matches a horizontal end point.
        if (vertex_curr.X == point.X || (vertex_curr.Y == vertex_prev.Y && (point.X < vertex_prev.X) != (point.X < vertex_curr.X)))
        {
          return ContainmentResult.IsOn;
        }

        if (++index_p1 == index) break;
        continue;
      }

      // A point to the left of the current segment is skipped.
      if (point.X >= vertex_curr.X || point.X >= vertex_prev.X)
      {
        // Test if point is to the right of the current segment - trivial calculation.
        if (point.X > vertex_prev.X && point.X > vertex_curr.X)
        {
          wno = 1 - wno;
        }
        else
        {
          // The point lies between the edge's X values, so the sign of the cross product decides
          // which side of the edge it is on.
          Double wind = CrossProduct(vertex_prev, vertex_curr, point);
          if (wind == 0)
          {
            // Test if point is exactly on the edge.
            return ContainmentResult.IsOn;
          }

          if (wind < 0 == line_direction_is_up)
          {
            wno = 1 - wno;
          }
        }
      }

      // Crossings alternate between upward and downward edges.
      line_direction_is_up = !line_direction_is_up;
      index_p1++;
    }

    // When ray intersection count finalize with inclination that doesn't match with targeting inclination.
    // Test if there is match with prev vertex. This must be force to inclination matches.
    if (line_direction_is_up != initial_line_direction)
    {
      if (index_p1 == ring_size) index_p1 = 0;

      Double wind = CrossProduct(
        index_p1 == 0 ? ring[ring_size - 1] : ring[index_p1 - 1],
        ring[index_p1],
        point);

      if (wind == 0)
      {
        return ContainmentResult.IsOn;
      }

      if (line_direction_is_up == wind < 0)
      {
        // No match found with inclination of prev vertex, bump the wno.
        wno = 1 - wno;
      }
    }

    // An odd number of crossings means the point is inside.
    return wno != 0
      ? ContainmentResult.IsInside
      : ContainmentResult.IsOutside;
  }
}
