/*
 * Implements IMatrixOperations for 2D affine transforms made of a 2x2 part (M11, M12, M21, M22)
 * and OffsetX/OffsetY, mapping points as x' = M11·x + M21·y + OffsetX and y' = M12·x + M22·y +
 * OffsetY. Products, inversion, translations and decompositions rewrite the matrix passed by ref
 * in place, while the point, bounds and intersection methods only read their inputs. The multiply
 * methods branch on the Kind of the operand that is not overwritten and skip work that Kind rules
 * out, so they rely on Kind matching that operand's entries. The merge methods compare entries
 * through a caller-supplied IEqualityComparer<double> and may set Kind on success.
 */
using System;
using System.Collections.Generic;
using System.Numerics;

internal sealed class AffineMatrixOperations : IMatrixOperations {
    /// <summary>
    /// Returns the determinant of the specified matrix.
    /// </summary>
    public double Determinant(in AffineTransform2 a) => a.M11 * a.M22 - a.M12 * a.M21;

    /// <summary>
    /// Inverts the specified matrix in place.
    /// </summary>
    /// <param name="a">The matrix to invert.</param>
    /// <returns><c>false</c> if the matrix cannot be inverted; otherwise, <c>true</c>.</returns>
    public bool TryInvert(ref AffineTransform2 a) {
        // An inverse exists only for a non-zero determinant of the 2x2 part; when hsc.bplt(det) is
        // true the matrix is left untouched and false is returned.
        double det = a.M11 * a.M22 - a.M12 * a.M21;
        if (hsc.bplt(det))
            return false;

        double z = 1d / det;
        // offsetX and m11 are saved because OffsetX and M11 are overwritten before their last use.
        // Example: scale 2 with offset (4, 0) gives det 4, z 0.25, new OffsetX (0·0 − 2·4)·0.25 =
        // −2 and M11 0.5, so x ↦ 2x + 4 becomes x ↦ 0.5x − 2.
        double offsetX = a.OffsetX, m11 = a.M11;
        a.OffsetX = (a.M21 * a.OffsetY - a.M22 * offsetX) * z;
        a.OffsetY = (a.M12 * offsetX - a.M11 * a.OffsetY) * z;
        a.M11 = a.M22 * z;
        a.M12 = -a.M12 * z;
        a.M21 = -a.M21 * z;
        a.M22 = m11 * z;
        return true;
    }

    /// <summary>
    /// Performs matrix multiplication and assigns the result to the second matrix.
    /// <para>This is equivalent to <code>b = a × b</code>.</para>
    /// </summary>
    /// <param name="b">The overwritten matrix.</param>
    public void PrependTransform(in AffineTransform2 a, ref AffineTransform2 b) {
        // Each branch reads only the entries that a's Kind allows to differ from identity, so Kind
        // must describe a's actual entries.
        switch (a.Kind) {
            case MatrixKind.Translation:
            // Prepending a translation (tx, ty) adds tx times b's first row plus ty times its
            // second row to b's offset and leaves the 2x2 part alone.
            b.OffsetX += a.OffsetX * b.M11 + a.OffsetY * b.M21;
            b.OffsetY += a.OffsetX * b.M12 + a.OffsetY * b.M22;
            break;
            case MatrixKind.Scaling:
            // A diagonal a scales b's first row by a.M11 and its second row by a.M22; b's offset
            // is unchanged.
            b.M11 *= a.M11;
            b.M12 *= a.M11;
            b.M21 *= a.M22;
            b.M22 *= a.M22;
            break;
            case MatrixKind.TranslationScaling:
            b.OffsetX += a.OffsetX * b.M11 + a.OffsetY * b.M21;
            b.OffsetY += a.OffsetX * b.M12 + a.OffsetY * b.M22;
            b.M11 *= a.M11;
            b.M12 *= a.M11;
            b.M21 *= a.M22;
            b.M22 *= a.M22;
            break;
            case MatrixKind.Unknown:
            // The offset is updated first because it needs b's original 2x2 entries, which the
            // lines below replace.
            b.OffsetX += a.OffsetX * b.M11 + a.OffsetY * b.M21;
            b.OffsetY += a.OffsetX * b.M12 + a.OffsetY * b.M22;

            // The new 2x2 part is built in temporaries so every product still reads b's old
            // values.
            double x = a.M11 * b.M11 + a.M12 * b.M21;
            double y = a.M11 * b.M12 + a.M12 * b.M22;
            double z = a.M21 * b.M11 + a.M22 * b.M21;
            double w = a.M21 * b.M12 + a.M22 * b.M22;
            b.M11 = x;
            b.M12 = y;
            b.M21 = z;
            b.M22 = w;
            break;
            case MatrixKind.Identity:
            default: break; // If "a" is identity there is nothing to compute.
        }
    }

