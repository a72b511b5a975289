/*
 * Wraps a tessellator to combine shapes with a boolean operation. DrawShape and DrawShapes feed
 * contours into the tessellator scaled up by 1000. BuildGeometry then combines them under a fill
 * rule and turns each resulting contour back into a polygon at the original scale. Contours must
 * therefore be added before BuildGeometry is called.
 */
using System;
using System.Collections.Generic;
using System.Numerics;

internal sealed class GeometryBuilder {
    /// <summary>
    /// A single tessellator is held for the builder's lifetime and accumulates contours between
    /// DrawShape calls and BuildGeometry.
    /// </summary>
    private readonly Tessellator tessellator;
    public GeometryBuilder() {
        tessellator = new Tessellator();
    }

    public Brush3[] BuildGeometry(BooleanOperation operation, FillMode2 fillMode) {
        var outerContours = new SeriesList();
        var innerContours = new SeriesList();
        // Alternate maps to even-odd, and every other fill mode maps to non-zero.
        var fillRule = fillMode == FillMode2.Alternate ? FillRule.EvenOdd : FillRule.NonZero;
        tessellator.Combine(operation, fillRule, outerContours, innerContours);
        // Sized for every contour, but contours with fewer than two points are skipped, so the
        // array is trimmed to the filled slots before returning.
        var result = new Brush3[outerContours.Count + innerContours.Count];
        var resultIndex = 0;
        // Outer contours are emitted first, then inner ones, so the result order follows that
        // split.
        for (var contourIndex = 0; contourIndex < outerContours.Count; ++contourIndex) {
            var points = outerContours[contourIndex];
            if (points.Count > 1) {
                var coordinates = new Coordinate[points.Count];
                for (var pointIndex = 0; pointIndex < points.Count; ++pointIndex) {
                    // Dividing by 1000 undoes the scaling in DrawShape; for example, a tessellator
                    // point (1500, 250) becomes (1.5, 0.25).
                    coordinates[pointIndex] = (Coordinate)(points[pointIndex] / 1000f);
                }
                result[resultIndex++] = new PolygonGeometry(coordinates);
            }
        }
        for (var contourIndex = 0; contourIndex < innerContours.Count; ++contourIndex) {
            var points = innerContours[contourIndex];
            if (points.Count > 1) {
                var coordinates = new Coordinate[points.Count];
                for (var pointIndex = 0; pointIndex < points.Count; ++pointIndex) {
                    coordinates[pointIndex] = (Coordinate)(points[pointIndex] / 1000f);
                }
                result[resultIndex++] = new PolygonGeometry(coordinates);
            }
        }
        Array.Resize(ref result, resultIndex);
        return result;
    }

    public void DrawShapes(System.Collections.Generic.IEnumerable<Brush3> shapes, PathRole role) {
        // A null sequence throws through Guard before any shape is added, while a null element is
        // caught by the next overload.
        Guard.NotNull(shapes, ResourceStrings.GetString(-1865258314));
        foreach (var shape in shapes) {
            DrawShape(shape, role);
        }
    }

    public void DrawShape(Brush3 shape, PathRole role) {
        Guard.NotNull(shape, ResourceStrings.GetString(-1865257199));
        foreach (GeometryContour contour in shape.GetContours()) {
            DrawShape(contour, role);
        }
    }

    internal void DrawShape(GeometryContour contour, PathRole role) {
        ReadOnlySpan<Coordinate> coordinates = contour.GetPoints().Span;
        var points = new PointList(coordinates.Length);
        for (var index = 0; index < coordinates.Length; ++index) {
            // Coordinates are scaled up by 1000 before tessellation, so (1.5, 0.25) becomes (1500,
            // 250); BuildGeometry divides by the same factor.
            points.Add((Vector2)coordinates[index] * 1000f);
        }
        // The last argument marks the contour as closed whenever it is not open.
        tessellator.AddContour(points, role, !contour.IsOpen());
    }
}
