/*
 * Thin wrappers over the System.Numerics Matrix3x2 factories. Argument and ScaleVector become
 * Vector2 through explicit casts. The degree overloads pass angles through AngleConverter.pmb
 * before calling the factory, which takes radians. The overloads with a center point transform
 * about that point instead of the origin.
 */
using System.Numerics;

internal static class MatrixFactory
{
    public static Matrix3x2 TranslationMatrix(Argument translation) => Matrix3x2.CreateTranslation((Vector2)translation);

    /// <summary>
    /// About center (1, 1), a 2 × 2 scale keeps (1, 1) fixed and moves (2, 1) to (3, 1).
    /// </summary>
    public static Matrix3x2 ScaleMatrix(float scaleX, float scaleY, Argument centerPoint) => Matrix3x2.CreateScale(scaleX, scaleY, (Vector2)centerPoint);

    public static Matrix3x2 ScaleMatrix(ScaleVector scales) => Matrix3x2.CreateScale((Vector2)scales);

    public static Matrix3x2 ScaleMatrix(ScaleVector scales, Argument centerPoint) => Matrix3x2.CreateScale((Vector2)scales, (Vector2)centerPoint);

    public static Matrix3x2 ScaleMatrix(float scale, Argument centerPoint) => Matrix3x2.CreateScale(scale, (Vector2)centerPoint);

    public static Matrix3x2 SkewMatrixDegrees(float degreesX, float degreesY) => Matrix3x2.CreateSkew(AngleConverter.pmb(degreesX), AngleConverter.pmb(degreesY));

    public static Matrix3x2 SkewMatrixRadians(float radiansX, float radiansY, Argument centerPoint) => Matrix3x2.CreateSkew(radiansX, radiansY, (Vector2)centerPoint);

    public static Matrix3x2 SkewMatrixDegrees(float degreesX, float degreesY, Argument centerPoint) => Matrix3x2.CreateSkew(AngleConverter.pmb(degreesX), AngleConverter.pmb(degreesY), (Vector2)centerPoint);

    public static Matrix3x2 RotationMatrixDegrees(float degrees) => Matrix3x2.CreateRotation(AngleConverter.pmb(degrees));

    public static Matrix3x2 RotationMatrixRadians(float radians, Argument centerPoint) => Matrix3x2.CreateRotation(radians, (Vector2)centerPoint);

    public static Matrix3x2 RotationMatrixDegrees(float degrees, Argument centerPoint) => Matrix3x2.CreateRotation(AngleConverter.pmb(degrees), (Vector2)centerPoint);
}
