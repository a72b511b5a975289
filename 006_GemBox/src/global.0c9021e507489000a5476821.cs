/*
 * Thin adapters that build System.Numerics Matrix3x2 transforms from the program's own point
 * types. Coordinate and FloatPoint are cast to Vector2, and degree angles are converted to radians
 * through AngleConverter where needed.
 */
using System.Numerics;

internal static class MatrixFactory2
{
    public static Matrix3x2 CreateTranslation(Coordinate position)
    {
        return Matrix3x2.CreateTranslation((Vector2)position);
    }
    public static Matrix3x2 CreateScale(float scaleX, float scaleY, Coordinate center)
    {
        return Matrix3x2.CreateScale(scaleX, scaleY, (Vector2)center);
    }
    public static Matrix3x2 CreateScale(FloatPoint scales)
    {
        return Matrix3x2.CreateScale((Vector2)scales);
    }
    public static Matrix3x2 CreateScale(FloatPoint scales, Coordinate center)
    {
        return Matrix3x2.CreateScale((Vector2)scales, (Vector2)center);
    }
    /// <summary>
    /// Uniform scale about center: the center point stays fixed while every other point moves
    /// toward or away from it by the factor.
    /// </summary>
    public static Matrix3x2 CreateScale(float scale, Coordinate center)
    {
        return Matrix3x2.CreateScale(scale, (Vector2)center);
    }
    /// <summary>
    /// Degree overloads convert each angle with AngleConverter before the call. The
    /// Radians-suffixed overloads pass angles through unchanged, so calling the wrong one scales
    /// the angle by about 57 or 1/57.
    /// </summary>
    public static Matrix3x2 CreateSkew(float degreesX, float degreesY)
    {
        return Matrix3x2.CreateSkew(AngleConverter.DegreesToRadians(degreesX), AngleConverter.DegreesToRadians(degreesY));
    }
    public static Matrix3x2 CreateSkewRadians(float radiansX, float radiansY, Coordinate center)
    {
        return Matrix3x2.CreateSkew(radiansX, radiansY, (Vector2)center);
    }
    public static Matrix3x2 CreateSkew(float degreesX, float degreesY, Coordinate center)
    {
        return Matrix3x2.CreateSkew(AngleConverter.DegreesToRadians(degreesX), AngleConverter.DegreesToRadians(degreesY), (Vector2)center);
    }
    public static Matrix3x2 CreateRotation(float degrees)
    {
        return Matrix3x2.CreateRotation(AngleConverter.DegreesToRadians(degrees));
    }
    public static Matrix3x2 CreateRotationRadians(float radians, Coordinate center)
    {
        return Matrix3x2.CreateRotation(radians, (Vector2)center);
    }
    public static Matrix3x2 CreateRotation(float degrees, Coordinate center)
    {
        return Matrix3x2.CreateRotation(AngleConverter.DegreesToRadians(degrees), (Vector2)center);
    }
}
