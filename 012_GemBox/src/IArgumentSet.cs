/*
 * Declares a path setting set with fill, options, transform, opacity and segments; Transform and
 * Clone return IArgumentSet values, and Accept feeds a VectorPath.PathBuilder.
 */
using System.Collections.Generic;
using System.Numerics;

internal interface IArgumentSet
{
    ContourState GetFillBrush();
    LayoutOptions2 GetOptions();
    FillRule GetTransform();
    void SetTransform(FillRule value);
    float GetOpacity();
    void SetOpacity(float opacity);
    IEnumerable<IReadinessCheck> GetSegments();
    IArgumentSet Transform(Matrix3x2 matrix);
    IArgumentSet Clone();
    void Accept(VectorPath.PathBuilder builder);
}
