/*
 * An IMatrixOperations whose geometric queries treat every transform as the identity: determinant
 * and scales are 1, points, vectors and rectangles pass through unchanged, and ToMatrix yields
 * Matrix3x2.Identity. Its copy, translation and normalization methods do edit AffineTransform2
 * fields, choosing which fields to touch from the Kind tag. The explicit interface members at the
 * end forward one-to-one to the public methods.
 */
using System.Numerics;
using System.Windows.Controls;
using System.Windows;


internal sealed class TransformAdapter : IMatrixOperations {
    public TransformAdapter() {
    }
    /// <summary>
    /// The transform is ignored, so the result is 1 for every input.
    /// </summary>
    public double GetDeterminant(in AffineTransform2 transform) {
        return 1;
    }
    /// <summary>
    /// Reports true for any transform and leaves it unmodified.
    /// </summary>
    public bool IsIdentity(ref AffineTransform2 transform) {
        return true;
    }
    /// <summary>
    /// Copies only the fields that matter for the source's Kind. Fields it does not write keep the
    /// target's earlier values; a Scaling copy, for example, leaves the target's offsets and
    /// M12/M21 as they were. Identity and unrecognized kinds return without touching the target,
    /// not even its Kind.
    /// </summary>
    public void CopyTransform(in AffineTransform2 source, ref AffineTransform2 target) {
        switch (source.Kind) {
        default:
            return;
        case MatrixKind.Translation:
            // Translation forces a unit diagonal rather than copying the source's M11 and M22.
            target.M11 = target.M22 = 1;
            target.OffsetX = source.OffsetX;
            target.OffsetY = source.OffsetY;
            target.Kind = MatrixKind.Translation;
            return;
        case MatrixKind.Scaling:
            target.M11 = source.M11;
            target.M22 = source.M22;
            target.Kind = MatrixKind.Scaling;
            return;
        case MatrixKind.TranslationScaling:
            target.M11 = source.M11;
            target.M22 = source.M22;
            target.OffsetX = source.OffsetX;
            target.OffsetY = source.OffsetY;
            target.Kind = MatrixKind.TranslationScaling;
            return;
        case MatrixKind.Unknown:
            // Only Unknown reaches the full six-field copy below the switch.
            break;
        case MatrixKind.Identity:
            return;
        }
        target.M11 = source.M11;
        target.M12 = source.M12;
        target.M21 = source.M21;
        target.M22 = source.M22;
        target.OffsetX = source.OffsetX;
        target.OffsetY = source.OffsetY;
        target.Kind = MatrixKind.Unknown;
    }
    /// <summary>
    /// Behaves the same as CopyTransform, with the target parameter given first.
    /// </summary>
    public void AssignTransform(ref AffineTransform2 target, in AffineTransform2 source) {
        switch (source.Kind) {
        default:
            return;
        case MatrixKind.Translation:
            target.M11 = target.M22 = 1;
            target.OffsetX = source.OffsetX;
            target.OffsetY = source.OffsetY;
            target.Kind = MatrixKind.Translation;
            return;
        case MatrixKind.Scaling:
            target.M11 = source.M11;
            target.M22 = source.M22;
            target.Kind = MatrixKind.Scaling;
            return;
        case MatrixKind.TranslationScaling:
            target.M11 = source.M11;
            target.M22 = source.M22;
            target.OffsetX = source.OffsetX;
            target.OffsetY = source.OffsetY;
            target.Kind = MatrixKind.TranslationScaling;
            return;
        case MatrixKind.Unknown:
            break;
        case MatrixKind.Identity:
            return;
        }
        target.M11 = source.M11;
        target.M12 = source.M12;
        target.M21 = source.M21;
        target.M22 = source.M22;
        target.OffsetX = source.OffsetX;
        target.OffsetY = source.OffsetY;
        target.Kind = MatrixKind.Unknown;
    }
    public void SetTranslation(ref AffineTransform2 transform, in Point4 offset) {
        // The diagonal is reset to 1 and the offsets come from bslh and bsli. M12 and M21 are left
        // untouched.
        transform.M11 = transform.M22 = 1;
        transform.OffsetX = offset.bslh();
        transform.OffsetY = offset.bsli();
        transform.Kind = MatrixKind.Translation;
    }
    /// <summary>
    /// OffsetY keeps its earlier value. For example, offsets (3, 4) with X set to 10 become (10,
    /// 4). Any scale on the diagonal is reset to 1.
    /// </summary>
    public void SetTranslationX(ref AffineTransform2 transform, double offsetX) {
        transform.M11 = transform.M22 = 1;
        transform.OffsetX = offsetX;
        transform.Kind = MatrixKind.Translation;
    }
    /// <summary>
    /// OffsetX keeps its earlier value. Any scale on the diagonal is reset to 1.
    /// </summary>
    public void SetTranslationY(ref AffineTransform2 transform, double offsetY) {
        transform.M11 = transform.M22 = 1;
        transform.OffsetY = offsetY;
        transform.Kind = MatrixKind.Translation;
    }
    public void TransformPoint(in AffineTransform2 transform, double x, double y, ref double resultX, ref double resultY) {
        // Outputs are set to the input coordinates, whatever the transform.
        resultX = x;
        resultY = y;
    }
    /// <summary>
    /// Returns the point unchanged, whatever the transform.
    /// </summary>
    public Point4 TransformVector(in AffineTransform2 transform, in Point4 point) => point;
    /// <summary>
    /// Leaves the rect unchanged.
    /// </summary>
    public void TransformRect(in AffineTransform2 transform, ref BoundsRect rect) { }
    /// <summary>
    /// Ignores the first transform and the comparer, and always succeeds with the second
    /// transform's OffsetX.
    /// </summary>
    public bool TryGetTranslationX(in AffineTransform2 first, in AffineTransform2 second, System.Collections.Generic.IEqualityComparer<double> comparer,
        out double offsetX) {
        offsetX = second.OffsetX;
        return true;
    }
    /// <summary>
    /// Ignores the first transform and the comparer, and always succeeds with the second
    /// transform's OffsetY.
    /// </summary>
    public bool TryGetTranslationY(in AffineTransform2 first, in AffineTransform2 second, System.Collections.Generic.IEqualityComparer<double> comparer,
        out double offsetY) {
        offsetY = second.OffsetY;
        return true;
    }
    /// <summary>
    /// Ignores the first transform and the comparer, and always succeeds with the second
    /// transform's offsets as a Point4.
    /// </summary>
    public bool TryGetTranslation(in AffineTransform2 first, in AffineTransform2 second, System.Collections.Generic.IEqualityComparer<double> comparer,
        out Point4 offset) {
        offset = new(second.OffsetX, second.OffsetY);
        return true;
    }
    /// <summary>
    /// Tries to drop a unit scale, judged by the comparer. Identity and Translation succeed
    /// unchanged. Scaling with a unit diagonal becomes Identity. TranslationScaling, and Unknown
    /// with a unit linear part, become Translation and keep their offsets. Any other case returns
    /// false without changes. The first transform is not used.
    /// </summary>
    public bool TryNormalizeScale(ref AffineTransform2 first, ref AffineTransform2 transform,
        System.Collections.Generic.IEqualityComparer<double> comparer) {
        switch (transform.Kind) {
        case MatrixKind.Identity:
        case MatrixKind.Translation:
            return true;
        case MatrixKind.Scaling:
            if (comparer.Equals(transform.M11, 1) && comparer.Equals(transform.M22, 1)) {
                // Identity is stored with its diagonal zeroed, which matches the convention in
                // TryNormalizeIdentity.
                transform.M11 = transform.M22 = 0;
                transform.Kind = MatrixKind.Identity;
                return true;
            }
            return false;
        case MatrixKind.TranslationScaling:
            if (comparer.Equals(transform.M11, 1) && comparer.Equals(transform.M22, 1)) {
                transform.Kind = MatrixKind.Translation;
                return true;
            }
            return false;
        case MatrixKind.Unknown:
            // M12 and M21 must compare equal to 0 as well, or a skewed matrix would be relabelled
            // as a pure translation.
            if (comparer.Equals(transform.M11, 1) && comparer.Equals(transform.M12, 0) &&
                comparer.Equals(transform.M21, 0) && comparer.Equals(transform.M22, 1)) {
                transform.Kind = MatrixKind.Translation;
                return true;
            }
            return false;
        default:
            return false;
        }
    }
    /// <summary>
    /// Turns a transform into Identity only when every field used by its Kind holds identity values
    /// under the comparer. Those fields are then zeroed. For example, TranslationScaling with a
    /// unit diagonal and offsets (0, 0) becomes Identity, while offsets (0, 2) return false with
    /// nothing changed.
    /// </summary>
    public bool TryNormalizeIdentity(ref AffineTransform2 first, ref AffineTransform2 transform,
        System.Collections.Generic.IEqualityComparer<double> comparer) {
        switch (transform.Kind) {
        case MatrixKind.Identity:
            return true;
        case MatrixKind.Translation:
            if (comparer.Equals(transform.OffsetX, 0) && comparer.Equals(transform.OffsetY, 0)) {
                transform.M11 = transform.M22 = transform.OffsetX = transform.OffsetY = 0;
                transform.Kind = MatrixKind.Identity;
                return true;
            }
            return false;
        case MatrixKind.Scaling:
            if (comparer.Equals(transform.M11, 1) && comparer.Equals(transform.M22, 1)) {
                transform.M11 = transform.M22 = 0;
                transform.Kind = MatrixKind.Identity;
                return true;
            }
            return false;
        case MatrixKind.TranslationScaling:
            if (comparer.Equals(transform.M11, 1) && comparer.Equals(transform.M22, 1) &&
                comparer.Equals(transform.OffsetX, 0) && comparer.Equals(transform.OffsetY, 0)) {
                transform.M11 = transform.M22 = transform.OffsetX = transform.OffsetY = 0;
                transform.Kind = MatrixKind.Identity;
                return true;
            }
            return false;
        case MatrixKind.Unknown:
            if (comparer.Equals(transform.M11, 1) && comparer.Equals(transform.M12, 0) && comparer.Equals(transform.M21, 0) &&
                comparer.Equals(transform.M22, 1) && comparer.Equals(transform.OffsetX, 0) && comparer.Equals(transform.OffsetY, 0)) {
                transform.M11 = transform.M12 = transform.M21 = transform.M22 = transform.OffsetX = transform.OffsetY = 0;
                transform.Kind = MatrixKind.Identity;
                return true;
            }
            return false;
        default:
            return false;
        }
    }
    /// <summary>
    /// The transform is ignored, so the X scale is 1 for every input.
    /// </summary>
    public double GetScaleX(in AffineTransform2 transform) {
        return 1;
    }
    /// <summary>
    /// The transform is ignored, so the Y scale is 1 for every input.
    /// </summary>
    public double GetScaleY(in AffineTransform2 transform) {
        return 1;
    }
    /// <summary>
    /// Always succeeds with scale 1 and a default offset, and leaves the transform as it was.
    /// </summary>
    public bool TryDecompose(ref AffineTransform2 transform, out double scale,
        out Point4 offset) {
        scale = 1;
        offset = new();
        return true;
    }
    /// <summary>
    /// Same result as TryDecompose: scale 1, a default offset and true, with the transform
    /// unchanged.
    /// </summary>
    public bool TryDecomposeInverse(ref AffineTransform2 transform, out double scale,
        out Point4 offset) {
        scale = 1;
        offset = new();
        return true;
    }
    /// <summary>
    /// Neither the transform nor the origin affects the result.
    /// </summary>
    public Matrix3x2 ToMatrix(in AffineTransform2 transform, Point4 origin) {
        return Matrix3x2.Identity;
    }
    /// <summary>
    /// Always succeeds with the value from BoundsRect.ytn(), whatever the transform.
    /// </summary>
    public bool TryGetBounds(in AffineTransform2 transform, out BoundsRect bounds) {
        bounds = BoundsRect.ytn();
        return true;
    }
    /// <summary>
    /// Each explicit member forwards to the public method of the same role. The three members
    /// sharing one name are told apart by their parameters: a coordinate pair, a Point4 or a
    /// BoundsRect.
    /// </summary>
    double IMatrixOperations.__n53e6da8aa25d70e6de76ff70(in AffineTransform2 transform) {
        return GetDeterminant(in transform);
    }
    void IMatrixOperations.__n38d978b59c180d30880926c5(in AffineTransform2 source, ref AffineTransform2 target) {
        CopyTransform(in source, ref target);
    }
    void IMatrixOperations.__nf44c7dc046bfe2a1eb8fd46f(ref AffineTransform2 target, in AffineTransform2 source) {
        AssignTransform(ref target, in source);
    }
    void IMatrixOperations.__nbf515153d52c396671892eb0(ref AffineTransform2 transform, in Point4 offset) {
        SetTranslation(ref transform, in offset);
    }
    void IMatrixOperations.__n56728b8b208d5cb29998e119(in AffineTransform2 transform, double x, double y, ref double resultX, ref double resultY) {
        TransformPoint(in transform, x, y, ref resultX, ref resultY);
    }
    Point4 IMatrixOperations.__n56728b8b208d5cb29998e119(in AffineTransform2 transform, in Point4 point) {
        return TransformVector(in transform, in point);
    }
    void IMatrixOperations.__n56728b8b208d5cb29998e119(in AffineTransform2 transform, ref BoundsRect rect) {
        TransformRect(in transform, ref rect);
    }
    bool IMatrixOperations.__n6b1ef7981b47a7cfd306e917(in AffineTransform2 first, in AffineTransform2 second, System.Collections.Generic.IEqualityComparer<double> comparer, out double offsetX) {
        return TryGetTranslationX(in first, in second, comparer, out offsetX);
    }
    bool IMatrixOperations.__nd5a28d2e8775a7f59216e0fb(in AffineTransform2 first, in AffineTransform2 second, System.Collections.Generic.IEqualityComparer<double> comparer, out double offsetY) {
        return TryGetTranslationY(in first, in second, comparer, out offsetY);
    }
    bool IMatrixOperations.__neb0de5476eb211dd8c64f985(in AffineTransform2 first, in AffineTransform2 second, System.Collections.Generic.IEqualityComparer<double> comparer, out Point4 offset) {
        return TryGetTranslation(in first, in second, comparer, out offset);
    }
    double IMatrixOperations.__na193c0fa822be3ab18aebae0(in AffineTransform2 transform) {
        return GetScaleX(in transform);
    }
    double IMatrixOperations.__nb7222501b93490098bb3a727(in AffineTransform2 transform) {
        return GetScaleY(in transform);
    }
    Matrix3x2 IMatrixOperations.__n9ba41f118b39eae5f69bd507(in AffineTransform2 transform, Point4 origin) {
        return ToMatrix(in transform, origin);
    }
    bool IMatrixOperations.__n937378d65d3df4aee4d7ff16(in AffineTransform2 transform, out BoundsRect bounds) {
        return TryGetBounds(in transform, out bounds);
    }
}
