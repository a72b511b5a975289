/*
 * Draws a marker centered on a point. DrawMarker builds one pen from the marker's border and
 * height, picks a routine by symbol, and passes it the center, pen, brush, marker size and half
 * that size. Each routine builds a PathGeometry through a sink and draws it with context.DrawPath.
 * Plus, Star and X first draw a filled square with a default pen whenever the brush's borj check
 * is false, then add their line segments on top.
 */
using System;
using System.Numerics;

#nullable enable

#region Disable warnings

#pragma warning disable 1591 // Comment for missing XML comment.
#pragma warning disable 8618 // Comment for uninitialized property
#pragma warning disable 8625 // Comment for mixed with shadowing
#pragma warning disable 8632 // Comment for possible extra annotation

#endregion

internal static class MarkerRenderer
{
    internal static void DrawMarker(DrawingContext2 context, Vector2 centerPoint, MarkerStyle marker)
    {
        if (marker.symbol == MarkerSymbol.None) return;

        // Outline uses the marker's border and height values with flat caps, miter joins and a miter
        // limit of 10.
        Pen lineProperties = new Pen(marker.border, marker.height, LineCap3.Flat, LineJoin.Miter, 10d, default(DashPattern));
        Brush3 fillStyle = marker.ckwe;
        // When both the brush's borj check and the pen's clek check hold, the marker is skipped
        // before any geometry is built.
        if (fillStyle.borj() && lineProperties.clek()) return;

        MarkerSymbol type = marker.symbol;
        MarkerDrawer method;

        switch (type)
        {
            case MarkerSymbol.Circle: method = DrawCircle; break;
            case MarkerSymbol.Dash: method = DrawDash; break;
            case MarkerSymbol.Diamond: method = DrawDiamond; break;
            case MarkerSymbol.Dot: method = DrawDot; break;
            case MarkerSymbol.Plus: method = DrawPlus; break;
            case MarkerSymbol.Square: method = DrawSquare; break;
            case MarkerSymbol.Star: method = DrawStar; break;
            case MarkerSymbol.Triangle: method = DrawTriangle; break;
            case MarkerSymbol.X: method = DrawX; break;
            // Any symbol not listed above falls back to a square.
            default: method = DrawSquare; break;
        }

        // side is the full marker size and side_2 is half of it. For example, a size of 8 gives
        // side_2 = 4, so shapes reach 4 units from the center in each direction.
        float side = (float) marker.ckwa, side_2 = (side / 2f);
        method(context, centerPoint, lineProperties, fillStyle, side, side_2);
    }

    // Circle
    private static void DrawCircle(DrawingContext2 context, Vector2 point, Pen lineProperties, Brush3 fillStyle,
            float side, float side_2)
    {
        PathGeometry.PathGeometrySink sink = new PathGeometry().dcas();
        // The circle is built from the center and side_2 in a single dcge call.
        sink.dcge(point, side_2, true, true);
        PathGeometry path = sink.__n10ba31cc23855a3fc2781c4e();

        context.DrawPath(fillStyle, lineProperties, path);
    }

    // Dash
    private static void DrawDash(DrawingContext2 context, Vector2 point, Pen lineProperties, Brush3 fillStyle,
            float side, float side_2)
    {
        PathGeometry.PathGeometrySink sink = new PathGeometry().dcas();
        // The bar is side wide and extends side_2 / 5 above and below the center. For example,
        // side 10 gives a 10 by 2 rectangle.
        float side_5 = side_2 / 5f;
        float x1 = point.X - side_2, x2 = point.X + side_2;
        float y1 = point.Y - side_5, y2 = point.Y + side_5;

        sink.__nc377981d8f7d8cf31df408b6(new Vector2(x1, y1), true, false)
            .__n8dea91b788e5e477db8037e0(new Vector2(x2, y1), true, false)
            .__n8dea91b788e5e477db8037e0(new Vector2(x2, y2), true, false)
            .__n8dea91b788e5e477db8037e0(new Vector2(x1, y2), true, false)
            .__nd45039ac6ac6e42d4ab3f0c2();
        PathGeometry path = sink.__n10ba31cc23855a3fc2781c4e();

        context.DrawPath(fillStyle, lineProperties, path);
    }