    /// <summary>
    /// Performs matrix multiplication and assigns the result to the first matrix.
    /// <para>This is equivalent to <code>a = a × b</code>.</para>
    /// </summary>
    /// <param name="a">The overwritten matrix.</param>
    public void AppendTransform(ref AffineTransform2 a, in AffineTransform2 b) {
        // Here b's Kind chooses the shortcut, so b's entries must match its Kind.
        switch (b.Kind) {
            case MatrixKind.Translation:
            a.OffsetX += b.OffsetX;
            a.OffsetY += b.OffsetY;
            break;
            case MatrixKind.Scaling:
            // Appending a scale multiplies each column of a, offset included, by the matching
            // diagonal entry: the first column by b.M11, the second by b.M22.
            a.M11 *= b.M11;
            a.M12 *= b.M22;
            a.M21 *= b.M11;
            a.M22 *= b.M22;
            a.OffsetX *= b.M11;
            a.OffsetY *= b.M22;
            break;
            case MatrixKind.TranslationScaling:
            a.M11 *= b.M11;
            a.M12 *= b.M22;
            a.M21 *= b.M11;
            a.M22 *= b.M22;
            a.OffsetX = a.OffsetX * b.M11 + b.OffsetX;
            a.OffsetY = a.OffsetY * b.M22 + b.OffsetY;
            break;
            case MatrixKind.Unknown:
            // x, y and w keep a.M11, a.M22 and a.OffsetX, which are overwritten before later lines
            // still need them; every other operand is read before its own assignment, so this
            // order must be kept.
            double x = a.M11, y = a.M22, w = a.OffsetX;
            a.M11 = a.M11 * b.M11 + a.M12 * b.M21;
            a.M12 = x * b.M12 + a.M12 * b.M22;
            a.M22 = a.M21 * b.M12 + a.M22 * b.M22;
            a.M21 = a.M21 * b.M11 + y * b.M21;
            a.OffsetX = a.OffsetX * b.M11 + a.OffsetY * b.M21 + b.OffsetX;
            a.OffsetY = w * b.M12 + a.OffsetY * b.M22 + b.OffsetY;
            break;
            case MatrixKind.Identity:
            default: break; // If "b" is identity there is nothing to compute.
        }
    }

    /// <summary>
    /// Translates the specified matrix.
    /// <para>The result is the same as prepending a given translation matrix.</para>
    /// </summary>
    /// <param name="a">The target matrix.</param>
    /// <param name="b">Defines how far from the current origin the new origin is located.</param>
    public void TranslateByVector(ref AffineTransform2 a, in Point4 b) {
        // Same as prepending a translation: the vector (bslh(), bsli()) goes through the 2x2 part
        // only and is added to the offset.
        a.OffsetX += b.bslh() * a.M11 + b.bsli() * a.M21;
        a.OffsetY += b.bslh() * a.M12 + b.bsli() * a.M22;
    }

    /// <summary>Translates the specified matrix along its first axis.</summary>
    /// <param name="a">The target matrix.</param>
    /// <param name="b">The distance along the first axis.</param>
    public void TranslateAlongX(ref AffineTransform2 a, double b) {
        // Adds b times the first row, so the shift follows a's transformed first axis rather than
        // the output x axis.
        a.OffsetX += b * a.M11;
        a.OffsetY += b * a.M12;
    }

    /// <summary>Translates the specified matrix along its second axis.</summary>
    /// <param name="a">The target matrix.</param>
    /// <param name="b">The distance along the second axis.</param>
    public void TranslateAlongY(ref AffineTransform2 a, double b) {
        a.OffsetX += b * a.M21;
        a.OffsetY += b * a.M22;
    }

    /// <summary>Transforms the specified two-dimensional point by the specified matrix.</summary>
    /// <param name="a">The transformation matrix.</param>
    /// <param name="b">The horizontal position.</param>
    /// <param name="c">The vertical position.</param>
    /// <param name="d">The transformed horizontal position of the specified point.</param>
    /// <param name="e">The transformed vertical position of the specified point.</param>
    public void TransformPoint(in AffineTransform2 a, double b, double c, ref double d, ref double e) {
        // Example: M11 2, M22 3, other entries 0 and offset (1, 1) send (4, 5) to (9, 16).
        d = a.M11 * b + a.M21 * c + a.OffsetX;
        e = a.M12 * b + a.M22 * c + a.OffsetY;
    }

