/*
 * Implements IPdfMatrixOps on PdfMatrix values, and most of the work reads only scaleX and scaleY.
 * The transform methods scale points and rectangles per axis, the combination methods multiply
 * scales and overwrite offsets, and the comparison methods both test and rewrite the matrices they
 * get by ref. The kind field steers PrependTransform, AppendTransform and the comparisons, and
 * most mutators update it. The explicit interface members at the end only forward to the public
 * methods, so changing a public method changes the interface member mapped to it.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using GemBox.Pdf.Content;

internal sealed class PdfMatrixMath : IPdfMatrixOps {
    public PdfMatrixMath() {
    }

    /// <summary>
    /// Product of the two diagonal scales; scales 2 and 3 give 6. GetDeterminant returns this
    /// value.
    /// </summary>
    public double ScaleProduct(in PdfMatrix matrix) {
        return matrix.scaleX * matrix.scaleY;
    }

    /// <summary>
    /// Replaces each scale with its reciprocal in place, so 4 and 0.5 become 0.25 and 2; offsets,
    /// skews and kind are left as they are. A zero scale returns false before anything is written.
    /// </summary>
    public bool TryInvert(ref PdfMatrix matrix) {
        if (matrix.scaleX == 0d || matrix.scaleY == 0d) {
            return false;
        }

        matrix.scaleX = 1d / matrix.scaleX;
        matrix.scaleY = 1d / matrix.scaleY;
        return true;
    }

    /// <summary>
    /// Chooses by the kind of transform. The offsets are transform's offsets multiplied by matrix's
    /// scales, computed before the scales are multiplied, and they replace matrix's existing
    /// offsets. Example: matrix scales (2, 3) with a TranslationScaling transform of offset (5, 1)
    /// and scales (4, 4) end as offset (10, 3) and scales (8, 12). Identity leaves matrix
    /// untouched, and Scaling keeps matrix's kind.
    /// </summary>
    public void PrependTransform(in PdfMatrix transform, ref PdfMatrix matrix) {
        switch (transform.kind) {
            case MatrixKind.Translation:
                matrix.offsetX = transform.offsetX * matrix.scaleX;
                matrix.offsetY = transform.offsetY * matrix.scaleY;
                matrix.kind = MatrixKind.TranslationScaling;
                break;
            case MatrixKind.Scaling:
                matrix.scaleX *= transform.scaleX;
                matrix.scaleY *= transform.scaleY;
                break;
            case MatrixKind.TranslationScaling:
                matrix.offsetX = transform.offsetX * matrix.scaleX;
                matrix.offsetY = transform.offsetY * matrix.scaleY;
                matrix.scaleX *= transform.scaleX;
                matrix.scaleY *= transform.scaleY;
                matrix.kind = MatrixKind.TranslationScaling;
                break;
            case MatrixKind.Identity:
                break;
            case MatrixKind.Unknown:
                // The skews are scaled by matrix's scales before those scales are multiplied, so
                // all four products use the old scale values.
                matrix.offsetX = transform.offsetX * matrix.scaleX;
                matrix.offsetY = transform.offsetY * matrix.scaleY;
                matrix.skewY = transform.skewY * matrix.scaleY;
                matrix.skewX = transform.skewX * matrix.scaleX;
                matrix.scaleX *= transform.scaleX;
                matrix.scaleY *= transform.scaleY;
                matrix.kind = MatrixKind.Unknown;
                break;
        }
    }

    /// <summary>
    /// Unlike PrependTransform, the offsets here are copied from transform unscaled, while the
    /// scales are still multiplied per axis; Translation and TranslationScaling both leave matrix
    /// as TranslationScaling.
    /// </summary>
    public void AppendTransform(ref PdfMatrix matrix, in PdfMatrix transform) {
        switch (transform.kind) {
            case MatrixKind.Translation:
                matrix.offsetX = transform.offsetX;
                matrix.offsetY = transform.offsetY;
                matrix.kind = MatrixKind.TranslationScaling;
                break;
            case MatrixKind.Scaling:
                matrix.scaleX *= transform.scaleX;
                matrix.scaleY *= transform.scaleY;
                break;
            case MatrixKind.TranslationScaling:
                matrix.scaleX *= transform.scaleX;
                matrix.scaleY *= transform.scaleY;
                matrix.offsetX = transform.offsetX;
                matrix.offsetY = transform.offsetY;
                matrix.kind = MatrixKind.TranslationScaling;
                break;
            case MatrixKind.Identity:
                break;
            case MatrixKind.Unknown:
                // Each skew uses matrix's scale before that scale is multiplied on the following
                // line; swapping the lines would use the updated scale.
                matrix.skewY = matrix.scaleX * transform.skewY;
                matrix.scaleX *= transform.scaleX;
                matrix.skewX = matrix.scaleY * transform.skewX;
                matrix.scaleY *= transform.scaleY;
                matrix.offsetX = transform.offsetX;
                matrix.offsetY = transform.offsetY;
                matrix.kind = MatrixKind.Unknown;
                break;
        }
    }

    /// <summary>
    /// Sets the offsets to offset scaled by the current scales, replacing any previous offsets;
    /// with scales (2, 2) an offset of (3, 4) becomes (6, 8). The kind becomes TranslationScaling
    /// whatever it was before.
    /// </summary>
    public void TranslateBy(ref PdfMatrix matrix, in PdfPoint offset) {
        matrix.offsetX = offset.X * matrix.scaleX;
        matrix.offsetY = offset.Y * matrix.scaleY;
        matrix.kind = MatrixKind.TranslationScaling;
    }

    /// <summary>
    /// Touches only offsetX, which becomes x times scaleX, and leaves the scales unchanged; Rotate
    /// below does the same for offsetY with scaleY.
    /// </summary>
    public void Scale(ref PdfMatrix matrix, double x) {
        matrix.offsetX = x * matrix.scaleX;
        matrix.kind = MatrixKind.TranslationScaling;
    }

    public void Rotate(ref PdfMatrix matrix, double y) {
        matrix.offsetY = y * matrix.scaleY;
        matrix.kind = MatrixKind.TranslationScaling;
    }

    /// <summary>
    /// Multiplies each coordinate by its axis scale without applying offsets or skews, so (3, 4)
    /// under scales (2, -1) gives (6, -4).
    /// </summary>
    public void TransformCoords(in PdfMatrix matrix, double x, double y, ref double resultX, ref double resultY) {
        resultX = x * matrix.scaleX;
        resultY = y * matrix.scaleY;
    }

    public PdfPoint TransformPoint3(in PdfMatrix matrix, in PdfPoint point) {
        return new PdfPoint(point.X * matrix.scaleX, point.Y * matrix.scaleY);
    }

    /// <summary>
    /// Scales the edges and the size per axis, then normalizes a negative size so width and height
    /// end non-negative. Example: left 2 and width 3 with scaleX -1 give left -2 and width -3, then
    /// left -5 and width 3, the same span mirrored.
    /// </summary>
    public void TransformRect3(in PdfMatrix matrix, ref PdfRect rect) {
        rect.left *= matrix.scaleX;
        rect.bottom *= matrix.scaleY;
        rect.width *= matrix.scaleX;
        rect.height *= matrix.scaleY;
        if (rect.width < 0d) {
            rect.left += rect.width;
            rect.width = -rect.width;
        }

        if (rect.height < 0d) {
            rect.bottom += rect.height;
            rect.height = -rect.height;
        }
    }

    /// <summary>
    /// Divides other's offset by matrix's scale. The comparer decides what counts as zero, so
    /// callers can pass a tolerance, and on failure result is NaN. With offsetX 10 and scaleX 4 the
    /// result is 2.5.
    /// </summary>
    public bool TryInverseScaleX(in PdfMatrix matrix, in PdfMatrix other, IEqualityComparer<double> comparer, out double result) {
        if (comparer.Equals(matrix.scaleX, 0d)) {
            result = double.NaN;
            return false;
        }

        result = other.offsetX / matrix.scaleX;
        return true;
    }

    public bool TryInverseScaleY(in PdfMatrix matrix, in PdfMatrix other, IEqualityComparer<double> comparer, out double result) {
        if (comparer.Equals(matrix.scaleY, 0d)) {
            result = double.NaN;
            return false;
        }

        result = other.offsetY / matrix.scaleY;
        return true;
    }

    /// <summary>
    /// Fails with the default point if either scale compares equal to zero; otherwise it divides
    /// both offsets like the single-axis versions.
    /// </summary>
    public bool TryInverseScalePoint(in PdfMatrix matrix, in PdfMatrix other, IEqualityComparer<double> comparer, out PdfPoint result) {
        if (comparer.Equals(matrix.scaleX, 0d) || comparer.Equals(matrix.scaleY, 0d)) {
            result = default;
            return false;
        }

        result = new PdfPoint(other.offsetX / matrix.scaleX, other.offsetY / matrix.scaleY);
        return true;
    }

    /// <summary>
    /// Compares by other's kind. Identity and Translation only need matrix's scales to equal 1 and
    /// ignore other's offsets; on success matrix's scales are written to 0 and its kind to
    /// Identity. Scaling and TranslationScaling compare the scales only.
    /// </summary>
    public bool AreEqual(ref PdfMatrix matrix, ref PdfMatrix other, IEqualityComparer<double> comparer) {
        switch (other.kind) {
            case MatrixKind.Identity:
            case MatrixKind.Translation:
                if (comparer.Equals(1d, matrix.scaleX) && comparer.Equals(1d, matrix.scaleY)) {
                    matrix.scaleX = matrix.scaleY = 0;
                    matrix.kind = MatrixKind.Identity;
                    return true;
                } else {
                    return false;
                }
            case MatrixKind.Scaling:
            case MatrixKind.TranslationScaling:
                return comparer.Equals(other.scaleX, matrix.scaleX) && comparer.Equals(other.scaleY, matrix.scaleY);
            case MatrixKind.Unknown:
                // Also requires other's skews to be zero. The true branch assigns
                // TranslationScaling to other.kind and compares it, which is always true, so a
                // match returns true and reclassifies other.
                return comparer.Equals(other.scaleX, matrix.scaleX) &&
                       comparer.Equals(other.skewY, 0d) &&
                       comparer.Equals(other.skewX, 0d) &&
                       comparer.Equals(other.scaleY, matrix.scaleY) ? (other.kind = MatrixKind.TranslationScaling) == MatrixKind.TranslationScaling :
                       false;
            default:
                return false;
        }
    }

    /// <summary>
    /// Stricter than AreEqual: other's offsets must also compare equal to zero, and each match
    /// rewrites other to a simpler kind with the compared fields stored as exact zeros.
    /// </summary>
    public bool AreEqualWithZeroOffset(ref PdfMatrix matrix, ref PdfMatrix other, IEqualityComparer<double> comparer) {
        switch (other.kind) {
            case MatrixKind.Identity:
                if (comparer.Equals(1d, matrix.scaleX) && comparer.Equals(1d, matrix.scaleY)) {
                    matrix.scaleX = matrix.scaleY = 0;
                    matrix.kind = MatrixKind.Identity;
                    return true;
                } else {
                    return false;
                }
            case MatrixKind.Translation:
                if (comparer.Equals(other.offsetX, 0d) && comparer.Equals(other.offsetY, 0d) && comparer.Equals(1d, matrix.scaleX) && comparer.Equals(1d, matrix.scaleY)) {
                    // A zero translation over unit scales zeroes both matrices' scales and other's
                    // offsets, and marks both matrices Identity.
                    matrix.scaleX = matrix.scaleY = other.scaleX = other.scaleY = other.offsetX = other.offsetY = 0d;
                    matrix.kind = other.kind = MatrixKind.Identity;
                    return true;
                }

                return false;
            case MatrixKind.Scaling:
                return comparer.Equals(other.scaleX, matrix.scaleX) && comparer.Equals(other.scaleY, matrix.scaleY);
            case MatrixKind.TranslationScaling:
                // A TranslationScaling with matching scales and zero offsets is downgraded to
                // Scaling.
                if (comparer.Equals(other.scaleX, matrix.scaleX) &&
                    comparer.Equals(other.scaleY, matrix.scaleY) &&
                    comparer.Equals(other.offsetX, 0d) &&
                    comparer.Equals(other.offsetY, 0d)) {
                    other.offsetX = other.offsetY = 0d;
                    other.kind = MatrixKind.Scaling;
                    return true;
                }

                return false;
            case MatrixKind.Unknown:
                if (comparer.Equals(other.scaleX, matrix.scaleX) &&
                    comparer.Equals(other.skewY, 0d) &&
                    comparer.Equals(other.skewX, 0d) &&
                    comparer.Equals(other.scaleY, matrix.scaleY) &&
                    comparer.Equals(other.offsetX, 0d) &&
                    comparer.Equals(other.offsetY, 0d)) {
                    other.skewY = other.skewX = other.offsetX = other.offsetY = 0d;
                    other.kind = MatrixKind.Scaling;
                    return true;
                }

                return false;
            default:
                return false;
        }
    }

    public double AbsScaleX(in PdfMatrix matrix) {
        return Math.Abs(matrix.scaleX);
    }

    /// <summary>
    /// Absolute area factor, which GetScaleY also returns; scales (2, -3) give 6.
    /// </summary>
    public double AbsScaleProduct(in PdfMatrix matrix) {
        return Math.Abs(matrix.scaleX * matrix.scaleY);
    }

    /// <summary>
    /// A positive uniform scale is returned whole and matrix is reset to default. Otherwise the
    /// larger magnitude is divided out: scales (4, -2) give scale 4 and leave (1, -0.5). Two zero
    /// scales return false with matrix unchanged, and offset is default on every path.
    /// </summary>
    public bool TryDecompose(ref PdfMatrix matrix, out double scale, out PdfPoint offset) {
        if (matrix.scaleX > 0d && matrix.scaleX == matrix.scaleY) {
            scale = matrix.scaleX;
            offset = default;
            matrix = default;
            return true;
        } else {
            scale = Math.Max(Math.Abs(matrix.scaleX), Math.Abs(matrix.scaleY));
            offset = default;
            if (scale == 0d) {
                return false;
            }

            double inverse = 1d / scale;
            matrix.scaleX *= inverse;
            matrix.scaleY *= inverse;
            return true;
        }
    }

    /// <summary>
    /// Same shape as TryDecompose, but the divisor is the geometric mean sqrt(|scaleX*scaleY|):
    /// scales (8, -2) give scale 4 and leave (2, -0.5). FloatingPointHelpers.IsZero decides
    /// failure, so a single zero scale also fails.
    /// </summary>
    public bool TryDecomposeAffine(ref PdfMatrix matrix, out double scale, out PdfPoint offset) {
        if (matrix.scaleX > 0d && matrix.scaleX == matrix.scaleY) {
            scale = matrix.scaleX;
            offset = default;
            matrix = default;
            return true;
        } else {
            scale = Math.Sqrt(Math.Abs(matrix.scaleX * matrix.scaleY));
            offset = default;
            if (FloatingPointHelpers.IsZero(scale)) {
                return false;
            }

            double inverse = 1d / scale;
            matrix.scaleX *= inverse;
            matrix.scaleY *= inverse;
            return true;
        }
    }

    /// <summary>
    /// The translations passed, (scaleX - 1) * origin.X and (1 - scaleY) * origin.Y, differ in
    /// sign; scales (2, 2) about (10, 10) give (10, -10).
    /// </summary>
    public Matrix3x2 ToScaleAboutPoint(in PdfMatrix matrix, PdfPoint origin) {
        return GeometryHelpers.CreateAffine(matrix.scaleX, matrix.scaleY, (matrix.scaleX - 1d) * origin.X, (1d - matrix.scaleY) * origin.Y);
    }

    /// <summary>
    /// A rectangle from the origin sized by the scales, produced only when both scales are
    /// positive.
    /// </summary>
    public bool TryGetUnitBounds(in PdfMatrix matrix, out PdfRect bounds) {
        if (matrix.scaleX > 0d && matrix.scaleY > 0d) {
            bounds = new PdfRect(0d, 0d, matrix.scaleX, matrix.scaleY);
            return true;
        } else {
            bounds = default;
            return false;
        }
    }

    /// <summary>
    /// The explicit members below forward by position to the public methods: for example, InvertTo
    /// runs PrependTransform, TryGetDifference runs TryInverseScaleX and GetScaleY returns
    /// AbsScaleProduct.
    /// </summary>
    double IPdfMatrixOps.GetDeterminant(in PdfMatrix matrix) {
        return this.ScaleProduct(in matrix);
    }

    void IPdfMatrixOps.InvertTo(in PdfMatrix transform, ref PdfMatrix matrix) {
        this.PrependTransform(in transform, ref matrix);
    }

    void IPdfMatrixOps.MultiplyBy(ref PdfMatrix matrix, in PdfMatrix transform) {
        this.AppendTransform(ref matrix, in transform);
    }

    void IPdfMatrixOps.Translate(ref PdfMatrix matrix, in PdfPoint offset) {
        this.TranslateBy(ref matrix, in offset);
    }

    void IPdfMatrixOps.TransformPointScaled(in PdfMatrix matrix, double x, double y, ref double resultX, ref double resultY) {
        this.TransformCoords(in matrix, x, y, ref resultX, ref resultY);
    }

    PdfPoint IPdfMatrixOps.TransformPoint(in PdfMatrix matrix, in PdfPoint point) {
        return this.TransformPoint3(in matrix, in point);
    }

    void IPdfMatrixOps.TransformRect(in PdfMatrix matrix, ref PdfRect rect) {
        this.TransformRect3(in matrix, ref rect);
    }

    bool IPdfMatrixOps.TryGetDifference(in PdfMatrix matrix, in PdfMatrix other, IEqualityComparer<double> comparer, out double result) {
        return this.TryInverseScaleX(in matrix, in other, comparer, out result);
    }

    bool IPdfMatrixOps.TryGetDistance(in PdfMatrix matrix, in PdfMatrix other, IEqualityComparer<double> comparer, out double result) {
        return this.TryInverseScaleY(in matrix, in other, comparer, out result);
    }

    bool IPdfMatrixOps.TryGetOffset(in PdfMatrix matrix, in PdfMatrix other, IEqualityComparer<double> comparer, out PdfPoint result) {
        return this.TryInverseScalePoint(in matrix, in other, comparer, out result);
    }

    double IPdfMatrixOps.GetScaleX(in PdfMatrix matrix) {
        return this.AbsScaleX(in matrix);
    }

    double IPdfMatrixOps.GetScaleY(in PdfMatrix matrix) {
        return this.AbsScaleProduct(in matrix);
    }

    Matrix3x2 IPdfMatrixOps.ToMatrix3x2(in PdfMatrix matrix, PdfPoint origin) {
        return this.ToScaleAboutPoint(in matrix, origin);
    }

    bool IPdfMatrixOps.TryGetBounds(in PdfMatrix matrix, out PdfRect bounds) {
        return this.TryGetUnitBounds(in matrix, out bounds);
    }
}
