/*
 * Extension methods compose, decompose and apply 2D affine Matrix3x2 transforms, compute the
 * axis-aligned bounds of a transformed rectangle, and convert matrices and points between
 * System.Numerics, System.Drawing, SkiaSharp and WPF types. Alongside them are an indexed view
 * that reads a data buffer through an index buffer, a palette-backed raster source that copies
 * tiles out of per-entry pixel rows, a format descriptor, an encoder that holds three optional
 * settings and hands its work to a bitmap-to-stream saver, and a forward-only stream that consumes
 * a zlib header and decompresses the rest with DeflateStream. TransformInPlace sends a rectangle
 * either to the corner-bounding path for sheared matrices or to scale-then-translate. The zlib
 * stream must be built on a stream positioned at the header.
 */
#pragma warning disable

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.IO.Compression;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using SkiaSharp;

// ##### GEOMETRYEXTENSIONS START #####
internal static class GeometryExtensions
{
    // ##### VECTOREXTENSIONS START #####

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static void UpdateBounds(in Vector2 point, ref float minX, ref float minY, ref float maxX, ref float maxY)
    {
        // The else-if is valid only because callers start with min equal to max for each axis.
        // After that, a coordinate below the minimum cannot also exceed the maximum, so each axis
        // needs at most one update per point.
        if (point.X < minX)
            minX = point.X;

        else if (point.X > maxX)
            maxX = point.X;

        if (point.Y < minY)
            minY = point.Y;

        else if (point.Y > maxY)
            maxY = point.Y;
    }