    /// <summary>
    /// Transforms the specified point by the specified matrix.
    /// </summary>
    /// <param name="a">The transformation matrix.</param>
    /// <param name="b">The two-dimensional point to transform.</param>
    public Point4 TransformPoint(in AffineTransform2 a, in Point4 b) => new Point4(a.M11 * b.bslh() + a.M21 * b.bsli() + a.OffsetX, a.M12 * b.bslh() + a.M22 * b.bsli() + a.OffsetY);

    /// <summary>Transforms the specified two-dimensional rectangle by the specified matrix.</summary>
    /// <param name="a">The transformation matrix.</param>
    /// <param name="b">The two-dimensional rectangle to transform.</param>
    public void TransformBounds(in AffineTransform2 a, ref BoundsRect b) {
        // yth and yti are used as the origin and ytj and ytk as the extent, so p..q and lat..longi
        // span the two sides. Example: rect (0, 0, 2, 1) under M11 0, M12 1, M21 −1, M22 0 has
        // corners (0,0), (0,2), (−1,2), (−1,0), which gives origin (−1, 0), width 1 and height 2.
        double p = b.yth, lat = b.yti;
        double q = b.yth + b.ytj, longi = b.yti + b.ytk;

        // Transformed corners of the rectangle.
        double x = p * a.M11 + lat * a.M21 + a.OffsetX;
        double y = p * a.M12 + lat * a.M22 + a.OffsetY;

        double xw = q * a.M11 + lat * a.M21 + a.OffsetX;
        double yw = q * a.M12 + lat * a.M22 + a.OffsetY;

        double xh = q * a.M11 + longi * a.M21 + a.OffsetX;
        double yh = q * a.M12 + longi * a.M22 + a.OffsetY;

        double xwh = p * a.M11 + longi * a.M21 + a.OffsetX;
        double ywh = p * a.M12 + longi * a.M22 + a.OffsetY;

        // Compute the bounding box.
        b.yth = Math.Min(Math.Min(x, xw), Math.Min(xh, xwh));
        b.yti = Math.Min(Math.Min(y, yw), Math.Min(yh, ywh));
        // Width and height are each maximum minus the new minimum, which is why yth and yti are
        // assigned first.
        b.ytj = Math.Max(Math.Max(x, xw), Math.Max(xh, xwh)) - b.yth;
        b.ytk = Math.Max(Math.Max(y, yw), Math.Max(yh, ywh)) - b.yti;
    }

    /// <summary>
    /// Solves a.M11·t + a.OffsetX = b.OffsetX and a.M12·t + a.OffsetY = b.OffsetY for t, the
    /// position on a's first axis that a maps onto b's offset. If c treats both a.M11 and a.M12 as
    /// zero there is no t, so d is NaN and the result is false.
    /// </summary>
    public bool TryFindXIntercept(in AffineTransform2 a, in AffineTransform2 b, IEqualityComparer<double> c, out double d) {
        if (c.Equals(a.M11, 0d))
            if (c.Equals(a.M12, 0d)) {
                d = double.NaN;
                return false;
            } else {
                // With a.M11 zero only the second equation constrains t, and true is returned
                // without testing the first.
                d = (b.OffsetY - a.OffsetY) / a.M12;
                return true;
            }
        else
            d = (b.OffsetX - a.OffsetX) / a.M11;

        // t came from the first equation and is accepted if a.M12 is exactly zero or the second
        // equation gives a value c calls equal. Example: M11 2, M12 4, a's offset (0, 0) and b's
        // offset (6, 12) give t 3 from both, so true.
        return Equals(a.M12, 0d) || c.Equals((b.OffsetY - a.OffsetY) / a.M12, d);
    }

    /// <summary>
    /// Mirror of TryFindXIntercept along a's second axis: it uses a.M22 and a.M21, with the M22
    /// equation tried first.
    /// </summary>
    public bool TryFindYIntercept(in AffineTransform2 a, in AffineTransform2 b, IEqualityComparer<double> c, out double d) {
        if (c.Equals(a.M22, 0d))
            if (c.Equals(a.M21, 0d)) {
                d = double.NaN;
                return false;
            } else {
                d = (b.OffsetX - a.OffsetX) / a.M21;
                return true;
            }
        else
            d = (b.OffsetY - a.OffsetY) / a.M22;

        return Equals(a.M21, 0d) || c.Equals((b.OffsetX - a.OffsetX) / a.M21, d);
    }

