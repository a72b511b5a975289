/*
 * Computes the bounding box of a stroked path. StrokeBuilder replays the path into up to two
 * point-list outlines, one built without closing figures and one with. Each outline is scaled to
 * an integer grid of 10^precision, offset by PathOffsetter into contours, simplified and measured,
 * and the two boxes are merged before being scaled back. Join and cap styles come from the pen
 * through two small mappings that fall back to Miter and Butt.
 */
using System;
using System.Numerics;

#nullable disable
internal static class StrokeOutliner
{
  public static Bounds ComputeStrokeBounds(
    PathBuilder path,
    bool isClosed,
    in Pen2 stroke,
    double scale,
    int precision,
    bool expand)
  {
    StrokeOutliner.StrokeBuilder builder = new StrokeOutliner.StrokeBuilder(scale);
    PathOffsetter offsetter = new PathOffsetter(stroke.chaj(), 0.0, false, false);
    NumericUtils.bjke(precision);
    // Precision 2 gives factor 100, so an integer box from 150 to 420 comes back as 1.5 to 4.2.
    double factor = Math.Pow(10.0, (double) precision);
    CornerJoinStyle lineJoin = StrokeOutliner.GetJoinStyle(stroke.chai());
    LongRect bounds = new LongRect(false);
    OutlineGeometry gr;
    OutlineGeometry gr2;
    // isClosed is passed as BuildOutline's transform flag; gr is the outline built without closing
    // figures and gr2 the one built with them.
    builder.BuildOutline(path, isClosed, out gr, out gr2);
    Contours contours = new Contours(0);
    if (gr != null)
    {
      // The first outline is offset by half of chae(), with polygon or joined ends depending on
      // expand.
      offsetter.AddPaths(GeometryScaler.aqkz(gr, factor), lineJoin, expand ? StrokeCapStyle.Polygon : StrokeCapStyle.Joined);
      offsetter.Execute(stroke.chae() / 2.0 * factor, contours);
      contours = GeometryScaler.aqma(contours, 0.025, false);
      bounds = GeometryScaler.aqlk(contours);
    }
    if (gr2 != null)
    {
      offsetter.ClearPaths();
      offsetter.AddPaths(GeometryScaler.aqkz(gr2, factor), lineJoin, StrokeOutliner.GetCapStyle(stroke.chah()));
      // The second outline is offset by the full chae() with the pen's cap style, into the same
      // contours object.
      offsetter.Execute(stroke.chae() * factor, contours);
      contours = GeometryScaler.aqma(contours, 0.025, false);
      // The second box counts only when contours were produced; it replaces an empty first box,
      // otherwise the two are merged by min and max.
      if (contours.Count > 0)
      {
        LongRect other = GeometryScaler.aqlk(contours);
        if (bounds.IsEmpty())
        {
          bounds = other;
        }
        else
        {
          bounds.minX = Math.Min(bounds.minX, other.minX);
          bounds.minY = Math.Min(bounds.minY, other.minY);
          bounds.maxX = Math.Max(bounds.maxX, other.maxX);
          bounds.maxY = Math.Max(bounds.maxY, other.maxY);
        }
      }
    }
    // Width and height are scaled like the corner, so the result is a position plus a size.
    double num = 1.0 / factor;
    return new Bounds(bounds.minX * num, bounds.minY * num, bounds.GetWidth() * num, bounds.GetHeight() * num);
  }

  private static CornerJoinStyle GetJoinStyle(JoinKind join)
  {
    switch (join)
    {
      case JoinKind.Miter:
        return CornerJoinStyle.Miter;
      case JoinKind.Round:
        return CornerJoinStyle.Round;
      case JoinKind.Bevel:
        return CornerJoinStyle.Bevel;
      default:
        return CornerJoinStyle.Miter;
    }
  }

  private static StrokeCapStyle GetCapStyle(CapKind cap)
  {
    switch (cap)
    {
      case CapKind.Flat:
        return StrokeCapStyle.Butt;
      case CapKind.Round:
        return StrokeCapStyle.Round;
      case CapKind.Square:
        return StrokeCapStyle.Square;
      default:
        return StrokeCapStyle.Butt;
    }
  }

