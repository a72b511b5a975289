/*
 * Base for path builders that track a current position as two doubles and collect points from it.
 * AddCurrentPoint appends that position to the point list, while UpdateLastPoint only records it
 * as the last point. Reset clears the list and zeroes both the position and the last point.
 * Subclasses supply the brush, stroke, dash, miter and rotation setters.
 */
using System.Collections.Generic;
using System.Numerics;

internal abstract class PathBuilder2 {
    double currentX;
    double currentY;
    Vector2 lastPoint;
    readonly IList<Vector2> points = new List<Vector2>();
    protected PathBuilder2() {
    }
    public double GetCurrentX() {
        return this.currentX;
    }
    public void SetCurrentX(double value) {
        this.currentX = value;
    }
    public double GetCurrentY() {
        return this.currentY;
    }
    public void SetCurrentY(double value) {
        this.currentY = value;
    }
    public Vector2 GetLastPoint() {
        return this.lastPoint;
    }
    void SetLastPoint(Vector2 value) {
        this.lastPoint = value;
    }
    /// <summary>
    /// Returns the live list, so changes made by callers show up in later calls.
    /// </summary>
    public IList<Vector2> GetPoints() {
        return this.points;
    }
    public void UpdateLastPoint() {
        this.SetLastPoint(PolygonGeometry2.CreateVector(this.GetCurrentX(), this.GetCurrentY()));
    }
    public void AddCurrentPoint() {
        this.GetPoints().Add(PolygonGeometry2.CreateVector(this.GetCurrentX(), this.GetCurrentY()));
    }
    public void Reset() {
        this.GetPoints().Clear();
        this.SetLastPoint(default(Vector2));
        this.SetCurrentY(0);
        this.SetCurrentX(0);
    }
    public abstract void SetBrush(ShapeBounds value);
    public abstract void SetStrokeWidth(double value);
    public abstract void SetDashOffset(double value);
    public abstract void SetMiterLimit(double value);
    public abstract void SetRotation(double value);
}
