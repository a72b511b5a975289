/*
 * Implements IPdfMatrixOps over PdfMatrix values whose kind field tells which of the scale, skew
 * and offset fields carry data. The public methods hold the logic, and the explicit interface
 * members at the end forward to them one for one, some under different names. Copy operations move
 * only the fields the source kind uses. The comparison methods may rewrite the second matrix to a
 * simpler kind when the supplied comparer finds its values equal to 1 or 0.
 */
using GemBox.Pdf.Content;
using System.Collections.Generic;

internal sealed class PdfMatrixCalculator : IPdfMatrixOps
{
    public PdfMatrixCalculator()
    {
    }

    public double GetDeterminant3(in PdfMatrix matrix)
    {
        return 1;
    }

    public bool TryInvert(ref PdfMatrix matrix)
    {
        return true;
    }

    /// <summary>
    /// Copies source into target according to source.kind and writes only the fields that kind
    /// uses; the rest of target keeps its old values, so for Scaling the offsets and skews of
    /// target are untouched. A kind with no case here, Identity included, leaves target unchanged.
    /// </summary>
    public void Invert(in PdfMatrix source, ref PdfMatrix target)
    {
        var kind = source.kind;
        switch (kind)
        {
            case MatrixKind.Translation:
                // Translation writes unit scale explicitly, so a target that held a scaling kind
                // does not keep its old scale.
                target.scaleX = target.scaleY = 1;
                target.offsetX = source.offsetX;
                target.offsetY = source.offsetY;
                target.kind = MatrixKind.Translation;
                break;
            case MatrixKind.Scaling:
                target.scaleX = source.scaleX;
                target.scaleY = source.scaleY;
                target.kind = MatrixKind.Scaling;
                break;
            case MatrixKind.TranslationScaling:
                target.scaleX = source.scaleX;
                target.scaleY = source.scaleY;
                target.offsetX = source.offsetX;
                target.offsetY = source.offsetY;
                target.kind = MatrixKind.TranslationScaling;
                break;
            case MatrixKind.Unknown:
                target.scaleX = source.scaleX;
                target.skewY = source.skewY;
                target.skewX = source.skewX;
                target.scaleY = source.scaleY;
                target.offsetX = source.offsetX;
                target.offsetY = source.offsetY;
                target.kind = MatrixKind.Unknown;
                break;
        }
    }

    /// <summary>
    /// Same field-by-kind copy as Invert, but driven by from.kind and written into to.
    /// </summary>
    public void Multiply(ref PdfMatrix to, in PdfMatrix from)
    {
        var type = from.kind;
        switch (type)
        {
            case MatrixKind.Translation:
                to.scaleX = to.scaleY = 1;
                to.offsetX = from.offsetX;
                to.offsetY = from.offsetY;
                to.kind = MatrixKind.Translation;
                break;
            case MatrixKind.Scaling:
                to.scaleX = from.scaleX;
                to.scaleY = from.scaleY;
                to.kind = MatrixKind.Scaling;
                break;
            case MatrixKind.TranslationScaling:
                to.scaleX = from.scaleX;
                to.scaleY = from.scaleY;
                to.offsetX = from.offsetX;
                to.offsetY = from.offsetY;
                to.kind = MatrixKind.TranslationScaling;
                break;
            case MatrixKind.Unknown:
                to.scaleX = from.scaleX;
                to.skewY = from.skewY;
                to.skewX = from.skewX;
                to.scaleY = from.scaleY;
                to.offsetX = from.offsetX;
                to.offsetY = from.offsetY;
                to.kind = MatrixKind.Unknown;
                break;
        }
    }

    /// <summary>
    /// Skew fields are left as they were; only the scale, offsets and kind change.
    /// </summary>
    public void SetTranslation(ref PdfMatrix to, in PdfPoint from) // Translate
    {
        to.scaleX = to.scaleY = 1;
        to.offsetX = from.X;
        to.offsetY = from.Y;
        to.kind = MatrixKind.Translation;
    }

    public void Scale(ref PdfMatrix matrix, double value)
    {
        matrix.scaleX = matrix.scaleY = 1;
        matrix.offsetX = value;
        matrix.kind = MatrixKind.Translation;
    }

    public void Rotate(ref PdfMatrix matrix, double value)
    {
        matrix.scaleX = matrix.scaleY = 1;
        matrix.offsetY = value;
        matrix.kind = MatrixKind.Translation;
    }

    public void Transform(in PdfMatrix matrix, double x, double y, ref double resultX, ref double resultY)
    {
    }

