/*
 * Declares an object that can be toggled and reports its bounds and a 3×2 transform matrix.
 */
using System.Numerics;

internal interface BoundsProvider
{
    void SetEnabled(bool enabled);
    Bounds GetBounds();
    Matrix3x2 GetMatrix();
}
