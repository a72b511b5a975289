/*
 * Builds a 3x2 transform from an ordered list of steps, each a function from a ColorSpace3 to a
 * matrix. Prepend methods insert a step at the front, Append methods add one at the end, and each
 * method returns the same builder for chaining. BuildMatrix starts from a translation by the
 * negated pjb value of the options, multiplies the steps in list order for one space, and checks
 * the product.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Text.Json;
using MatrixStep=System.Func<ColorSpace3,System.Numerics.Matrix3x2>;
internal sealed class TransformBuilder2
{
    #region Fields of the TransformBuilder2 class
    /// <summary>
    /// Order matters: with System.Numerics row-vector products, earlier steps act on a point first.
    /// With a zero base offset, AppendTranslation of (10, 0) followed by AppendUniformScale(2)
    /// takes (1, 0) to (22, 0), while prepending the scale instead gives (12, 0).
    /// </summary>
    private readonly List<MatrixStep> steps=new List<MatrixStep>();
    #endregion
    #region Constructors of the TransformBuilder2 class
    public TransformBuilder2 ()
    { }
    #endregion
    #region Methods of the TransformBuilder2 class
    public TransformBuilder2 PrependRotationDegrees(System.Single degrees)
    {
        return PrependRotationRadians(AngleConverter.bjme(degrees));}
    public TransformBuilder2 PrependRotationRadians(System.Single radians)
    {
        // The matrix for this step is computed per space by MatrixChecks.axhy when BuildMatrix
        // runs, so it is not checked when added.
        return PrependStep(space => MatrixChecks.axhy(radians,space));}
    public TransformBuilder2 PrependRotationDegreesAround(System.Single degrees,Vector2 center)
    {
        return PrependRotationRadiansAround(AngleConverter.bjme(degrees),center);}
    public TransformBuilder2 PrependRotationRadiansAround(System.Single radians,Vector2 center)
    {
        // Rotation about a given point does not depend on the space, so it is built now and
        // checked at once through PrependMatrix.
        return PrependMatrix(Matrix3x2.CreateRotation(radians,center));}

    public TransformBuilder2 AppendRotationDegrees(System.Single degrees)
    {
        return AppendRotationRadians(AngleConverter.bjme(degrees));}
    public TransformBuilder2 AppendRotationRadians(System.Single radians)
    {
        return AppendStep(space => MatrixChecks.axhy(radians,space));}
    public TransformBuilder2 AppendRotationDegreesAround(System.Single degrees,Vector2 center)
    {
        return AppendRotationRadiansAround(AngleConverter.bjme(degrees),center);}
    public TransformBuilder2 AppendRotationRadiansAround(System.Single radians,Vector2 center)
    {
        return AppendMatrix(Matrix3x2.CreateRotation(radians,center));}

    public TransformBuilder2 PrependUniformScale(System.Single scale)
    {
        return PrependMatrix(Matrix3x2.CreateScale(scale));}
    public TransformBuilder2 PrependScale(PageSize2 size)
    {
        return PrependScale((Vector2)size);}
    public TransformBuilder2 PrependScale(Vector2 scales)
    {
        return PrependMatrix(Matrix3x2.CreateScale(scales));}

    public TransformBuilder2 AppendUniformScale(System.Single scale)
    {
        return AppendMatrix(Matrix3x2.CreateScale(scale));}
    public TransformBuilder2 AppendScale(PageSize2 size)
    {
        return AppendScale((Vector2)size);}
    public TransformBuilder2 AppendScale(Vector2 scales)
    {
        return AppendMatrix(Matrix3x2.CreateScale(scales));}

    public TransformBuilder2 PrependTranslationXY(System.Single x,System.Single y)
    {
        // Translation and skew by x and y are also computed by MatrixChecks for the space when
        // BuildMatrix runs.
        return PrependStep(space => MatrixChecks.axhz(x,y,space));}
    public TransformBuilder2 PrependSkewXY(System.Single x,System.Single y)
    {
        return PrependStep(space => MatrixChecks.axia(x,y,space));}
    public TransformBuilder2 PrependSkew(System.Single degreesX,System.Single degreesY,Vector2 center)
    {
        return PrependSkewAround(AngleConverter.bjme(degreesX),AngleConverter.bjme(degreesY),center);}
    public TransformBuilder2 PrependSkewAround(System.Single radiansX,System.Single radiansY,Vector2 center)
    {
        return PrependMatrix(Matrix3x2.CreateSkew(radiansX,radiansY,center));}

    public TransformBuilder2 AppendTranslationXY(System.Single x,System.Single y)
    {
        return AppendStep(space => MatrixChecks.axhz(x,y,space));}
    public TransformBuilder2 AppendSkewXY(System.Single x,System.Single y)
    {
        return AppendStep(space => MatrixChecks.axia(x,y,space));}
    public TransformBuilder2 AppendSkew(System.Single degreesX,System.Single degreesY,Vector2 center)
    {
        return AppendSkewAround(AngleConverter.bjme(degreesX),AngleConverter.bjme(degreesY),center);}
    public TransformBuilder2 AppendSkewAround(System.Single radiansX,System.Single radiansY,Vector2 center)
    {
        return AppendMatrix(Matrix3x2.CreateSkew(radiansX,radiansY,center));}
    public TransformBuilder2 PrependTranslation(FloatPoint2 offset)
    {
        return PrependTranslation((Vector2)offset);}
    public TransformBuilder2 PrependTranslation(Vector2 offset)
    {
        return PrependMatrix(Matrix3x2.CreateTranslation(offset));}
    public TransformBuilder2 AppendTranslation(FloatPoint2 offset)
    {
        return AppendTranslation((Vector2)offset);}
    public TransformBuilder2 AppendTranslation(Vector2 offset)
    {
        return AppendMatrix(Matrix3x2.CreateTranslation(offset));}
    public TransformBuilder2 PrependMatrix(Matrix3x2 matrix)
    {
        // The lambda captures this value, so the step returns the matrix as it was when added;
        // ValidateMatrix throws here rather than at build time.
        Matrix3x2 copy=matrix;
        ValidateMatrix(copy);
        return PrependStep(space => copy);}
    public TransformBuilder2 AppendMatrix(Matrix3x2 matrix)
    {
        ValidateMatrix(matrix);
        return AppendStep(space => matrix);}
    public Matrix3x2 BuildMatrix(ColorSpace3 space)
    {
        // Uses IntPoint.Empty for the point part of the options.
        return BuildMatrix(new ProcessingOptions(IntPoint.Empty,space));}
    public Matrix3x2 BuildMatrix(ProcessingOptions options)
    {
        // Both option values are checked against 0 through Guard2 before anything is built, with
        // the same message for each.
        Guard2.RequireLessThanOrEqual(options.pix(),0,ResourceStrings.ResolveString(1898407070));
        Guard2.RequireLessThanOrEqual(options.piz(),0,ResourceStrings.ResolveString(1898407070));
        Matrix3x2 result=Matrix3x2.CreateTranslation(-options.pjb());
        ColorSpace3 space=options.pjd();
        foreach(var step in steps)
            result*=step(space);
        // The product is checked again even when each fixed step passed, which also covers the
        // steps computed per space.
        ValidateMatrix(result);
        return result;}
    private static void ValidateMatrix(Matrix3x2 matrix)
    {
        if(MatrixChecks.axht(matrix))
        {
            throw new DecodeException(ResourceStrings.ResolveString(1898407044));}}
    private TransformBuilder2 PrependStep(MatrixStep step)
    {
        // Inserting at index 0 puts the newest prepended step first, so two prepends act in
        // reverse call order.
        steps.Insert(0,step);
        return this;}
    private TransformBuilder2 AppendStep(MatrixStep step)
    {
        steps.Add(step);
        return this;}
    #endregion
}