    public PdfPoint Transform(in PdfMatrix matrix, in PdfPoint point) // Transform
    {
        return point;
    }

    public void Transform(in PdfMatrix matrix, ref PdfRect rect) // Transform
    {
    }

    public bool TryGetX(in PdfMatrix ctm, in PdfMatrix matrix, IEqualityComparer<double> comparer, out double value)
    {
        value = matrix.offsetX;
        return true;
    }

    public bool TryGetY(in PdfMatrix ctm, in PdfMatrix matrix, IEqualityComparer<double> comparer, out double value)
    {
        value = matrix.offsetY;
        return true;
    }

    public bool TryGetPoint(in PdfMatrix ctm, in PdfMatrix matrix, IEqualityComparer<double> comparer, out PdfPoint point)
    {
        point = new(matrix.offsetX, matrix.offsetY);
        return true;
    }

    /// <summary>
    /// Looks only at second. Identity and Translation return true unchecked. Scaling,
    /// TranslationScaling and Unknown return true when the comparer finds unit scale (and, for
    /// Unknown, zero skew), and a matrix that passes has its kind rewritten in place.
    /// </summary>
    public bool AreEqual(ref PdfMatrix first, ref PdfMatrix second, IEqualityComparer<double> comparer)
    {
        switch (second.kind)
        {
            case MatrixKind.Identity:
            case MatrixKind.Translation:
                return true;
            case MatrixKind.Scaling:
                // A Scaling with unit scale is stored as Identity with its scale fields set to 0,
                // the same form TryReset produces.
                if (comparer.Equals(second.scaleX, 1) && comparer.Equals(second.scaleY, 1))
                {
                    second.scaleX = second.scaleY = 0;
                    second.kind = MatrixKind.Identity;
                    return true;
                }
                return false;
            case MatrixKind.TranslationScaling:
                if (comparer.Equals(second.scaleX, 1) && comparer.Equals(second.scaleY, 1))
                {
                    // Here and in the Unknown case only the kind changes, so a scale such as
                    // 1.0000001 that a tolerant comparer accepts stays in the fields while the
                    // kind says Translation.
                    second.kind = MatrixKind.Translation;
                    return true;
                }
                return false;
            case MatrixKind.Unknown:
                if (comparer.Equals(second.scaleX, 1) && comparer.Equals(second.skewY, 0) && comparer.Equals(second.skewX, 0) && comparer.Equals(second.scaleY, 1))
                {
                    second.kind = MatrixKind.Translation;
                    return true;
                }
                return false;
            default:
                return false;
        }
    }

    /// <summary>
    /// Returns true when second equals the identity under the comparer and then normalizes it to
    /// Identity, setting every field its kind used to 0. For example TranslationScaling with scale
    /// (1, 1) and offset (0, 0) becomes Identity with all four fields zeroed, while offset (2, 0)
    /// returns false and changes nothing.
    /// </summary>
    public bool TryReset(ref PdfMatrix first, ref PdfMatrix second, IEqualityComparer<double> comparer)
    {
        MatrixKind kind = second.kind;
        switch (kind)
        {
            case MatrixKind.Identity:
                return true;
            case MatrixKind.Translation:
                if (comparer.Equals(second.offsetX, 0) && comparer.Equals(second.offsetY, 0))
                {
                    // The scale values of 1 are zeroed too, matching how Identity is stored
                    // elsewhere in this class.
                    second.scaleX = second.scaleY = second.offsetX = second.offsetY = 0;
                    second.kind = MatrixKind.Identity;
                    return true;
                }
                return false;
            case MatrixKind.Scaling:
                if (comparer.Equals(second.scaleX, 1) && comparer.Equals(second.scaleY, 1))
                {
                    second.scaleX = second.scaleY = 0;
                    second.kind = MatrixKind.Identity;
                    return true;
                }
                return false;
            case MatrixKind.TranslationScaling:
                if (comparer.Equals(second.scaleX, 1) && comparer.Equals(second.scaleY, 1) && comparer.Equals(second.offsetX, 0) && comparer.Equals(second.offsetY, 0))
                {
                    second.scaleX = second.scaleY = second.offsetX = second.offsetY = 0;
                    second.kind = MatrixKind.Identity;
                    return true;
                }
                return false;
            case MatrixKind.Unknown:
                if (comparer.Equals(second.scaleX, 1) && comparer.Equals(second.skewY, 0) && comparer.Equals(second.skewX, 0) && comparer.Equals(second.scaleY, 1) && comparer.Equals(second.offsetX, 0) && comparer.Equals(second.offsetY, 0))
                {
                    second.scaleX = second.skewY = second.skewX = second.scaleY = second.offsetX = second.offsetY = 0;
                    second.kind = MatrixKind.Identity;
                    return true;
                }
                return false;
            // Kinds with no case here are never reset.
            default:
                return false;
        }
    }