  private sealed class StrokeBuilder : PathBuilder.PathDataSinkBase
  {
    private OutlineGeometry outline;
    private bool closeFigures;
    private bool pendingClose;
    private ShapeGeometry currentFigure;
    private Vector2 startPoint;

    public StrokeBuilder(double average) : base(average)
    {
    }

    /// <summary>
    /// Resets the outline state for a new replay and returns this builder, or the sink from ctbs
    /// when transform is set.
    /// </summary>
    private PathBuilder.Figure Begin(
      PathBuilder path,
      bool transform,
      bool closeFigures)
    {
      this.outline = new OutlineGeometry(0);
      this.closeFigures = closeFigures;
      this.currentFigure = (ShapeGeometry) null;
      this.pendingClose = false;
      return !transform ? (PathBuilder.Figure) this : this.ctbs(path.csvh());
    }

    /// <summary>
    /// A figure still marked closed gets its first point repeated at the end, but only when closing
    /// is on.
    /// </summary>
    private OutlineGeometry Finish()
    {
      if (this.pendingClose && this.closeFigures)
      {
        ShapeGeometry figure = this.currentFigure;
        figure.Add(this.currentFigure[0]);
      }
      this.pendingClose = false;
      this.currentFigure = (ShapeGeometry) null;
      return this.outline;
    }

    /// <summary>
    /// First flag: true replays via ctcc and null via ctcg into fill, false builds none. Second
    /// flag: true replays via ctcc into stroke unless the first was also true, null replays via
    /// ctch, false builds none. So (true, true) builds only fill and (null, null) builds both.
    /// </summary>
    public void BuildOutline(
      PathBuilder path,
      bool transform,
      out OutlineGeometry fill,
      out OutlineGeometry stroke)
    {
      fill = (OutlineGeometry) null;
      stroke = (OutlineGeometry) null;
      bool? nullable1;
      bool? nullable2;
      path.cswg(out nullable1, out nullable2);
      if (nullable1.GetValueOrDefault())
      {
        this.Begin(path, transform, false).ctcc(path);
        fill = this.Finish();
      }
      else if (!nullable1.HasValue)
      {
        this.Begin(path, transform, false).ctcg(path);
        fill = this.Finish();
      }
      if (nullable2.GetValueOrDefault())
      {
        if (nullable1.GetValueOrDefault())
          return;
        this.Begin(path, transform, true).ctcc(path);
        stroke = this.Finish();
      }
      else
      {
        if (nullable2.HasValue)
          return;
        this.Begin(path, transform, true).ctch(path);
        stroke = this.Finish();
      }
    }

    /// <summary>
    /// Closes the previous figure if it was marked closed, then starts a new one at this point and
    /// adds it to the outline at once, so later LineTo calls extend it in place.
    /// </summary>
    public override PathBuilder.Figure MoveTo(
      Vector2 point,
      bool follow = true,
      bool isClosed = false)
    {
      this.startPoint = point;
      this.ctbm = point;
      if (this.pendingClose && this.closeFigures)
      {
        ShapeGeometry current = this.currentFigure;
        current.Add(this.currentFigure[0]);
      }
      this.pendingClose = isClosed;
      OutlineGeometry outline = this.outline;
      ShapeGeometry figure = new ShapeGeometry(0)
      {
        new PointValue((double) point.X, (double) point.Y, 0L)
      };
      this.currentFigure = figure;
      outline.Add(figure);
      return this;
    }

    /// <summary>
    /// Repeats the first point when closing is on and clears the current figure, so the next
    /// segment needs a MoveTo first.
    /// </summary>
    public override PathBuilder.Figure ClosePath()
    {
      this.ctbm = this.startPoint;
      this.startPoint = new Vector2();
      if (this.closeFigures)
      {
        ShapeGeometry current = this.currentFigure;
        current.Add(this.currentFigure[0]);
      }
      this.pendingClose = false;
      this.currentFigure = (ShapeGeometry) null;
      return this;
    }

    public override PathBuilder.Figure LineTo(
      Vector2 point,
      bool follow = true,
      bool isDot = false)
    {
      this.ctbm = point;
      this.currentFigure.Add(new PointValue((double) point.X, (double) point.Y, 0L));
      return this;
    }
  }
}
