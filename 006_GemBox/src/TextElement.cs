/*
 * Holds one positioned text run with its font image data, rectangle, baseline, escapement and two
 * matrices, and reports itself as ContentKind.Text. GetTransformedBounds combines a caller's
 * matrix with bawd() from the base, maps the rectangle's four corner points and the baseline
 * through it, and builds a TextRun5 from the axis-aligned box around those corners, the mapped
 * baseline's Y and the length of the mapped height vector. The stored _transform passes through
 * unchanged.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;

/// <exclude/>
internal sealed class TextElement : ContentElement
{
    public TextElement(string commandText, string imageHash, FontSimulation imageFormat, double imageHeight, ColorValue2 imageAmbientColor, Bounds rectangle, Vector2 baseline, DimensionSet escapement, Matrix3x2 inverseTransform, Matrix3x2 transform) : base(inverseTransform)
    {
        _text = commandText;
        _imageHash = imageHash;
        _imageFormat = imageFormat;
        _imageHeight = imageHeight;
        _imageAmbientColor = imageAmbientColor;
        _rectangle = rectangle;
        _baseline = baseline;
        _escapement = escapement;
        _transform = transform;
    }

    private readonly string _text;
    private readonly string _imageHash;
    private readonly FontSimulation _imageFormat;
    private readonly double _imageHeight;
    private readonly ColorValue2 _imageAmbientColor;
    private readonly Bounds _rectangle;
    private readonly Vector2 _baseline;
    private readonly DimensionSet _escapement;
    private readonly Matrix3x2 _transform;

    [SpecialName]
    public override ContentKind Kind()
    {
        return ContentKind.Text;
    }

    public override string GetContent()
    {
        return _text;
    }

    public TextRun5 GetTransformedBounds(Matrix3x2 matrix)
    {
        Vector2 leftTop, rightTop, rightBottom, leftBottom;
        var inverseTransform = bawd();
        // PrependMultiply changes the local copy of matrix in place, so every point below goes
        // through the combined matrix; the caller's struct is unaffected.
        MatrixExtensions.PrependMultiply(ref matrix, in inverseTransform); // combine matrices

        var rectangle = _rectangle;
        leftTop = rectangle.baip();
        var leftTop2 = MatrixExtensions.ntd(in matrix, in leftTop);

        rectangle = _rectangle;
        leftBottom = rectangle.baiq();
        leftBottom = MatrixExtensions.ntd(in matrix, in leftBottom);

        rectangle = _rectangle;
        rightTop = rectangle.bair();
        rightTop = MatrixExtensions.ntd(in matrix, in rightTop);

        rectangle = _rectangle;
        rightBottom = rectangle.bais();
        rightBottom = MatrixExtensions.ntd(in matrix, in rightBottom);

        // Min and max over all four mapped corners give an axis-aligned box even when the matrix
        // rotates or flips: corner X values 2, 8, 5 and 1 give left 1 and width 7.
        double left = System.Math.Min(System.Math.Min(leftTop2.X, leftBottom.X), System.Math.Min(rightTop.X, rightBottom.X));
        double top = System.Math.Min(System.Math.Min(leftTop2.Y, leftBottom.Y), System.Math.Min(rightTop.Y, rightBottom.Y));
        double right = System.Math.Max(System.Math.Max(leftTop2.X, leftBottom.X), System.Math.Max(rightTop.X, rightBottom.X));
        double bottom = System.Math.Max(System.Math.Max(leftTop2.Y, leftBottom.Y), System.Math.Max(rightTop.Y, rightBottom.Y));

        var boundingBox = new Bounds(left, top, right - left, bottom - top);

        // Only the Y of the mapped baseline point is kept, including any translation in the
        // matrix.
        var verticalLineScale = MatrixExtensions.ntd(in matrix, _baseline).Y;

        var unitVector = PolygonGeometry2.CreateVector(0f, _imageHeight);
        var unitVectorResult = MatrixExtensions.ntd(in matrix, in unitVector);
        rightBottom = default;
        // rightBottom is reused as the zero vector; subtracting its mapped point removes
        // translation, so a uniform scale of 2 turns an _imageHeight of 12 into 24.
        var verticalVectorScale = (unitVectorResult - MatrixExtensions.ntd(in matrix, in rightBottom)).Length();

        return new TextRun5(_text, _imageHash, _imageFormat, verticalVectorScale, _imageAmbientColor, boundingBox, verticalLineScale, _escapement, _transform);
    }
}
