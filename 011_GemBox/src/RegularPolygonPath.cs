/*
 * Builds a regular polygon's vertices by rotating a point at distance radius from the origin in
 * equal steps and adding the center, then passes them to the base type. The angle offsets the
 * first vertex, and every overload feeds the same CreatePolygon.
 */
using System;
using System.Numerics;

internal sealed class RegularPolygonPath : TransformableContent {
    public RegularPolygonPath(Metrics center, int vertices, float radius, float angle) : base(CreatePolygon(center, radius, vertices, angle)) { }

    public RegularPolygonPath(Metrics center, int vertices, float radius) : this(center, vertices, radius, 0f) { }

    public RegularPolygonPath(float centerX, float centerY, int vertices, float radius, float angle) : this(new Metrics(centerX, centerY), vertices, radius, angle) { }

    public RegularPolygonPath(float centerX, float centerY, int vertices, float radius) : this(new Metrics(centerX, centerY), vertices, radius) { }

    private static PathGeometryData CreatePolygon(Metrics center, float radius, int vertices, float angle) {
        Guard.shc(vertices, 2, StringTable.bvwc(-1060720812));
        Guard.shc(radius, 0f, StringTable.bvwc(-1060724565));

        // Before rotation, the first vertex lies on the y axis at distance radius.
        var start = new Metrics(0f, radius);
        // The step is 2π / vertices radians, so six vertices give about 1.047. The angle is in
        // radians because Matrix3x2.CreateRotation takes radians.
        float step = (float) ((2 * Math.PI) / vertices), current = angle;
        var points = new Metrics[vertices];

        for (int n = 0; n < vertices; n++) {
            var rotated = Metrics.acso(start, Matrix3x2.CreateRotation(current));
            points[n] = rotated + center;

            // The angle is accumulated as a float, so later vertices may drift slightly from exact
            // multiples of the step.
            current += step;
        }

        return new PathGeometryData(points);
    }
}