    // Diamond
    private static void DrawDiamond(DrawingContext2 context, Vector2 point, Pen lineProperties, Brush3 fillStyle,
            float side, float side_2)
    {
        PathGeometry.PathGeometrySink sink = new PathGeometry().dcas();
        // Corners run right, top, left, bottom, each side_2 from the center. The diagonals are
        // therefore side long, and the path is closed after the fourth point.
        sink.__nc377981d8f7d8cf31df408b6(new Vector2(point.X + side_2, point.Y), true, false)
            .__n8dea91b788e5e477db8037e0(new Vector2(point.X, point.Y - side_2), true, false)
            .__n8dea91b788e5e477db8037e0(new Vector2(point.X - side_2, point.Y), true, false)
            .__n8dea91b788e5e477db8037e0(new Vector2(point.X, point.Y + side_2), true, false)
            .__nd45039ac6ac6e42d4ab3f0c2();
        PathGeometry path = sink.__n10ba31cc23855a3fc2781c4e();

        context.DrawPath(fillStyle, lineProperties, path);
    }


    // Dot
    private static void DrawDot(DrawingContext2 context, Vector2 point, Pen lineProperties, Brush3 fillStyle,
            float side, float side_2)
    {
        PathGeometry.PathGeometrySink sink = new PathGeometry().dcas();
        float side_5 = side_2 / 5f;
        // This has the same height as the dash, but x starts at the center and ends side_2 to the
        // right, so only the right half of the dash's area is covered. For example, side 10 spans
        // X to X + 5.
        float x1 = point.X, x2 = point.X + side_2;
        float y1 = point.Y - side_5, y2 = point.Y + side_5;

        sink.__nc377981d8f7d8cf31df408b6(new Vector2(x1, y1), true, false)
            .__n8dea91b788e5e477db8037e0(new Vector2(x2, y1), true, false)
            .__n8dea91b788e5e477db8037e0(new Vector2(x2, y2), true, false)
            .__n8dea91b788e5e477db8037e0(new Vector2(x1, y2), true, false)
            .__nd45039ac6ac6e42d4ab3f0c2();
        PathGeometry path = sink.__n10ba31cc23855a3fc2781c4e();

        context.DrawPath(fillStyle, lineProperties, path);
    }


    // Plus
    private static void DrawPlus(DrawingContext2 context, Vector2 point, Pen lineProperties, Brush3 fillStyle,
            float side, float side_2)
    {
        // The square fill comes first so the cross strokes are drawn over it.
        if (!fillStyle.borj())
        { DrawSquare(context, point, default(Pen), fillStyle, side, side_2); }

        PathGeometry.PathGeometrySink sink = new PathGeometry().dcas();
        // Two segments, vertical then horizontal, each side long and passing through the center.
        sink.__nc377981d8f7d8cf31df408b6(new Vector2(point.X, point.Y - side_2), false, false)
            .__n8dea91b788e5e477db8037e0(new Vector2(point.X, point.Y + side_2), true, false)
            .__nc377981d8f7d8cf31df408b6(new Vector2(point.X - side_2, point.Y), true, false)
            .__n8dea91b788e5e477db8037e0(new Vector2(point.X + side_2, point.Y), true, false);
        PathGeometry path = sink.__n10ba31cc23855a3fc2781c4e();

        // Brush3.EmptyColor is passed rather than fillStyle, so any fill reaches this marker only
        // through the square drawn above.
        context.DrawPath(Brush3.EmptyColor, lineProperties, path);
    }


    // Square
    private static void DrawSquare(DrawingContext2 context, Vector2 point, Pen lineProperties, Brush3 fillStyle,
            float side, float side_2)
    {
        PathGeometry.PathGeometrySink sink = new PathGeometry().dcas();
        // The rectangle is given by its top-left corner and size. For example, center (10, 10)
        // with side 8 gives (6, 6, 8, 8).
        sink.__n8def8732e93f2d9765824219(new ClipRegion((double)(point.X - side_2), (double)(point.Y - side_2), (double)side, (double)side), true, true);
        PathGeometry path = sink.__n10ba31cc23855a3fc2781c4e();
        context.DrawPath(fillStyle, lineProperties, path);
    }