    /// <summary>
    /// Handles a matrix with no shear. X and Y are scaled in place. A negative factor flips the
    /// rectangle, so the negative scaled extent is moved into the origin and made positive. For
    /// example, X=1, Width=2, M11=-1 gives X=-1, then X=-3, Width=2, which covers the mirrored span
    /// from -3 to -1.
    /// </summary>
    private static void ScaleTransform(this in Matrix3x2 transform, ref Bounds rect)
    {
        rect.X *= transform.M11;
        rect.Y *= transform.M22;

        double width = rect.Width;
        double height = rect.Height;
        width *= transform.M11;
        height *= transform.M22;

        // Without this step a mirrored rectangle would keep a negative width, and Left/Right would
        // swap meaning for later code.
        if (width < 0)
        {
            rect.X += width;
            width = -width;
        }

        if (height < 0)
        {
            rect.Y += height;
            height = -height;
        }

        rect.Width = width;
        rect.Height = height;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static void TranslateTransform(this in Matrix3x2 transform, ref Bounds rect)
    {
        // Only M31/M32 are added here. Any scaling has already been applied by ScaleTransform,
        // which matches Matrix3x2's row-vector form x' = x*M11 + M31.
        rect.X += transform.M31;
        rect.Y += transform.M32;
    }

    /// <summary>
    /// Used when the matrix has shear or rotation. A transformed rectangle is no longer
    /// axis-aligned, so all four corners are mapped with the full matrix, translation included, and
    /// the result is their bounding box. The rectangle can only grow or stay the same size.
    /// </summary>
    private static void TransformRotateOrSkewTransform(this in Matrix3x2 transform, ref Bounds rect)
    {
        float x0 = (float) rect.Left;
        float y0 = (float) rect.Top;
        float x1 = (float) rect.Right;
        float y1 = (float) rect.Bottom;

        Vector2 leftTop = Vector2.Transform(new Vector2(x0, y0), transform);
        Vector2 rightTop = Vector2.Transform(new Vector2(x1, y0), transform);
        Vector2 leftBottom = Vector2.Transform(new Vector2(x0, y1), transform);
        Vector2 rightBottom = Vector2.Transform(new Vector2(x1, y1), transform);

        // Seeds both the minimum and the maximum with the first mapped corner. This is the
        // starting state that UpdateBounds needs for its else-if logic.
        x0 = x1 = leftTop.X;
        y0 = y1 = leftTop.Y;

        UpdateBounds(rightTop, ref x0, ref y0, ref x1, ref y1);
        UpdateBounds(leftBottom, ref x0, ref y0, ref x1, ref y1);
        UpdateBounds(rightBottom, ref x0, ref y0, ref x1, ref y1);

        rect.X = x0;
        rect.Y = y0;
        rect.Width = x1 - x0;
        rect.Height = y1 - y0;
    }

    /// <summary>
    /// Same flip-and-normalise logic as the Bounds overload, but it works in float throughout
    /// because this rectangle stores float fields.
    /// </summary>
    private static void ScaleTransform(this in Matrix3x2 transform, ref LayoutOptions2 rect)
    {
        rect.X *= transform.M11;
        rect.Y *= transform.M22;

        float width = rect.Width;
        float height = rect.Height;
        width *= transform.M11;
        height *= transform.M22;

        if (width < 0)
        {
            rect.X += width;
            width = -width;
        }

        if (height < 0)
        {
            rect.Y += height;
            height = -height;
        }

        rect.Width = width;
        rect.Height = height;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static void TranslateTransform(this in Matrix3x2 transform, ref LayoutOptions2 rect)
    {
        rect.X += transform.M31;
        rect.Y += transform.M32;
    }

    /// <summary>
    /// Same corner-bounding approach as the Bounds overload, reading the float edges directly
    /// without casts.
    /// </summary>
    private static void TransformRotateOrSkewTransform(this in Matrix3x2 transform, ref LayoutOptions2 rect)
    {
        float x0 = rect.Left;
        float y0 = rect.Top;
        float x1 = rect.Right;
        float y1 = rect.Bottom;

        Vector2 leftTop = Vector2.Transform(new Vector2(x0, y0), transform);
        Vector2 rightTop = Vector2.Transform(new Vector2(x1, y0), transform);
        Vector2 leftBottom = Vector2.Transform(new Vector2(x0, y1), transform);
        Vector2 rightBottom = Vector2.Transform(new Vector2(x1, y1), transform);

        x0 = x1 = leftTop.X;
        y0 = y1 = leftTop.Y;

        UpdateBounds(rightTop, ref x0, ref y0, ref x1, ref y1);
        UpdateBounds(leftBottom, ref x0, ref y0, ref x1, ref y1);
        UpdateBounds(rightBottom, ref x0, ref y0, ref x1, ref y1);

        rect.X = x0;
        rect.Y = y0;
        rect.Width = x1 - x0;
        rect.Height = y1 - y0;
    }

    // ##### VECTOREXTENSIONS END #####

    // ##### MATRIXEXTENSIONS START #####
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void Append(this ref Matrix3x2 matrix, in Matrix3x2 value)
    {
        // Matrix3x2 multiplies row vectors, so matrix * value applies the existing transform first
        // and value second. Appending therefore adds value as the last step.
        matrix = matrix * value;
    }

    /// <summary>
    /// Splits the linear part into per-axis scale, a rotation in degrees, and a leftover skew
    /// matrix. Translation is copied straight from the matrix. The method always returns true.
    /// Worked example, a 90° rotation M11=0, M12=1, M21=-1, M22=0: scale=(1,1), the determinant is
    /// 1, so no flip; rotation=atan2(1,0)=π/2, which becomes 90; the product below gives
    /// skew=identity.
    /// </summary>
    public static bool Decompose(this in Matrix3x2 matrix, out Vector2 translation, out Vector2 scale, out float rotation, out Matrix3x2 skew)
    {
        float numArray0 = matrix.M11, numArray1 = matrix.M12;
        float numArray2 = matrix.M21, numArray3 = matrix.M22;

        translation = matrix.Translation;
        scale = new Vector2(MathF.Sqrt((numArray0 * numArray0) + (numArray1 * numArray1)), MathF.Sqrt((numArray2 * numArray2) + (numArray3 * numArray3)));

        // A negative determinant means the matrix mirrors. Only one axis scale is negated: X when
        // M11 < M22, otherwise Y.
        if (((numArray0 * numArray3) - (numArray1 * numArray2)) < 0f)
        {
            if (numArray0 < numArray3)
                scale = new Vector2(-scale.X, scale.Y);
            else
                scale = new Vector2(scale.X, -scale.Y);
        }

        // Divides each row by its length so that only direction is left. A zero-length row is left
        // as is, which avoids a division by zero.
        if (scale.X != 0f)
        {
            numArray0 *= 1f / scale.X;
            numArray1 *= 1f / scale.X;
        }

        if (scale.Y != 0f)
        {
            numArray2 *= 1f / scale.Y;
            numArray3 *= 1f / scale.Y;
        }

        // The rotation angle comes from the normalised first row (cos, sin). A zero angle skips
        // the product, and the normalised rows become the skew directly.
        rotation = MathF.Atan2(numArray1, numArray0);
        if (rotation != 0f)
        {
            // numArray6/numArray4 hold cos and -sin of the angle. numArray7..10 keep copies of the
            // normalised rows, because numArray0..3 are overwritten while the product is still
            // being computed.
            var numArray4 = -numArray1;
            var numArray6 = numArray0;

            var numArray7 = numArray0;
            var numArray8 = numArray1;
            var numArray9 = numArray2;
            var numArray10 = numArray3;

            numArray0 = numArray6 * numArray7 + numArray4 * numArray9;
            numArray1 = numArray6 * numArray8 + numArray4 * numArray10;
            numArray2 = -numArray4 * numArray7 + numArray6 * numArray9;
            numArray3 = -numArray4 * numArray8 + numArray6 * numArray10;
        }

        skew = new Matrix3x2(numArray0, numArray1, numArray2, numArray3, 0f, 0f);
        // Converts the Atan2 result from radians to degrees (180/π).
        rotation *= 57.295776f;

        return true;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void Invert(this ref Matrix3x2 matrix)
    {
        Matrix3x2.Invert(matrix, out matrix);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsTranslatedScale(this in Matrix3x2 matrix)
    {
        // True only when the scale is not 1 on at least one axis, there is no shear, and the
        // translation is nonzero. A pure scale with no offset, or a pure translation, returns
        // false.
        return (matrix.M11 != 1 || matrix.M22 != 1) && (matrix.M12 == 0 && matrix.M21 == 0) && (matrix.M31 != 0 || matrix.M32 != 0);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void Prepend(this ref Matrix3x2 matrix, in Matrix3x2 value)
    {
        // Puts value before the existing transform, so points go through value first and then the
        // old matrix.
        matrix = value * matrix;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void Scale(this ref Matrix3x2 matrix, double value) => Scale(ref matrix, (float) value);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void Scale(this ref Matrix3x2 matrix, float value)
    {
        matrix.Append(Matrix3x2.CreateScale(value));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void ScaleAbout(this ref Matrix3x2 matrix, double value, double x, double y) => ScaleAbout(ref matrix, (float) value, (float) x, (float) y);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void ScaleAbout(this ref Matrix3x2 matrix, float value, float x, float y)
    {
        // Prepended, so the scaling about (x, y) acts on points before any transform already in
        // the matrix.
        matrix.Prepend(Matrix3x2.CreateScale(value, new Vector2(x, y)));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void Rotate(this ref Matrix3x2 matrix, double theta) => Rotate(ref matrix, (float) theta);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void Rotate(this ref Matrix3x2 matrix, float theta)
    {
        // Rotation about the origin is prepended, while Skew and Scale append. The order in which
        // callers combine these calls therefore changes the result.
        matrix.Prepend(VectorFactory.CreateRotation(theta, 0f, 0f));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void Skew(this ref Matrix3x2 matrix, double skewX, double skewY)
    {
        matrix.Append(VectorFactory.CreateSkew(skewX, skewY));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void Skew(this ref Matrix3x2 matrix, float skewX, float skewY)
    {
        matrix.Append(VectorFactory.CreateSkew(skewX, skewY));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void PrependSkew(this ref Matrix3x2 matrix, double skewX, double skewY)
    {
        matrix.Prepend(VectorFactory.CreateSkew(skewX, skewY));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void PrependSkew(this ref Matrix3x2 matrix, float skewX, float skewY)
    {
        matrix.Prepend(VectorFactory.CreateSkew(skewX, skewY));
    }

    public static string FormatMatrix(this in Matrix3x2 matrix, string format, IFormatProvider provider)
    {
        if (matrix.IsIdentity)
            return "Identity";

        // The separator comes from the provider, so the six numbers are split by the culture's
        // list separator and a space.
        string sep = StringUtilities.GetListSeparator(provider).ToString() + " ";

        // Emits the elements in row order M11, M12, M21, M22, M31, M32, wrapped in a prefix and
        // suffix taken from StringResources.
        return StringResources.GetString(1104310667) + matrix.M11.ToString(format, provider) + sep + matrix.M12.ToString(format, provider) + sep +
            matrix.M21.ToString(format, provider) + sep + matrix.M22.ToString(format, provider) + sep +
            matrix.M31.ToString(format, provider) + sep + matrix.M32.ToString(format, provider) + StringResources.GetString(1104321299);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector2 TransformPoint(this in Matrix3x2 matrix, in Vector2 point)
    {
        return Vector2.Transform(point, matrix);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void TransformPoints(this in Matrix3x2 matrix, Vector2[] points)
    {
        // A null array is a no-op. Otherwise each element is overwritten in place through a ref,
        // so the caller's array is changed.
        if (points != null)
        {
            for (int i = 0; i < points.Length; ++i)
            {
                ref Vector2 point = ref points[i];
                point = TransformPoint(matrix, point);
            }
        }
    }

    public static void TransformInPlace(this in Matrix3x2 matrix, ref Bounds rect)
    {
        // The identity leaves the rectangle unchanged, so no arithmetic is needed.
        if (matrix.IsIdentity) return;

        // This assumes the matrix has the following form: http://www.w3.org/TR/2000/WD-SVG-20000929/coords.html#TransformMatrixDefined
        //     |m11 m12 0|
        // M = |m21 m22 0|
        //     |dx  dy  1|

        if (matrix.M12 != 0 || matrix.M21 != 0)
        {
            //  We have X/Y shear components and must compute the bounding box of the transformed rectangle.
            TransformRotateOrSkewTransform(in matrix, ref rect);
            return;
        }

        // Scaling must run before translation. Running them the other way would scale the offset
        // as well, for example X=1 with M11=2 and M31=5 must give 7, not 12.
        if (matrix.M11 != 1 || matrix.M22 != 1)
            ScaleTransform(in matrix, ref rect);

        // A pure translation with unit scale reaches only this step.
        if (matrix.M31 != 0 || matrix.M32 != 0)
            TranslateTransform(in matrix, ref rect);
    }

    public static void TransformInPlace(this in Matrix3x2 matrix, ref LayoutOptions2 rect)
    {
        if (matrix.IsIdentity) return;

        // This assumes the matrix has the following form: http://www.w3.org/TR/2000/WD-SVG-20000929/coords.html#TransformMatrixDefined
        //     |m11 m12 0|
        // M = |m21 m22 0|
        //     |dx  dy  1|

        if (matrix.M12 != 0 || matrix.M21 != 0)
        {
            //  We have X/Y shear components and must compute the bounding box of the transformed rectangle.
            TransformRotateOrSkewTransform(in matrix, ref rect);
            return;
        }

        if (matrix.M11 != 1 || matrix.M22 != 1)
            ScaleTransform(in matrix, ref rect);

        if (matrix.M31 != 0 || matrix.M32 != 0)
            TranslateTransform(in matrix, ref rect);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void OffsetTranslation(this ref Matrix3x2 matrix, double offsetX, double offsetY) => OffsetTranslation(ref matrix, (float) offsetX, (float) offsetY);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void OffsetTranslation(this ref Matrix3x2 matrix, float offsetX, float offsetY)
    {
        // Equivalent to append the current Matrix with a translate Matrix.
        matrix.M31 += offsetX;
        // With the last column fixed at (0,0,1), multiplying by a pure translation on the right
        // changes only the translation row, so adding the offsets directly gives the same matrix
        // without a full multiply.
        matrix.M32 += offsetY;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void PrependTranslation(this ref Matrix3x2 matrix, double offsetX, double offsetY)
    {
        matrix.Prepend(VectorFactory.CreateTranslation(offsetX, offsetY));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void PrependTranslation(this ref Matrix3x2 matrix, float offsetX, float offsetY)
    {
        matrix.Prepend(VectorFactory.CreateTranslation(offsetX, offsetY));
    }

    // Convert transform matrix of the Image to the Matrix of Graphics.
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Matrix ToDrawingMatrix(this in Matrix3x2 matrix)
    {
        // The returned System.Drawing.Drawing2D.Matrix is IDisposable, and the caller owns its
        // disposal. The six values keep the same row-vector order as GDI+ (m11, m12, m21, m22, dx,
        // dy).
        return new Matrix(matrix.M11, matrix.M12,
                          matrix.M21, matrix.M22,
                          matrix.M31, matrix.M32);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Matrix3x2 FromDrawingMatrix(this Matrix matrix)
        => new Matrix3x2(matrix.Elements[0], matrix.Elements[1],
                         matrix.Elements[2], matrix.Elements[3],
                         matrix.Elements[4], matrix.Elements[5]);

    /// <summary>
    /// SkiaSharp names the elements for column vectors, so SkewY maps to M12 and SkewX to M21.
    /// Perspective terms are dropped because Matrix3x2 cannot hold them.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Matrix3x2 FromSKMatrix(in this SKMatrix matrix) =>
        new Matrix3x2(matrix.ScaleX, matrix.SkewY,
                      matrix.SkewX, matrix.ScaleY,
                      matrix.TransX, matrix.TransY);

    /// <summary>
    /// Persp2 = 1 with zero Persp0/Persp1 makes the Skia matrix purely affine, matching the source
    /// matrix.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static SKMatrix ToSKMatrix(in this Matrix3x2 matrix) => new SKMatrix
    {
        ScaleX = matrix.M11,
        SkewX = matrix.M21,
        TransX = matrix.M31,
        SkewY = matrix.M12,
        ScaleY = matrix.M22,
        TransY = matrix.M32,
        Persp0 = 0,
        Persp1 = 0,
        Persp2 = 1.0f,
    };

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Matrix3x2 FromWpfMatrix(in this System.Windows.Media.Matrix matrix)
        => VectorFactory.CreateMatrix(matrix.M11, matrix.M12,
                                      matrix.M21, matrix.M22,
                                      matrix.OffsetX, matrix.OffsetY);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Matrix3x2 FromWpfTransform(this System.Windows.Media.Transform transform)
    {
        // A null WPF transform is treated as no transform.
        if (transform == null)
            return Matrix3x2.Identity;
        
        var matrix = transform.Value;
        return FromWpfMatrix(in matrix);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static System.Windows.Media.Matrix ToWpfMatrix(in this Matrix3x2 matrix)
        => new System.Windows.Media.Matrix(matrix.M11, matrix.M12,
                                           matrix.M21, matrix.M22,
                                           matrix.M31, matrix.M32);

    // ##### MATRIXEXTENSIONS END #####

    // ##### MATHUTILS START #####
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsWithinDistance(this in Vector2 firstPoint, in Vector2 secondPoint, float tolerance)
    {
        // Compares squared distances, which avoids a square root. When tolerance ≥ 1, diff <
        // tolerance already implies diff < tolerance², so the early return cannot change the
        // result. Example: points 3 apart with tolerance 4 give diff=9, which fails 9<4 and then
        // passes 9<16.
        float diff = (firstPoint - secondPoint).LengthSquared();
        if (tolerance >= 1f && diff < tolerance)
            return true;

        return diff < tolerance * tolerance;
    }

    /// <summary>
    /// Creates a unit vector from the specified point.
    /// </summary>
    /// <param name="point">The <see cref="Vector2"/> to make into a unit vector.</param>
    /// <param name="defaultValue">The <see cref="Vector2"/> default value.</param>
    /// <returns>A unit vector.</returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector2 NormalizeOrDefault(in this Vector2 point, in Vector2 defaultValue)
    {
        float length = point.Length();
        // A zero-length vector has no direction and would divide by zero, so the supplied default
        // is returned instead.
        return length == 0
                   ? defaultValue
                   : new Vector2(point.X / length, point.Y / length);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void Offset(this ref Vector2 vector, double x, double y) => Offset(ref vector, (float) x, (float) y);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void Offset(this ref Vector2 vector, float x, float y)
    {
        vector.X += x;
        vector.Y += y;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static PointF ToPointF(this in Vector2 vector)
    {
        return new PointF(vector.X, vector.Y);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector2 ToVector2(this in PointF point)
    {
        return new Vector2(point.X, point.Y);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static SKPoint ToSKPoint(in this Vector2 point)
    {
        return new SKPoint(point.X, point.Y);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector2 ToVector2(in this SKPoint point)
    {
        return new Vector2(point.X, point.Y);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector2 ToVector2(in this System.Windows.Point point)
    {
        return new Vector2((float) point.X, (float) point.Y);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static System.Windows.Point ToWpfPoint(in this Vector2 point)
    {
        return new System.Windows.Point(point.X, point.Y);
    }
    // ##### MATHUTILS END #####
}
// ##### GEOMETRYEXTENSIONS END #####

// ##### INDEXEDVIEW START #####
internal readonly struct IndexedView<T> where T : struct
{
    /// <summary>
    /// Values live in _dataBuffer. _indexes maps each logical position to a position in that
    /// buffer, so the view can reorder or repeat entries without copying them.
    /// </summary>
    private readonly Buffer2D<T> _dataBuffer;
    private readonly Buffer2D<int> _indexes;

    public IndexedView(in Buffer2D<T> dataBuffer, in Buffer2D<int> indexes)
    {
        // Construction fails unless both buffers have the same width.
        Guard.AreEqual(dataBuffer.Width, indexes.Width, $"The {nameof(dataBuffer)} and indexes dimensions must be equal.");

        _dataBuffer = dataBuffer;
        _indexes = indexes;
    }

    /// <summary>
    /// The number of logical entries is the width of the index buffer, not the size of the data
    /// buffer.
    /// </summary>
    public int GetIndexCount() => _indexes.Width;
    
    public ref T this[int index]
    {
        // Looks up the stored index first and returns a ref into the data buffer, so writes
        // through the indexer change the underlying data. Every stored index must be a valid
        // position in _dataBuffer.
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get => ref _dataBuffer[_indexes[index]];
    }
}
// ##### INDEXEDVIEW END #####

// ##### PALETTELOOKUP START #####
internal class PaletteLookup : ChannelLayout, IRasterSource
{
    private readonly int _width;
    private readonly int _height;
    private readonly int _entriesCount;
    private readonly int _totalPixelsCount;
    /// <summary>
    /// One flag per palette entry, read by HasAlpha.
    /// </summary>
    private readonly bool[] _alpha;
    /// <summary>
    /// One pixel array per palette entry, addressed by row * _width + column over the whole image.
    /// </summary>
    private readonly int[][] _pixelRows;

    public PaletteLookup(int width, int height, int entriesCount, int totalPixelsCount, bool[] alpha, int[][] pixelRows)
    {
        _width = width;
        _height = height;
        _entriesCount = entriesCount;
        _totalPixelsCount = totalPixelsCount;
        _alpha = alpha;
        _pixelRows = pixelRows;
    }

    public int Width => _width;

    public int Height => _height;

    public int PixelWidth => _width;

    public int PixelHeight => _height;

    public int ImageWidth => _width;

    public int ImageHeight => _height;

    public int EntryCount => _entriesCount;

    public int DefaultX => 0;

    public int DefaultY => 0;

    public int DefaultZ => 0;

    public int DefaultW => 0;

    public int DefaultV => 0;

    public int GetWeight(int a) => 1;

    public int GetStep(int a) => 1;

    /// <summary>
    /// Only a first argument of 0 is accepted. Any other value throws, and the second argument is
    /// ignored.
    /// </summary>
    public int ReadWidth(int a, int b)
    {
        if (a != 0)
            throw new System.InvalidOperationException("This GetRowPadding() method should be used only for the image sources.");

        return _width;
    }

    public int ReadHeight(int a, int b)
    {
        if (a != 0)
            throw new System.InvalidOperationException("This GetRowPadding() method should be used only for the image sources.");

        return _height;
    }

    public int WidthOf(int a) => _width;

    public int HeightOf(int a) => _height;

    public int DepthOf(int a) => _totalPixelsCount;

    /// <summary>
    /// Throws unless both coordinates are zero.
    /// </summary>
    public void EnsureOrigin(int a, int b)
    {
        if (a != 0 || b != 0)
            throw new ArgumentException();
    }

    public void ThrowNotSupported()
    {
        throw new NotSupportedFault();
    }

    public IntPoint SetZeroOffset(IntPoint a)
    {
        // Reuses the caller's IntPoint when there is one, so that object is changed in place. A
        // new point is allocated only for null.
        if (a != null)
        {
            a.X = 0;
            a.Y = 0;

            return a;
        }
        return new IntPoint(0, 0);
    }

    public int GetZeroFor(int a) => 0;

    public int GetZeroIndex(int a) => 0;

    public IntPoint SetUnitOffset(IntPoint a)
    {
        if (a != null)
        {
            a.X = 1;
            a.Y = 1;

            return a;
        }
        return new IntPoint(1, 1);
    }

    public int GetUnit() => 1;

    public int GetNullIndex(int a) => 0;

    public ImageInfo FillFromPalette(ImageInfo a, int b)
    {
        // The entry index must lie from 0 to EntryCount - 1.
        if (b < 0 || b >= _entriesCount)
            throw new System.ArgumentOutOfRangeException("Each image palette has a set of colors from 0 to 255.");

        int row, column, pixelRowIndex;
        int destinationColumnStart;

        // The tile is treated as a rectangle: a.Width is the starting column, a.Height the
        // starting row, a.Channels the number of columns and a.TileSize the number of rows. The
        // buffer holds exactly Channels × TileSize values.
        var pixelBuffer = new int[a.Channels * a.TileSize];

        row = a.Height;
        pixelRowIndex = 0;

        // Example: with _width=10, a.Width=2, a.Height=1, Channels=3 and TileSize=2, the loop
        // copies indices 12,13,14 and then 22,23,24 into buffer slots 0 to 5.
        for (; row < a.Height + a.TileSize; row++)
        {
            column = a.Width;
            destinationColumnStart = row * _width + a.Width;
            // The source index moves one column at a time inside the row. The destination index
            // keeps counting across rows, so rows are packed back to back.
            while (column < a.Width + a.Channels)
            {
                pixelBuffer[pixelRowIndex] = _pixelRows[b][destinationColumnStart];

                column += 1;
                pixelRowIndex += 1;
                destinationColumnStart += 1;
            }
        }

        a.Samples = 0;
        // The packed row length is Channels, so Offset is set to Channels as the stride between
        // rows in the payload.
        a.Offset = a.Channels;
        a.IsSigned = false;

        a.SetPayload(pixelBuffer);

        return a;
    }

    public ImageInfo FillFromRegion(ImageInfo a, int b)
    {
        // Builds a new IntGrid from the four region values and fills that one. The returned object
        // is the new grid, and a itself is not filled.
        var section = new IntGrid(a.Width,
                                  a.Height,
                                  a.Channels,
                                  a.TileSize);

        return FillFromPalette(section, b);
    }

    public void Reset()
    { }

    public bool HasAlpha(int a)
    {
        // Same entry range check as FillFromPalette, then the per-entry alpha flag is returned.
        if (a < 0 || a >= _entriesCount)
            throw new System.ArgumentOutOfRangeException("Each image palette has a set of colors from 0 to 255.");

        return _alpha[a];
    }
}
// ##### PALETTELOOKUP END #####

// ##### FORMATDESCRIPTOR START #####
internal sealed class FormatDescriptor : DeferredValueTable
{
    public FormatDescriptor()
    { }

    /// <summary>
    /// The static factory returns the instance as a FontTable, so callers get it through that base
    /// type.
    /// </summary>
    internal static FontTable Create() => new FormatDescriptor();

    /// <summary>
    /// Fixed type identifier for this table type, returned unchanged for every instance.
    /// </summary>
    public override uint TypeId => 1668707360u;

    protected override bool SupportsStreaming => true;
}
// ##### FORMATDESCRIPTOR END #####

// ##### IMAGEENCODER START #####
internal sealed class ImageEncoder : BitmapEncoderDecoder, IImageFrameConvolver
{
    /// <summary>
    /// The three settings start out null and are changed only through their Set methods. They are
    /// plain fields with no validation.
    /// </summary>
    private ImageFormatEncoding? _firstSetting;
    private ConversionPipeline? _secondSetting;
    private QuantizationOptions? _thirdSetting;

    public ImageEncoder()
    { }

    public ImageFormatEncoding? FirstSetting => _firstSetting;

    public void SetFirstSetting(ImageFormatEncoding? value)
    {
        _firstSetting = value;
    }

    public ConversionPipeline? SecondSetting => _secondSetting;

    public void SetSecondSetting(ConversionPipeline? value)
    {
        _secondSetting = value;
    }

    public QuantizationOptions? ThirdSetting => _thirdSetting;

    public void SetThirdSetting(QuantizationOptions? value)
    {
        _thirdSetting = value;
    }

    public void Encode<TPixel>(BufferDescriptor<TPixel> image, Stream stream) where TPixel : unmanaged, IElement<TPixel>
    {
        // Converts the pixel buffer to a bitmap and passes that bitmap together with this encoder
        // in an EncodingContext. The original image and the target stream go to the saver as well.
        BitmapToStreamEncoderDecoder.Save(new EncodingContext(ImageLoader.ToBitmap(image), this), image, stream);
    }

    public Task EncodeAsync<TPixel>(BufferDescriptor<TPixel> image, Stream stream, CancellationToken ct) where TPixel : unmanaged, IElement<TPixel>
    {
        // Same path as Encode, except the cancellation token is forwarded to the asynchronous
        // save.
        return BitmapToStreamEncoderDecoder.SaveAsync(new EncodingContext(ImageLoader.ToBitmap(image), this), image, stream, ct);
    }
}
// ##### IMAGEENCODER END #####

// ##### ZLIBREADSTREAM START #####
internal sealed class ZlibReadStream : Stream
{
    /// <summary>
    /// Counts decompressed bytes handed out by Read. It is the only position this stream reports.
    /// </summary>
    private long _position;
    private readonly Stream _baseStream;
    private bool _disposed;
    private byte[] _footer;
    private DeflateStream _decompressionStream;

    public ZlibReadStream(Stream stream)
    {
        _baseStream = stream;

        // The two zlib header bytes are consumed here, so the base stream must sit at the start of
        // the zlib data.
        int hdr1 = _baseStream.ReadByte();
        int hdr2 = _baseStream.ReadByte();

        // If the header is incomplete, no decompressor is created, and any later Read throws
        // ObjectDisposedException.
        if (hdr1 == -1 || hdr2 == -1)
            return;

        // The bad byte value is put in the exception message.
        if ((hdr1 & 0x0F) != 8)                     // Deflate Method (CM).
            throw new Exception("Bad compression mode " + hdr1);

        if ((hdr2 & (1 << 5)) != 0)                 // Preset dictionary.
        {
            // These four bytes are skipped, not kept. Skipping them moves the base stream to the
            // start of the deflate data.
            var chksum = new byte[4];

            for (var i = 0; i < 4; ++i)
                chksum[i] = (byte) _baseStream.ReadByte();
        }

        // leaveOpen is true, so disposing this stream or the DeflateStream leaves the caller's
        // base stream open.
        _decompressionStream = new DeflateStream(_baseStream, System.IO.Compression.CompressionMode.Decompress, true);
    }

    public override bool CanRead => true;

    public override bool CanSeek => false;

    public override bool CanWrite => false;

    public override long Length => throw new NotSupportedException();

    public override long Position { get => _position; set => throw new NotSupportedException(); }

    public override void Flush()
    {
        _decompressionStream?.Flush();
    }

    public override int ReadByte()
    {
        // Stream.ReadByte goes through Read with a one-byte buffer, so single-byte reads also
        // update _position.
        return base.ReadByte();
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        // Thrown both after disposal and when the constructor found no complete header.
        if (_decompressionStream == null)
            throw new ObjectDisposedException(nameof(ZlibReadStream));

        int size = _decompressionStream.Read(buffer, offset, count);

        // The first empty read marks the end of the compressed data. The zlib trailer (a four-byte
        // Adler-32 checksum) is then read once from the base stream and not checked.
        if (size < 1 && _footer == null)
        {
            // Hardcode footer size to 4 bytes.
            _footer = new byte[4];

            for (var i = 0; i < 4; ++i)
                _footer[i] = (byte) _baseStream.ReadByte();
        }

        _position += size;
        return size;
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        // An absolute target is turned into a relative one. For example, from position 10,
        // Seek(25, Begin) becomes a forward skip of 15 bytes.
        if (origin == SeekOrigin.Begin)
        {
            origin = SeekOrigin.Current;
            offset -= _position;
        }

        // Only forward moves are possible. The bytes are decompressed and thrown away one at a
        // time, and the new position is returned. A backward move, or an End origin, reaches the
        // throw.
        if (origin == SeekOrigin.Current && offset >= 0)
        {
            for (var i = 0; i < offset; i++)
                ReadByte();

            return _position;
        }

        throw new NotSupportedException("This stream can only move to the next position.");
    }

    public override void SetLength(long value) => throw new NotSupportedException();

    public override void Write(byte[] array, int offset, int count) => throw new NotSupportedException();

    protected override void Dispose(bool disposing)
    {
        // A second Dispose call does nothing.
        if (_disposed)
            return;

        // Only the DeflateStream is disposed. The base stream stays open because of leaveOpen.
        if (disposing && _decompressionStream != null)
        {
            _decompressionStream.Dispose();
            _decompressionStream = null;

            // If the data was never read to the end, the trailer is consumed here so the base
            // stream moves past it. This happens only when Read did not already read it.
            if (_footer == null)
            {
                // Hardcode footer size to 4 bytes.
                _footer = new byte[4];

                for (var i = 0; i < 4; ++i)
                    _footer[i] = (byte) _baseStream.ReadByte();
            }
        }

        // The _disposed flag is set only after base disposal finishes.
        base.Dispose(disposing);

        _disposed = true;
    }
}
// ##### ZLIBREADSTREAM END #####
