/*
 * Turns a shape's path-command string into a lazily produced sequence of GeometryPath figures.
 * DecodePath pulls keywords and integer groups from a ShapeGuideParser and feeds each one to a
 * single FigureBuilder. It creates a new path and figure on the first keyword after each "e", and
 * yields that path at the "e". A pen position shared by every branch lets relative commands and
 * arcs continue from the last end point, and it is not reset between figures. AddArc,
 * ToEllipseAngle and NormalizeAngle turn bounding-box arcs into the start and sweep angles that
 * ArcTo takes, and ToPoint shifts every absolute point by the shape position.
 */
using System;
using System.Collections.Generic;

internal sealed class PathDecoder
{
  private readonly ShapeFormat shapeFormat;

  public PathDecoder(ShapeFormat geometry) => this.shapeFormat = geometry;

  public IEnumerable<GeometryPath> DecodePath()
  {
    ShapeGuideParser parser = new ShapeGuideParser(this.shapeFormat);
    GeometryPath path = null;
    GeometryPath.FigureBuilder pathData = null;
    // Pen position in the shape's own coordinates, before ToPoint shifts it; relative commands add
    // their values to it.
    long currentX = 0;
    long currentY = 0;
    DrawingSize size = new DrawingSize(this.shapeFormat.GetSize().Width, this.shapeFormat.GetSize().Height);
    while (parser.HasMore())
    {
      string command = parser.ReadKeyword();
      // The path and its figure are made lazily, so once "e" sets path to null, the next keyword
      // of any kind starts a fresh figure sized to the shape.
      if (path == null)
      {
        path = new GeometryPath();
        pathData = path.CreateFigure();
        pathData.SetWidth(size.Width);
        pathData.SetHeight(size.Height);
      }
      switch (command)
      {
        // Each command loops while the next token is not a keyword, so one keyword may carry
        // several coordinate groups.
        case "m":
          do
          {
            long x;
            long y;
            parser.ReadValues(out x, out y);
            pathData.MoveTo(this.ToPoint(x, y));
            currentX = x;
            currentY = y;
          }
          while (PathDecoder.HasMoreValues(parser));
          break;
        case "l":
          do
          {
            long x;
            long y;
            parser.ReadValues(out x, out y);
            pathData.LineTo(this.ToPoint(x, y));
            currentX = x;
            currentY = y;
          }
          while (PathDecoder.HasMoreValues(parser));
          break;
        case "c":
          do
          {
            long x1;
            long y1;
            long x2;
            long y2;
            long x3;
            long y3;
            parser.ReadValues(out x1, out y1, out x2, out y2, out x3, out y3);
            pathData.CubicBezierTo(this.ToPoint(x1, y1), this.ToPoint(x2, y2), this.ToPoint(x3, y3));
            currentX = x3;
            currentY = y3;
          }
          while (PathDecoder.HasMoreValues(parser));
          break;
        case "x":
          pathData.Close();
          break;
        case "e":
          pathData.Complete();
          yield return path;
          path = null;
          break;
        case "t":
          do
          {
            long x;
            long y;
            parser.ReadValues(out x, out y);
            // Relative forms add the pen to each group; with the pen at (10,20), the values (5,-3)
            // go to (15,17), which becomes the pen for the next group.
            long x1 = x + currentX;
            long y1 = y + currentY;
            pathData.MoveTo(this.ToPoint(x1, y1));
            currentX = x1;
            currentY = y1;
          }
          while (PathDecoder.HasMoreValues(parser));
          break;
        case "r":
          do
          {
            long x;
            long y;
            parser.ReadValues(out x, out y);
            long x1 = x + currentX;
            long y1 = y + currentY;
            pathData.LineTo(this.ToPoint(x1, y1));
            currentX = x1;
            currentY = y1;
          }
          while (PathDecoder.HasMoreValues(parser));
          break;
        case "v":
          do
          {
            long x1;
            long y1;
            long x2;
            long y2;
            long x3;
            long y3;
            parser.ReadValues(out x1, out y1, out x2, out y2, out x3, out y3);
            // All three points of a relative curve are offset from the pen as it was before this
            // group, not from each other.
            long x4 = x1 + currentX;
            long y4 = y1 + currentY;
            long x5 = x2 + currentX;
            long y5 = y2 + currentY;
            long x6 = x3 + currentX;
            long y6 = y3 + currentY;
            pathData.CubicBezierTo(this.ToPoint(x4, y4), this.ToPoint(x5, y5), this.ToPoint(x6, y6));
            currentX = x6;
            currentY = y6;
          }
          while (PathDecoder.HasMoreValues(parser));
          break;
        default:
          // Keywords other than the single letters are compared against resource strings, and the
          // final else stops decoding.
          if (command == ResourceStrings.GetString(-1865009822))
          {
            pathData.SetFill(FillMode3.None);
          }
          else if (command == ResourceStrings.GetString(-1865321310) || command == ResourceStrings.GetString(-1865009744))
          {
            pathData.SetStroke(false);
          }
          else if (command == ResourceStrings.GetString(-1865009847) || command == ResourceStrings.GetString(-1865266820))
          {
            bool firstSegment = true;
            do
            {
              long centerX;
              long centerY;
              long radiusX;
              long radiusY;
              long startValue;
              long sweepValue;
              parser.ReadValues(out centerX, out centerY, out radiusX, out radiusY, out startValue, out sweepValue);
              // Both values are divided by 65536 to get degrees, and the sweep's sign is flipped;
              // a start value of 5898240 gives 90 degrees and a start point of (centerX, centerY +
              // radiusY).
              double startAngle = startValue * 1.52587890625E-05;
              double sweepAngle = -sweepValue * 1.52587890625E-05;
              double startRadians = startAngle * (System.Math.PI / 180.0);
              long startX = centerX + (long) (radiusX * System.Math.Cos(startRadians));
              long startY = centerY + (long) (radiusY * System.Math.Sin(startRadians));
              // Only the first group of one of the two keywords moves the pen to the arc start;
              // later groups, and every group of the other keyword, join it with a line.
              if (firstSegment && command == ResourceStrings.GetString(-1865009847))
                pathData.MoveTo(this.ToPoint(startX, startY));
              else
                pathData.LineTo(this.ToPoint(startX, startY));
              // ArcTo takes angles in degrees times 60000, so 90 degrees becomes 5400000.
              long startAngleUnits = (long) (startAngle * 60000.0);
              long sweepAngleUnits = (long) (sweepAngle * 60000.0);
              pathData.ArcTo((FixedCoord) radiusX, (FixedCoord) radiusY, (FixedCoord) startAngleUnits, (FixedCoord) sweepAngleUnits);
              // The pen goes to the computed end point on the ellipse, so the next group or
              // relative command continues from there.
              double endRadians = (startAngle + sweepAngle) * (System.Math.PI / 180.0);
              currentX = centerX + (long) (radiusX * System.Math.Cos(endRadians));
              currentY = centerY + (long) (radiusY * System.Math.Sin(endRadians));
              firstSegment = false;
            }
            while (PathDecoder.HasMoreValues(parser));
          }
          else if (command == ResourceStrings.GetString(-1865263620) || command == ResourceStrings.GetString(-1865286426) || command == ResourceStrings.GetString(-1865009753) || command == ResourceStrings.GetString(-1865326841))
          {
            bool firstSegment = true;
            // Two of the four keywords set clockwise, and a different two begin with a move.
            bool clockwise = command == ResourceStrings.GetString(-1865326841) || command == ResourceStrings.GetString(-1865009753);
            do
            {
              long boxLeft;
              long boxTop;
              long boxRight;
              long boxBottom;
              long startX;
              long startY;
              long endX;
              long endY;
              parser.ReadValues(out boxLeft, out boxTop, out boxRight, out boxBottom, out startX, out startY, out endX, out endY);
              // A line to the start is drawn only when the start differs from the pen, so chained
              // arcs that meet add no zero-length segment.
              if (firstSegment && (command == ResourceStrings.GetString(-1865286426) || command == ResourceStrings.GetString(-1865009753)))
                pathData.MoveTo(this.ToPoint(startX, startY));
              else if (startX != currentX || startY != currentY)
                pathData.LineTo(this.ToPoint(startX, startY));
              PathDecoder.AddArc(pathData, boxLeft, boxTop, boxRight, boxBottom, startX, startY, endX, endY, clockwise);
              currentX = endX;
              currentY = endY;
              firstSegment = false;
            }
            while (PathDecoder.HasMoreValues(parser));
          }
          else if (command == ResourceStrings.GetString(-1865009746) || command == ResourceStrings.GetString(-1865009771))
          {
            // Each group draws a quarter arc from the pen to (x, y), with radii equal to the
            // distance moved on each axis, and the starting axis alternates between groups.
            bool startsWithY = command == ResourceStrings.GetString(-1865009771);
            do
            {
              long x;
              long y;
              parser.ReadValues(out x, out y);
              long deltaX = x - currentX;
              long deltaY = y - currentY;
              // Comparisons bind before the equality tests, which group from the left; from pen
              // (0,0) to (100,50) with startsWithY false, both comparisons are false, they match
              // to give true, and true differs from false, so the sweep is 90 and the start is 90
              // + 180 = 270 degrees.
              int sweepDegrees = currentX > x == currentY > y == startsWithY ? -90 : 90;
              int startDegrees = startsWithY ? (deltaX > 0L ? 180 : 0) : (deltaY > 0L ? 90 : 270);
              if (!startsWithY)
                startDegrees += 180;
              pathData.ArcTo(new FixedCoord(System.Math.Abs(deltaX)), new FixedCoord(System.Math.Abs(deltaY)), new FixedCoord((long) (startDegrees * 60000)), new FixedCoord((long) (sweepDegrees * 60000)));
              currentX = x;
              currentY = y;
              startsWithY = !startsWithY;
            }
            while (PathDecoder.HasMoreValues(parser));
          }
          else if (command == ResourceStrings.GetString(-1865009815))
          {
            do
            {
              long x8;
              long y8;
              long x9;
              long y9;
              // The pen is left at the curve end, so a following relative command offsets from
              // that point.
              parser.ReadValues(out x8, out y8, out x9, out y9);
              SizePair controlPoint = this.ToPoint(x8, y8);
              SizePair endPoint = this.ToPoint(x9, y9);
              pathData.QuadraticBezierTo(controlPoint, endPoint);
              currentX = x9;
              currentY = y9;
            }
            while (PathDecoder.HasMoreValues(parser));
          }
          else
          {
            // An unrecognized keyword ends the sequence, and a figure begun but not yet ended by
            // "e" is not yielded.
            yield break;
          }
          break;
      }
    }
  }