    // Star
    private static void DrawStar(DrawingContext2 context, Vector2 point, Pen lineProperties, Brush3 fillStyle,
            float side, float side_2)
    {
        if (!fillStyle.borj())
        { DrawSquare(context, point, default(Pen), fillStyle, side, side_2); }

        PathGeometry.PathGeometrySink sink = new PathGeometry().dcas();
        // Three segments through the center form six spokes: one vertical and two diagonals
        // between opposite corners of the side by side box. Unlike Plus and X, this routine passes
        // fillStyle to DrawPath.
        sink.__nc377981d8f7d8cf31df408b6(new Vector2(point.X, point.Y - side_2), true, false)
            .__n8dea91b788e5e477db8037e0(new Vector2(point.X, point.Y + side_2), true, false)
            .__nc377981d8f7d8cf31df408b6(new Vector2(point.X - side_2, point.Y - side_2), true, false)
            .__n8dea91b788e5e477db8037e0(new Vector2(point.X + side_2, point.Y + side_2), true, false)
            .__nc377981d8f7d8cf31df408b6(new Vector2(point.X - side_2, point.Y + side_2), true, false)
            .__n8dea91b788e5e477db8037e0(new Vector2(point.X + side_2, point.Y - side_2), true, false);
        PathGeometry path = sink.__n10ba31cc23855a3fc2781c4e();

        context.DrawPath(fillStyle, lineProperties, path);
    }


    // Triangle
    private static void DrawTriangle(DrawingContext2 context, Vector2 point, Pen lineProperties, Brush3 fillStyle,
            float side, float side_2)
    {
        PathGeometry.PathGeometrySink sink = new PathGeometry().dcas();
        // The apex sits side_2 above the center and the base side_2 below, so the height is side.
        // A half-base of side / √3 makes the triangle equilateral; for example, side 6 gives a
        // base about 6.93 wide.
        float side1 = side / (float) Math.Sqrt(3.0d);
        float yy = point.Y + side_2;

        sink.__nc377981d8f7d8cf31df408b6(new Vector2(point.X, point.Y - side_2), true, false)
            .__n8dea91b788e5e477db8037e0(new Vector2(point.X + side1, yy), true, false)
            .__n8dea91b788e5e477db8037e0(new Vector2(point.X - side1, yy), true, false)
            .__nd45039ac6ac6e42d4ab3f0c2();
        PathGeometry path = sink.__n10ba31cc23855a3fc2781c4e();

        context.DrawPath(fillStyle, lineProperties, path);
    }


    // X
    private static void DrawX(DrawingContext2 context, Vector2 point, Pen lineProperties, Brush3 fillStyle, float side,
            float side_2)
    {
        if (!fillStyle.borj())
        { DrawSquare(context, point, default(Pen), fillStyle, side, side_2); }

        PathGeometry.PathGeometrySink sink = new PathGeometry().dcas();
        // Both diagonals of the side by side box are drawn with Brush3.EmptyColor, as in Plus, so
        // only the optional square carries the fill.
        sink.__nc377981d8f7d8cf31df408b6(new Vector2(point.X - side_2, point.Y - side_2), true, false)
            .__n8dea91b788e5e477db8037e0(new Vector2(point.X + side_2, point.Y + side_2), true, false)
            .__nc377981d8f7d8cf31df408b6(new Vector2(point.X - side_2, point.Y + side_2), true, false)
            .__n8dea91b788e5e477db8037e0(new Vector2(point.X + side_2, point.Y - side_2), true, false);
        PathGeometry path = sink.__n10ba31cc23855a3fc2781c4e();

        context.DrawPath(Brush3.EmptyColor, lineProperties, path);
    }


    /// <summary>
    /// Every shape routine shares this one signature, so the switch in DrawMarker can pick one and
    /// call it once.
    /// </summary>
    private delegate void MarkerDrawer(
        DrawingContext2 context,
        Vector2 centerPoint,
        Pen lineProperties,
        Brush3 fillStyle,
        float side,
        float side_2);

}