    /// <summary>
    /// Uses Cramer's rule to solve a.M11·u + a.M21·v = dx and a.M12·u + a.M22·v = dy, where (dx,
    /// dy) is b's offset minus a's, so that a maps (u, v) onto b's offset. A determinant that c
    /// treats as zero gives false with a default point. Example: identity a at the origin and b at
    /// (3, 4) give (3, 4).
    /// </summary>
    public bool TryFindIntersection(in AffineTransform2 a, in AffineTransform2 b, IEqualityComparer<double> c, out Point4 d) {
        double w = a.M11 * a.M22 - a.M12 * a.M21;
        if (c.Equals(w, 0d)) {
            d = default;
            return false;
        }

        double z = 1d / w;
        d = new((a.M22 * (b.OffsetX - a.OffsetX) - a.M21 * (b.OffsetY - a.OffsetY)) * z, (a.M11 * (b.OffsetY - a.OffsetY) - a.M12 * (b.OffsetX - a.OffsetX)) * z);
        return true;
    }

    /// <summary>
    /// Tests whether a matches b in everything but translation, since offsets are never compared.
    /// For an Identity or Translation b, a's 2x2 part must be identity under c, and for the scaling
    /// kinds a must be diagonal with b's scales. On success a's Kind becomes the matching kind that
    /// includes translation. For Unknown the 2x2 parts must match and Kind is left as it is. b is
    /// not changed.
    /// </summary>
    public bool TryMergeInto(ref AffineTransform2 a, ref AffineTransform2 b, IEqualityComparer<double> c) {
        switch (b.Kind) {
            case MatrixKind.Identity:
            case MatrixKind.Translation:
            if (c.Equals(1, a.M11) && c.Equals(0, a.M12) && c.Equals(0, a.M21) && c.Equals(1, a.M22)) {
                a.Kind = MatrixKind.Translation;
                break;
            }
            return false;
            case MatrixKind.Scaling:
            case MatrixKind.TranslationScaling:
            if (c.Equals(b.M11, a.M11) && c.Equals(b.M22, a.M22) && c.Equals(0, a.M12) && c.Equals(0, a.M21)) {
                a.Kind = MatrixKind.TranslationScaling;
                break;
            }
            return false;
            case MatrixKind.Unknown: return c.Equals(b.M11, a.M11) && c.Equals(b.M12, a.M12) && c.Equals(b.M21, a.M21) && c.Equals(b.M22, a.M22);
            default: return false;
        }
        return true;
    }

    /// <summary>
    /// Like TryMergeInto, but a's offsets must also match b's, or be zero for Identity and Scaling,
    /// under c; on success a's Kind becomes b's.
    /// </summary>
    public bool TryMergeExact(ref AffineTransform2 a, ref AffineTransform2 b, IEqualityComparer<double> c) {
        switch (b.Kind) {
            case MatrixKind.Identity:
            if (c.Equals(1, a.M11) && c.Equals(0, a.M12) && c.Equals(0, a.M21) && c.Equals(1, a.M22) && c.Equals(0, a.OffsetX) && c.Equals(0, a.OffsetY)) {
                a.M11 = a.M12 = a.M21 = a.M22 = a.OffsetX = a.OffsetY = 0d;
                a.Kind = MatrixKind.Identity;
                break;
            }
            return false;
            case MatrixKind.Translation:
            if (c.Equals(b.OffsetX, a.OffsetX) && c.Equals(b.OffsetY, a.OffsetY) && c.Equals(1, a.M11) && c.Equals(0, a.M12) && c.Equals(0, a.M21) && c.Equals(1, a.M22)) {
                // Writes exact 1 and 0 into the 2x2 part so that noise c tolerated does not
                // remain; the offsets keep a's own values.
                a.M11 = a.M22 = 1;
                a.M12 = a.M21 = 0;
                a.Kind = MatrixKind.Translation;
                break;
            }
            return false;
            case MatrixKind.Scaling:
            if (c.Equals(b.M11, a.M11) && c.Equals(b.M22, a.M22) && c.Equals(0, a.M12) && c.Equals(0, a.M21) && c.Equals(0, a.OffsetX) && c.Equals(0, a.OffsetY)) {
                a.M12 = a.M21 = a.OffsetX = a.OffsetY = 0;
                a.Kind = MatrixKind.Scaling;
                break;
            }
            return false;
            case MatrixKind.TranslationScaling:
            if (c.Equals(b.M11, a.M11) && c.Equals(b.M22, a.M22) && c.Equals(b.OffsetX, a.OffsetX) && c.Equals(b.OffsetY, a.OffsetY) && c.Equals(0, a.M12) && c.Equals(0, a.M21)) {
                a.M12 = a.M21 = 0;
                a.Kind = MatrixKind.TranslationScaling;
                break;
            }
            return false;
            case MatrixKind.Unknown: return c.Equals(b.M11, a.M11) && c.Equals(b.M12, a.M12) && c.Equals(b.M21, a.M21) && c.Equals(b.M22, a.M22) && c.Equals(b.OffsetX, a.OffsetX) && c.Equals(b.OffsetY, a.OffsetY);
            default: return false;
        }
        return true;
    }

