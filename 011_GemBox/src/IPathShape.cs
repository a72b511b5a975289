/*
 * Abstracts a path shape with geometry, fill, settable stroke and opacity, and its points;
 * Transform takes a Matrix3x2 and, like Clone, returns an IPathShape.
 */
using System.Collections.Generic;
using System.Numerics;

internal interface IPathShape
{
    PathGeometry2 GetGeometry();

    FillStyle GetFill();

    StrokeStyle2 GetStroke();

    void SetStroke(StrokeStyle2 stroke);

    float GetOpacity();

    void SetOpacity(float opacity);

    IEnumerable<ChunkSource> GetPoints();

    IPathShape Transform(Matrix3x2 matrix);

    IPathShape Clone();

    void ApplyEffect(Geometry2.GeometrySink sink);
}
