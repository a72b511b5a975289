/*
 * A TransformHandler for transforms that act as the identity. Scale, determinant, decomposition
 * and matrix queries report neutral values, point and bounds transforms hand their input back, and
 * translation queries read ayoe and ayof of the right-hand transform. The copy methods move fields
 * between AffineTransform values according to the kind tag ayog. AreEqual and AreClose inspect a
 * transform and may rewrite it to the simpler Translation or Identity kind. The explicit interface
 * members at the end forward to the public methods.
 */
using System;
using System.Collections.Generic;
using System.Numerics;

internal sealed class IdentityHandler : TransformHandler
{
    public IdentityHandler()
    {
        // Empty
    }

    /// <summary>
    /// Always 1, whatever the matrix holds.
    /// </summary>
    public double GetScaleX(in AffineTransform matrix)
    {
        return 1;
    }

    /// <summary>
    /// Never changes the matrix and always reports success.
    /// </summary>
    public bool TryNormalize(ref AffineTransform foundMatrix)
    {
        return true;
    }

    /// <summary>
    /// Copies into right only the fields that left's kind uses, then sets right's kind to match.
    /// Fields outside that kind keep their old values in right. An Identity or unrecognised kind
    /// leaves right untouched.
    /// </summary>
    public void CopyTransform(in AffineTransform left, ref AffineTransform right)
    {
        TransformKind type = left.ayog;
        switch (type)
        {
            case TransformKind.Identity:
                break;

            // A translation fixes ayoa and ayod at 1 instead of copying them.
            case TransformKind.Translation:
                right.ayoa = right.ayod = 1;
                right.ayoe = left.ayoe;
                right.ayof = left.ayof;
                right.ayog = TransformKind.Translation;
                break;

            // Scaling copies only ayoa and ayod; right's ayoe and ayof stay as they were.
            case TransformKind.Scaling:
                right.ayoa = left.ayoa;
                right.ayod = left.ayod;
                right.ayog = TransformKind.Scaling;
                break;

            case TransformKind.TranslationScaling:
                right.ayoa = left.ayoa;
                right.ayod = left.ayod;
                right.ayoe = left.ayoe;
                right.ayof = left.ayof;
                right.ayog = TransformKind.TranslationScaling;
                break;

            // Only the Unknown kind copies ayob and ayoc.
            case TransformKind.Unknown:
                right.ayoa = left.ayoa;
                right.ayob = left.ayob;
                right.ayoc = left.ayoc;
                right.ayod = left.ayod;
                right.ayoe = left.ayoe;
                right.ayof = left.ayof;
                right.ayog = TransformKind.Unknown;
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Mirror of CopyTransform in the other direction: fields are taken from right, chosen by
    /// right's kind, and written into left.
    /// </summary>
    public void ApplyTransform(ref AffineTransform left, in AffineTransform right)
    {
        TransformKind type = right.ayog;
        switch (type)
        {
            case TransformKind.Identity:
                break;

            case TransformKind.Translation:
                left.ayoa = left.ayod = 1;
                left.ayoe = right.ayoe;
                left.ayof = right.ayof;
                left.ayog = TransformKind.Translation;
                break;

            case TransformKind.Scaling:
                left.ayoa = right.ayoa;
                left.ayod = right.ayod;
                left.ayog = TransformKind.Scaling;
                break;

            case TransformKind.TranslationScaling:
                left.ayoa = right.ayoa;
                left.ayod = right.ayod;
                left.ayoe = right.ayoe;
                left.ayof = right.ayof;
                left.ayog = TransformKind.TranslationScaling;
                break;

            case TransformKind.Unknown:
                left.ayoa = right.ayoa;
                left.ayob = right.ayob;
                left.ayoc = right.ayoc;
                left.ayod = right.ayod;
                left.ayoe = right.ayoe;
                left.ayof = right.ayof;
                left.ayog = TransformKind.Unknown;
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Makes matrix a pure Translation: ayoa and ayod become 1, and ayoe and ayof take
    /// translation.bgln() and bglo(). ayob and ayoc are not touched.
    /// </summary>
    public void SetTranslation(ref AffineTransform matrix, in ColorValue translation)
    {
        matrix.ayoa = matrix.ayod = 1;
        matrix.ayoe = translation.bgln();
        matrix.ayof = translation.bglo();
        matrix.ayog = TransformKind.Translation;
    }

    /// <summary>
    /// Sets only ayoe, so an existing ayof survives. For example, a Translation with ayof 4 called
    /// with 3 ends with ayoe 3 and ayof 4.
    /// </summary>
    public void OffsetX(ref AffineTransform matrix, double translation)
    {
        matrix.ayoa = matrix.ayod = 1;
        matrix.ayoe = translation;
        matrix.ayog = TransformKind.Translation;
    }

    /// <summary>
    /// Counterpart of OffsetX that sets only ayof.
    /// </summary>
    public void OffsetY(ref AffineTransform matrix, double translation)
    {
        matrix.ayoa = matrix.ayod = 1;
        matrix.ayof = translation;
        matrix.ayog = TransformKind.Translation;
    }

    public void TransformPoint(in AffineTransform matrix, double horizontal, double vertical, ref double x, ref double y)
    {
    }

    /// <summary>
    /// Returns the point as is; matrix is not read.
    /// </summary>
    public ColorValue TransformPoint(in AffineTransform matrix, in ColorValue point)
    {
        return point;
    }

    /// <summary>
    /// Leaves box unchanged.
    /// </summary>
    public void TransformBounds(in AffineTransform matrix, ref BoundingRect box)
    {
    }

    /// <summary>
    /// Always succeeds with right.ayoe; left and comparer are not consulted.
    /// </summary>
    public bool TryGetTranslationX(in AffineTransform left, in AffineTransform right, IEqualityComparer<double> comparer, out double result)
    {
        result = right.ayoe;
        return true;
    }

    public bool TryGetTranslationY(in AffineTransform left, in AffineTransform right, IEqualityComparer<double> comparer, out double result)
    {
        result = right.ayof;
        return true;
    }

    /// <summary>
    /// Packs right.ayoe and right.ayof into a ColorValue, again ignoring left and comparer.
    /// </summary>
    public bool TryGetTranslation(in AffineTransform left, in AffineTransform right, IEqualityComparer<double> comparer, out ColorValue result)
    {
        result = new ColorValue(right.ayoe, right.ayof);
        return true;
    }

    /// <summary>
    /// Only result is read, and it may be rewritten. When its linear part compares as 1, 0, 0, 1
    /// under comparer, the kind is downgraded and true is returned. Identity and Translation are
    /// accepted as they are, and transform is never read.
    /// </summary>
    public bool AreEqual(ref AffineTransform transform, ref AffineTransform result, IEqualityComparer<double> comparer)
    {
        switch (result.ayog)
        {
            default:
                return false;

            case TransformKind.Identity:
            case TransformKind.Translation:
                return true;

            // Scale 1 in both fields leaves nothing, so the fields are zeroed and the kind becomes
            // Identity.
            case TransformKind.Scaling:
                if (comparer.Equals(result.ayoa, 1) && comparer.Equals(result.ayod, 1))
                {
                    result.ayoa = result.ayod = 0;
                    result.ayog = TransformKind.Identity;
                    return true;
                }
                return false;

            // Unit scale with an offset becomes a Translation, and ayoe and ayof are kept.
            case TransformKind.TranslationScaling:
                if (comparer.Equals(result.ayoa, 1) && comparer.Equals(result.ayod, 1))
                {
                    result.ayog = TransformKind.Translation;
                    return true;
                }
                return false;

            // For example, ayoa 1, ayob 0, ayoc 0, ayod 1, ayoe 5, ayof 7 becomes a Translation by
            // (5, 7). Any other linear part returns false and leaves result unchanged.
            case TransformKind.Unknown:
                if (comparer.Equals(result.ayoa, 1) && comparer.Equals(result.ayob, 0) && comparer.Equals(result.ayoc, 0) && comparer.Equals(result.ayod, 1))
                {
                    result.ayog = TransformKind.Translation;
                    return true;
                }
                return false;
        }
    }

    /// <summary>
    /// Stricter than AreEqual: true only when result reduces to Identity, so any non-zero
    /// translation fails. On success the fields the kind uses are zeroed and the kind is set to
    /// Identity; on failure result is left alone.
    /// </summary>
    public bool AreClose(ref AffineTransform transform, ref AffineTransform result, IEqualityComparer<double> comparer)
    {
        TransformKind type = result.ayog;
        switch (type)
        {
            default:
                return false;

            case TransformKind.Identity:
                return true;

            // For example, ayoe 0 and ayof 0 turn into Identity, while ayoe 2 returns false.
            case TransformKind.Translation:
                if (comparer.Equals(result.ayoe, 0) && comparer.Equals(result.ayof, 0))
                {
                    result.ayoa = result.ayod = result.ayoe = result.ayof = 0;
                    result.ayog = TransformKind.Identity;
                    return true;
                }
                return false;

            case TransformKind.Scaling:
                if (comparer.Equals(result.ayoa, 1) && comparer.Equals(result.ayod, 1))
                {
                    result.ayoa = result.ayod = 0;
                    result.ayog = TransformKind.Identity;
                    return true;
                }
                return false;

            case TransformKind.TranslationScaling:
                if (comparer.Equals(result.ayoa, 1) && comparer.Equals(result.ayod, 1) && comparer.Equals(result.ayoe, 0) && comparer.Equals(result.ayof, 0))
                {
                    result.ayoa = result.ayod = result.ayoe = result.ayof = 0;
                    result.ayog = TransformKind.Identity;
                    return true;
                }
                return false;

            case TransformKind.Unknown:
                if (comparer.Equals(result.ayoa, 1) && comparer.Equals(result.ayob, 0) && comparer.Equals(result.ayoc, 0) && comparer.Equals(result.ayod, 1) && comparer.Equals(result.ayoe, 0) && comparer.Equals(result.ayof, 0))
                {
                    result.ayoa = result.ayob = result.ayoc = result.ayod = result.ayoe = result.ayof = 0;
                    result.ayog = TransformKind.Identity;
                    return true;
                }
                return false;
        }
    }

    public double GetScaleY(in AffineTransform matrix)
    {
        return 1;
    }

    public double GetDeterminant(in AffineTransform matrix)
    {
        return 1;
    }

    /// <summary>
    /// Reports scale 1 and a default translation without touching matrix; DecomposeInverse does the
    /// same.
    /// </summary>
    public bool Decompose(ref AffineTransform matrix, out double scaleOut, out ColorValue translationOut)
    {
        scaleOut = 1;
        translationOut = default(ColorValue);
        return true;
    }

    public bool DecomposeInverse(ref AffineTransform matrix, out double scaleOut, out ColorValue translationOut)
    {
        scaleOut = 1;
        translationOut = default(ColorValue);
        return true;
    }

    /// <summary>
    /// Returns Matrix3x2.Identity whatever translation is passed.
    /// </summary>
    public Matrix3x2 ToMatrix3(in AffineTransform matrix, ColorValue translation)
    {
        return Matrix3x2.Identity;
    }

    /// <summary>
    /// Always succeeds with BoundingRect.xit().
    /// </summary>
    public bool TryGetBounds(in AffineTransform matrix, out BoundingRect result)
    {
        result = BoundingRect.xit();
        return true;
    }

    #region Explicit TransformHandler implementation

    /// <summary>
    /// MeasureLength forwards to GetScaleX and so returns 1.
    /// </summary>
    double TransformHandler.MeasureLength(in AffineTransform matrix)
    {
        return GetScaleX(in matrix);
    }

    void TransformHandler.CopyPoint(in AffineTransform left, ref AffineTransform right)
    {
        CopyTransform(in left, ref right);
    }

    void TransformHandler.AssignPoint(ref AffineTransform left, in AffineTransform right)
    {
        ApplyTransform(ref left, in right);
    }

    void TransformHandler.ApplyTransform(ref AffineTransform matrix, in ColorValue translation)
    {
        SetTranslation(ref matrix, in translation);
    }

    void TransformHandler.ToPolar(in AffineTransform matrix, double horizontal, double vertical, ref double x, ref double y)
    {
        TransformPoint(in matrix, horizontal, vertical, ref x, ref y);
    }

    ColorValue TransformHandler.Transform(in AffineTransform matrix, in ColorValue point)
    {
        return TransformPoint(in matrix, in point);
    }

    void TransformHandler.Project(in AffineTransform matrix, ref BoundingRect box)
    {
        TransformBounds(in matrix, ref box);
    }

    /// <summary>
    /// TryGetDistance, TryGetAngle and TryGetVector map to the X, Y and combined translation reads
    /// above.
    /// </summary>
    bool TransformHandler.TryGetDistance(in AffineTransform left, in AffineTransform right, IEqualityComparer<double> comparer, out double result)
    {
        return TryGetTranslationX(in left, in right, comparer, out result);
    }

    bool TransformHandler.TryGetAngle(in AffineTransform left, in AffineTransform right, IEqualityComparer<double> comparer, out double result)
    {
        return TryGetTranslationY(in left, in right, comparer, out result);
    }

    bool TransformHandler.TryGetVector(in AffineTransform left, in AffineTransform right, IEqualityComparer<double> comparer, out ColorValue result)
    {
        return TryGetTranslation(in left, in right, comparer, out result);
    }

    /// <summary>
    /// GetX forwards to GetScaleY and GetY to GetDeterminant, so both return 1.
    /// </summary>
    double TransformHandler.GetX(in AffineTransform matrix)
    {
        return GetScaleY(in matrix);
    }

    double TransformHandler.GetY(in AffineTransform matrix)
    {
        return GetDeterminant(in matrix);
    }

    Matrix3x2 TransformHandler.ToMatrix(in AffineTransform matrix, ColorValue translation)
    {
        return ToMatrix3(in matrix, translation);
    }

    bool TransformHandler.TryProject(in AffineTransform matrix, out BoundingRect result)
    {
        return TryGetBounds(in matrix, out result);
    }
    #endregion
}