    /// <summary>
    /// Length of the image of the unit x vector, which is the scale along a's first axis. Example:
    /// M11 3 and M12 4 give 5.
    /// </summary>
    public double GetScaleX(in AffineTransform2 a) => Math.Sqrt(a.M11 * a.M11 + a.M12 * a.M12);

    /// <summary>
    /// Absolute determinant: the factor by which a multiplies areas, positive even for a
    /// reflection. Example: scales 2 and 3 give 6.
    /// </summary>
    public double GetAreaScale(in AffineTransform2 a) => Math.Abs(a.M11 * a.M22 - a.M12 * a.M21);

    /// <summary>
    /// On success, splits a into a factor b, a point c and a's 2x2 part divided by b with its
    /// offset cleared, where b is |det| over the first-axis scale. It fails, with b 0 and c
    /// default, when the determinant or that scale is exactly zero.
    /// </summary>
    public bool TryDecompose(ref AffineTransform2 a, out double b, out Point4 c) {
        double whatever;

        double det = a.M11 * a.M22 - a.M12 * a.M21;
        if (det != 0) {
            double scale = Math.Sqrt(a.M11 * a.M11 + a.M12 * a.M12);
            if (scale != 0) {
                b = Math.Abs(det) / scale;
                // whatever is taken from the offsets and the un-divided entries, before the
                // division below changes them.
                whatever = b * (a.M22 * a.OffsetX - a.M21 * a.OffsetY) / det;

                bool latSkew = a.M22 != 0, longSkew = a.M21 != 0;
                if (latSkew || longSkew) {
                    double z = 1 / b;
                    a.M11 *= z;
                    a.M12 *= z;
                    a.M21 *= z;
                    a.M22 *= z;
                    // The second coordinate uses the divided M12 and M22, or M11 and M21 when M22
                    // is zero, with the original offsets. Example: uniform scale 2 with offset (4,
                    // 6) gives b 2, whatever 2·(2·4)/4 = 4, an identity 2x2 part and c (4, 6).
                    c = latSkew ? new(whatever, (a.OffsetY - whatever * a.M12) / a.M22) : new(whatever, (a.OffsetX - whatever * a.M11) / a.M21);
                    a.OffsetX = a.OffsetY = 0;
                    return true;
                }
            }
        }
        b = 0;
        c = default;
        return false;
    }

    /// <summary>
    /// Splits a into a uniform scale b = √|det|, a point c and a's 2x2 part divided by b with zero
    /// offset. When hsc.bplt(b) is true, a is untouched, c is default and false is returned, though
    /// b still holds the root.
    /// </summary>
    public bool TryDecomposeScale(ref AffineTransform2 a, out double b, out Point4 c) {
        double det = a.M11 * a.M22 - a.M12 * a.M21;

        b = Math.Sqrt(Math.Abs(det));

        if (hsc.bplt(b)) {
            c = default;
            return false;
        }

        double z = 1d / b;

        a.M11 *= z;
        a.M12 *= z;
        a.M21 *= z;
        a.M22 *= z;

        // c comes from the divided 2x2 part and the original offsets, and is negated when a
        // mirrors (det < 0). Example: scale 2 with offset (4, 6) gives det 4, b 2, an identity 2x2
        // part and c (4, 6).
        c = new(-a.M21 * a.OffsetY + a.M22 * a.OffsetX, a.M11 * a.OffsetY - a.M12 * a.OffsetX);
        if (det < 0)
            c = new(-c.bslh(), -c.bsli());

        // Reset translation.
        a.OffsetX = a.OffsetY = 0d;
        return true;
    }

    /// <summary>
    /// Passes the 2x2 entries to Matrix3x2Factory.avni with M12 and M21 negated and the offsets
    /// adjusted by b's coordinates; with b at the origin they become OffsetX and −OffsetY.
    /// </summary>
    public Matrix3x2 ToCenteredMatrix(in AffineTransform2 a, Point4 b) => Matrix3x2Factory.avni(a.M11, -a.M12, -a.M21, a.M22, a.OffsetX + (a.M11 - 1d) * b.bslh() + a.M21 * b.bsli(), (1d - a.M22) * b.bsli() - (a.OffsetY + a.M12 * b.bslh()));

    public bool TryGetBounds(in AffineTransform2 a, out BoundsRect b) {
        b = default;
        return false;
    }
}
