/*
 * Describes a drawable item with bounds, fill paint, opacity, segments and a clip path, and an
 * owner; Transform and Clone both return a Canvas, so calls can be chained.
 */
using System.Collections.Generic;
using System.Numerics;

internal interface Canvas
{
    ContourState GetOwner();
    FloatRect GetBounds();
    FillMode3 GetFillPaint();
    void SetFillPaint(FillMode3 paint);
    float GetOpacity();
    void SetOpacity(float opacity);
    IEnumerable<IToggleable> GetSegments();
    Canvas Transform(Matrix3x2 matrix);
    Canvas Clone();
    void SetClipPath(PathGeometry.PathGeometrySink clipPath);
}