    public double GetScaleX3(in PdfMatrix matrix)
    {
        return 1;
    }

    public double GetScaleY3(in PdfMatrix matrix)
    {
        return 1; // Vertical scaling
    }

    public bool TryDecompose(ref PdfMatrix matrix, out double scale, out PdfPoint offset)
    {
        scale = 1;
        offset = new();
        return true;
    }

    public bool TryDecomposeAffine(ref PdfMatrix matrix, out double scale, out PdfPoint offset)
    {
        scale = 1;
        offset = new();
        return true;
    }

    public System.Numerics.Matrix3x2 ToMatrix3x23(in PdfMatrix matrix, PdfPoint origin)
    {
        return System.Numerics.Matrix3x2.Identity;
    }

    public bool TryGetBounds2(in PdfMatrix matrix, out PdfRect bounds)
    {
        bounds = PdfRect.Unit;
        return true;
    }

    /// <summary>
    /// GetDeterminant, InvertTo, MultiplyBy and Translate forward to GetDeterminant3, Invert,
    /// Multiply and SetTranslation; TransformPointScaled, TransformPoint and TransformRect forward
    /// to the three Transform overloads.
    /// </summary>
    double IPdfMatrixOps.GetDeterminant(in PdfMatrix matrix)
    {
        return GetDeterminant3(matrix);
    }

    void IPdfMatrixOps.InvertTo(in PdfMatrix source, ref PdfMatrix target)
    {
        Invert(source, ref target);
    }

    void IPdfMatrixOps.MultiplyBy(ref PdfMatrix to, in PdfMatrix from)
    {
        Multiply(ref to, from);
    }

    void IPdfMatrixOps.Translate(ref PdfMatrix to, in PdfPoint from)
    {
        SetTranslation(ref to, from);
    }

    void IPdfMatrixOps.TransformPointScaled(in PdfMatrix matrix, double x, double y, ref double resultX, ref double resultY)
    {
        Transform(matrix, x, y, ref resultX, ref resultY);
    }

    PdfPoint IPdfMatrixOps.TransformPoint(in PdfMatrix matrix, in PdfPoint point)
    {
        return Transform(matrix, point);
    }

    void IPdfMatrixOps.TransformRect(in PdfMatrix matrix, ref PdfRect rect)
    {
        Transform(matrix, ref rect);
    }

    /// <summary>
    /// TryGetDifference, TryGetDistance and TryGetOffset map to TryGetX, TryGetY and TryGetPoint,
    /// which read matrix's offsetX, offsetY or both.
    /// </summary>
    bool IPdfMatrixOps.TryGetDifference(in PdfMatrix ctm, in PdfMatrix matrix, IEqualityComparer<double> comparer, out double value)
    {
        return TryGetX(ctm, matrix, comparer, out value);
    }

    bool IPdfMatrixOps.TryGetDistance(in PdfMatrix ctm, in PdfMatrix matrix, IEqualityComparer<double> comparer, out double value)
    {
        return TryGetY(ctm, matrix, comparer, out value);
    }

    bool IPdfMatrixOps.TryGetOffset(in PdfMatrix ctm, in PdfMatrix matrix, IEqualityComparer<double> comparer, out PdfPoint point)
    {
        return TryGetPoint(ctm, matrix, comparer, out point);
    }

    /// <summary>
    /// GetScaleX, GetScaleY, ToMatrix3x2 and TryGetBounds map to the public members of the same
    /// name with a 3 or 2 suffix.
    /// </summary>
    double IPdfMatrixOps.GetScaleX(in PdfMatrix matrix)
    {
        return GetScaleX3(matrix);
    }

    double IPdfMatrixOps.GetScaleY(in PdfMatrix matrix)
    {
        return GetScaleY3(matrix);
    }

    System.Numerics.Matrix3x2 IPdfMatrixOps.ToMatrix3x2(in PdfMatrix matrix, PdfPoint origin)
    {
        return ToMatrix3x23(matrix, origin);
    }

    bool IPdfMatrixOps.TryGetBounds(in PdfMatrix matrix, out PdfRect bounds)
    {
        return TryGetBounds2(matrix, out bounds);
    }
}