  /// <summary>
  /// Converts an arc given by its bounding box and its start and end points into the radii, start
  /// angle and sweep angle that ArcTo takes.
  /// </summary>
  private static void AddArc(
    GeometryPath.FigureBuilder pathData,
    long boxLeft,
    long boxTop,
    long boxRight,
    long boxBottom,
    long startX,
    long startY,
    long endX,
    long endY,
    bool clockwise)
  {
    // The flag is inverted first, so a caller's true leads to a sweep in [0, 2π) and false to one
    // in (-2π, 0].
    clockwise = !clockwise;
    long boxWidth = boxRight - boxLeft;
    long boxHeight = boxBottom - boxTop;
    // Scaling the offsets by the inverse box size makes Atan2 return each point's parametric angle
    // on the ellipse, as if the box were a square.
    double inverseWidth = 1.0 / (double) boxWidth;
    double inverseHeight = 1.0 / (double) boxHeight;
    double centerX = (double) (boxLeft + boxRight) / 2.0;
    double centerY = (double) (boxTop + boxBottom) / 2.0;
    double startOffsetX = (double) startX - centerX;
    double startOffsetY = (double) startY - centerY;
    double endOffsetX = (double) endX - centerX;
    double endOffsetY = (double) endY - centerY;
    // Radii use integer halves, so a box width of 101 gives 50.
    DrawingSize radii = new DrawingSize(boxWidth / 2L, boxHeight / 2L);
    double startAngle = PathDecoder.NormalizeAngle(System.Math.Atan2(startOffsetY * inverseHeight, startOffsetX * inverseWidth));
    double endAngle = PathDecoder.NormalizeAngle(System.Math.Atan2(endOffsetY * inverseHeight, endOffsetX * inverseWidth));
    double ellipseStartAngle = PathDecoder.ToEllipseAngle(startAngle, radii);
    double sweepAngle = PathDecoder.ToEllipseAngle(endAngle, radii) - ellipseStartAngle;
    // Forcing the sign picks the direction; a raw sweep of -π/2 becomes 3π/2 when a positive sweep
    // is required.
    if (clockwise)
    {
      if (sweepAngle > 0.0)
        sweepAngle -= 6.283185307179586;
    }
    else if (sweepAngle < 0.0)
      sweepAngle += 6.283185307179586;
    // Radians become degrees times 60000, so π/2 gives about 5400000.
    long angleDegree = (long) (ellipseStartAngle * 57.295779513082323 * 60000.0);
    long sweepAngleDegree = (long) (sweepAngle * 57.295779513082323 * 60000.0);
    pathData.ArcTo(new FixedCoord(radii.Width), new FixedCoord(radii.Height), new FixedCoord(angleDegree), new FixedCoord(sweepAngleDegree));
  }

  /// <summary>
  /// Subtracts the shape position, so with the shape at (100,50) the point (150,80) becomes
  /// (50,30).
  /// </summary>
  private SizePair ToPoint(long x, long y) => new SizePair((FixedCoord) (x - this.shapeFormat.GetPosition().X), (FixedCoord) (y - this.shapeFormat.GetPosition().Y));

  /// <summary>
  /// Turns a parametric angle into the angle of the same point as seen from the ellipse center; for
  /// radii 2 and 1, π/4 gives atan(0.5) ≈ 0.464 and 3π/4 gives atan(-0.5) + π ≈ 2.678, where π is
  /// added because Atan only returns values in (-π/2, π/2).
  /// </summary>
  private static double ToEllipseAngle(double angle, DrawingSize radiusesSum)
  {
    if (radiusesSum.Width == radiusesSum.Height)
      return angle;
    double result = System.Math.Atan((double) radiusesSum.Height / (double) radiusesSum.Width * System.Math.Tan(angle));
    if (angle > System.Math.PI / 2.0 && angle <= 4.71238898038469)
      result += System.Math.PI;
    return PathDecoder.NormalizeAngle(result);
  }

  /// <summary>
  /// Wraps the angle into [0, 2π); the remainder keeps the sign of the input, so -1.0 becomes about
  /// 5.283.
  /// </summary>
  private static double NormalizeAngle(double angle)
  {
    angle %= 6.283185307179586;
    if (angle < 0.0)
      angle = 6.283185307179586 + angle;
    return angle;
  }

  /// <summary>
  /// A group continues the current command until the input runs out or the next token starts a
  /// keyword.
  /// </summary>
  private static bool HasMoreValues(ShapeGuideParser parser) => parser.HasMore() && !parser.IsIdentifierStart();
}
