using System;
using System.Collections.Generic;
using GemBox;
using GemBox.Pdf;

namespace GemBox.Pdf.Content {

    /// <summary>
    /// An affine matrix, i.e., 2-dimensional linear transformation (scaling, rotation, translation, and skewing).
    /// </summary>
    /// <remarks>
    /// See also "4.2.2 Common Transformations" in "ISO_32000-1_2008".<br/>
    /// In PDF, while the <c>m11</c>/<c>m12</c>/<c>m21</c>/<c>m22</c> values are rations, the <c>offsetX</c>/<c>offsetY</c> values are units.<br/>
    /// While PDF is populated with rotation matrix, it is rarely combined with translation matrix to perform rotation about a particular point.
    /// While PDF is populated with uniform scaling matrix, it is rarely combined with translation matrix to perform a scaling about a particular point.
    /// </remarks>
    internal struct PdfMatrix : IEquatable<PdfMatrix> {

        /// <summary>
        /// Defines a transformation, in the matrix sense, that does nothing. Also known as the "identity" transformation.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public static PdfMatrix Identity => identity;
        /// <summary>
        /// Every tolerance-based comparison and hash goes through this one comparer.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static readonly IEqualityComparer<double> comparer = PdfDoubleComparer.Default;

        /// <summary>
        /// This array is indexed by (int)type, so each entry's position must equal the numeric
        /// value of its PdfMatrixTypes member. The constructor builds Scaling | Translation, and
        /// that value must select the translation-scaling entry.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static readonly Matrices.IPdfMatrixExtender[] extenders = {
            new Matrices.PdfIdentityMatrixExtender(),
            new Matrices.PdfTranslationMatrixExtender(),
            new Matrices.PdfScalingMatrixExtender(),
            new Matrices.PdfTranslationScalingMatrixExtender(),
            new Matrices.PdfUnknownMatrixExtender(),
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfMatrix"/> structure with the specified values.
        /// </summary>
        /// <param name="m11">The value in the first row and first column of the matrix.</param>
        /// <param name="m12">The value in the first row and second column of the matrix.</param>
        /// <param name="m21">The value in the second row and first column of the matrix.</param>
        /// <param name="m22">The value in the second row and second column of the matrix.</param>
        /// <param name="offsetX">The value in the third row and first column of the matrix.</param>
        /// <param name="offsetY">The value in the third row and second column of the matrix.</param>
        public PdfMatrix(double m11, double m12, double m21, double m22, double offsetX, double offsetY) {
            this.m11 = m11;
            this.m12 = m12;
            this.m21 = m21;
            this.m22 = m22;
            this.offsetX = offsetX;
            this.offsetY = offsetY;
            // Zero and one are tested exactly. A rotation whose sine is only near zero, such as
            // CreateRotation(180) with sin about 1.2e-16, is therefore classified Unknown and
            // takes the general path.
            if (this.m12 == 0 && this.m21 == 0) {
                type = Matrices.PdfMatrixTypes.Identity;
                if (this.m11 != 1 || this.m22 != 1)
                    type = Matrices.PdfMatrixTypes.Scaling;
                if (this.offsetX != 0 || this.offsetY != 0)
                    type |= Matrices.PdfMatrixTypes.Translation;
                // When no flag is set, m11 and m22 are stored as 0 so the fields match those of
                // default(PdfMatrix). Anything that reads the raw fields must check type ==
                // default first, as M11, M22, ToString, ToDrawing and GetHashCode do.
                if (type == default) {
                    this.m11 = this.m22 = 0;
                }
            } else {
                type = Matrices.PdfMatrixTypes.Unknown;
            }
        }

        /// <summary>
        /// The X <see cref="double"/> value that represents the X dimension value.
        /// </summary>
        public double M11 => type == default ? 1 : m11;

        /// <summary>
        /// The X <see cref="double"/> value that represents the Y component of the X basis vector.
        /// </summary>
        public double M12 => m12;

        /// <summary>
        /// The X <see cref="double"/> value that represents the X component of the Y basis vector.
        /// </summary>
        public double M21 => m21;

        /// <summary>
        /// The X <see cref="double"/> value that represents the Y dimension value.
        /// </summary>
        public double M22 => type == default ? 1 : m22;

        /// <summary>
        /// The X <see cref="double"/> value that represents the X dimension unit.
        /// </summary>
        public double OffsetX => offsetX;

        /// <summary>
        /// The X <see cref="double"/> value that represents the Y dimension unit.
        /// </summary>
        public double OffsetY => offsetY;

        /// <summary>
        /// Gets a value that indicates whether the current <see cref="PdfMatrix"/> instance is the identity transformation.
        /// </summary>
        public bool IsIdentity => type == default || this.Equals(Identity);

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal bool IsDistinguishedIdentity => type == Matrices.PdfMatrixTypes.Identity;

        /// <summary>
        /// This is true only for a horizontal shear: the X component of the Y basis is non-zero
        /// while the Y component of the X basis is exactly zero.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal bool IsObliqueSimulated => m12 == 0 && m21 != 0;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal PdfPoint Offset => new PdfPoint(offsetX, offsetY);

        /// <summary>
        /// Prepends a translation by the specified amounts in their respective directions to the current <see cref="PdfMatrix"/>.
        /// </summary>
        /// <param name="offsetX">The X value by which to translate.</param>
        /// <param name="offsetY">The Y value by which to translate.</param>
        public void Translate(double offsetX, double offsetY) {
            // The translation is prepended, so it is applied to points before the existing
            // transform.
            PdfMatrix additionalTransform = CreateTranslation(offsetX, offsetY);
            Prepend(ref additionalTransform);
        }

        /// <summary>
        /// Prepends a rotation by the specified angle in a clockwise direction to the current<see cref="PdfMatrix"/>, around the specified point.
        /// </summary>
        /// <param name="angle">The amount by which to rotate, in degrees.</param>
        /// <param name="centerX">The X center point of rotation.</param>
        /// <param name="centerY">The Y center point of rotation.</param>
        public void Rotate(double angle, double centerX = 0, double centerY = 0) {
            PdfMatrix additionalTransform = CreateRotation(angle, centerX, centerY);
            Prepend(ref additionalTransform);
        }

        /// <summary>
        /// Prepends the specified scale vector (scaleX and scaleY) to the current <see cref="PdfMatrix"/>, using the specified center point.
        /// </summary>
        /// <param name="scaleX">A value for X by which to scale.</param>
        /// <param name="scaleY">A value for Y by which to scale.</param>
        /// <param name="centerX">The X center point of scaling.</param>
        /// <param name="centerY">The Y center point of scaling.</param>
        public void Scale(double scaleX, double scaleY, double centerX = 0, double centerY = 0) {
            PdfMatrix additionalTransform = CreateScaling(scaleX, scaleY, centerX, centerY);
            Prepend(ref additionalTransform);
        }

        /// <summary>
        /// Creates a translation transform by the specified amounts in their respective directions.
        /// </summary>
        /// <param name="offsetX">The X value by which to translate.</param>
        /// <param name="offsetY">The Y value by which to translate.</param>
        /// <returns>The created transform.</returns>
        public static PdfMatrix CreateTranslation(double offsetX, double offsetY)
            => new PdfMatrix(1, 0, 0, 1, offsetX, offsetY);

        internal static PdfMatrix CreateRotation(double angle, double centerX = 0, double centerY = 0) {
            // The angle is reduced before conversion to radians. A negative angle stays negative,
            // which Sin and Cos accept.
            angle %= 360;
            angle *= Math.PI / 180;

            double sin = Math.Sin(angle);
            double cos = Math.Cos(angle);
            // dx and dy keep the center fixed. For angle 90 and center (10, 0), dx = 10 and dy =
            // -10, and (10, 0) maps back to about (10, 0).
            double dx = centerX * (1 - cos) + centerY * sin;
            double dy = centerY * (1 - cos) - centerX * sin;

            // The rows (cos, sin) and (-sin, cos) turn +X toward +Y for a positive angle: at 90
            // degrees, (1, 0) maps to about (0, 1).
            return new PdfMatrix(cos, sin, -sin, cos, dx, dy);
        }

        private static PdfMatrix CreateScaling(double scaleX, double scaleY, double centerX = 0, double centerY = 0) {
            // The offset keeps the center fixed. With scaleX 2 about centerX 10, offsetX is -10,
            // and 10 maps to 2 * 10 - 10 = 10.
            return new PdfMatrix(scaleX, 0, 0, scaleY, centerX - scaleX * centerX, centerY - scaleY * centerY);
        }

        internal static PdfMatrix CreateRectangleTransformation(PdfRect srcRect, PdfRect destRect) {
            // There is no check here, so a zero-width or zero-height source gives an infinite or
            // NaN scale. A source at (0, 0) sized 100 by 50, mapped onto a destination at (10, 20)
            // sized 200 by 100, gives scales 2 and 2 and offsets 10 and 20.
            double scaleX = destRect.width / srcRect.width;
            double scaleY = destRect.height / srcRect.height;

            return new PdfMatrix(scaleX, 0, 0, scaleY, -srcRect.left * scaleX + destRect.left, -srcRect.bottom * scaleY + destRect.bottom);
        }

        /// <summary>
        /// Prepends an additional matrix transform to the current <see cref="PdfMatrix"/>.
        /// </summary>
        /// <param name="additionalTransform">The matrix by which to prepend the transform.</param>
        internal void Prepend(ref PdfMatrix additionalTransform) => extenders[(int)type].Prepend(ref additionalTransform, ref this);

        internal void Append(ref PdfMatrix additionalTransform) => extenders[(int)type].Append(ref this, ref additionalTransform);

        /// <summary>
        /// Translates the property values of the current <see cref="PdfMatrix"/> by the specified offset values in their respective directions.
        /// </summary>
        /// <param name="offset">The offset by which to translate.</param>
        internal void Translate(PdfPoint offset) {
            // Zero offsets return early, which leaves the matrix and its type unchanged.
            if (offset.X == 0 && offset.Y == 0)
                return;
            extenders[(int)type].Translate(ref this, ref offset);
        }

        internal void TranslateHorizontal(double offsetX) {
            if (offsetX == 0)
                return;
            extenders[(int)type].TranslateHorizontal(ref this, offsetX);
        }

        internal void TranslateVertical(double offsetY) {
            if (offsetY == 0)
                return;
            extenders[(int)type].TranslateVertical(ref this, offsetY);
        }

        /// <summary>
        /// Returns the result of applying a transform to the specified point.
        /// </summary>
        /// <param name="point">The point to transform.</param>
        /// <returns>The point of the transform.</returns>
        public PdfPoint Transform(PdfPoint point) => extenders[(int)type].Transform(ref this, ref point);


        /// <summary>
        /// Applies the transform to the specified rectangle.
        /// </summary>
        /// <param name="rect">The rectangle to transform.</param>
        internal void Transform(ref PdfRect rect) => extenders[(int)type].Transform(ref this, ref rect);


        /// <summary>
        /// Applies the transform to the specified quad.
        /// </summary>
        /// <param name="quad">The quad to transform.</param>
        public void Transform(ref PdfQuad quad) {
            // The extender is looked up once. Each corner is transformed on its own, so a rotated
            // quad keeps its true corners.
            var extender = extenders[(int)type];
            quad.point0 = extender.Transform(ref this, ref quad.point0);
            quad.point1 = extender.Transform(ref this, ref quad.point1);
            quad.point2 = extender.Transform(ref this, ref quad.point2);
            quad.point3 = extender.Transform(ref this, ref quad.point3);
        }

        /// <summary>
        /// Inverts this matrix, if possible.
        /// </summary>
        /// <returns><see langword="true"/> if the operation was successful; otherwise <see langword="false"/>.</returns>
        public bool Invert() => extenders[(int)type].Invert(ref this);

        /// <summary>
        /// A displacement exists only when both linear parts match within comparer. Otherwise value
        /// is NaN and the method returns false without consulting the extender.
        /// </summary>
        internal bool TryGetDisplacement(ref PdfMatrix next, bool isVertical, out double value) {
            var extender = extenders[(int)type];
            if (extender.EqualsLinear(ref this, ref next, comparer)) {
                return isVertical ?
                    extender.TryGetVerticalDisplacement(ref this, ref next, comparer, out value) :
                    extender.TryGetHorizontalDisplacement(ref this, ref next, comparer, out value);
            } else {
                value = double.NaN;
                return false;
            }
        }

        /// <summary>
        /// This works as the overload above, but value is default(PdfPoint) on failure.
        /// </summary>
        internal bool TryGetDisplacement(ref PdfMatrix next, out PdfPoint value) {
            var extender = extenders[(int)type];
            if (extender.EqualsLinear(ref this, ref next, comparer)) {
                return extender.TryGetDisplacement(ref this, ref next, comparer, out value);
            } else {
                value = default;
                return false;
            }
        }

        internal void CalculateTextFactors(out double sqrtM11Pow2PlusM12Pow2, out double absM11M22MinusM12M21) {
            var extender = extenders[(int)type];
            sqrtM11Pow2PlusM12Pow2 = extender.SqrtM11Pow2PlusM12Pow2(ref this);
            absM11M22MinusM12M21 = extender.AbsM11M22MinusM12M21(ref this);
        }

        internal bool DecomposeTextTransform(out double fontSize, out PdfPoint baselineOrigin) =>
            extenders[(int)type].DecomposeTextTransform(ref this, out fontSize, out baselineOrigin);


        internal bool Decompose(out double rotation, out double scaleX, out double scaleY) {
            // This reads the properties rather than the fields, so an identity stored as zeros
            // decomposes as scale 1 and not as an all-zero matrix.
            double pdfMatrixM11 = this.M11;
            double pdfMatrixM12 = this.M12;
            double pdfMatrixM21 = this.M21;
            double pdfMatrixM22 = this.M22;
            double det = pdfMatrixM11 * pdfMatrixM22 - pdfMatrixM12 * pdfMatrixM21;

            if (pdfMatrixM11 != 0 || pdfMatrixM12 != 0) {
                double m = Math.Sqrt(pdfMatrixM11 * pdfMatrixM11 + pdfMatrixM12 * pdfMatrixM12);
                // The rotation is in degrees and is negative when m12 is positive. For (0, 1, -1,
                // 0): m = 1 and acos(0) is 90 degrees, so rotation = -90 and scaleY = det / m = 1.
                // For (2, 0, 0, 3): rotation is 0, scaleX is 2 and scaleY is 6 / 2 = 3.
                rotation = 180 / Math.PI * Math.Acos(pdfMatrixM11 / m) * (pdfMatrixM12 < 0 ? 1 : -1);
                scaleX = m;
                // det keeps its sign, so a reflection shows up as a negative scaleY.
                scaleY = det / m;
            } else if (pdfMatrixM21 != 0 || pdfMatrixM22 != 0) {
                // This branch is reached only when the first row is zero, so det is 0 here and
                // scaleX always comes out 0.
                double m = Math.Sqrt(pdfMatrixM21 * pdfMatrixM21 + pdfMatrixM22 * pdfMatrixM22);
                rotation = 90 - Math.Acos(-pdfMatrixM21 / m) * (pdfMatrixM22 < 0 ? 1 : -1);
                scaleX = det / m;
                scaleY = m;
            } else {
                // All four linear entries are zero, so no rotation or scale can be recovered.
                rotation = 0;
                scaleX = 0;
                scaleY = 0;
                return false;
            }

            return true;
        }

        internal bool TryGetRotateFlip(out Drawing.Imaging.Options.RotateFlipType rotateFlipType, out double width, out double height) {
            // Entries within 0.0001 of zero count as zero, so only a rotation by a multiple of 90
            // degrees, flipped or not, can match one of the branches below.
            const double tolerance = 0.0001;
            var center = this.Transform(new PdfPoint(0.5, 0.5));

            // This check must come before the scaling branch, which reads the raw m11 and m22 that
            // an identity stores as 0.
            if (type == default) {
                rotateFlipType = Drawing.Imaging.Options.RotateFlipType.RotateNoneFlipNone;
                width = 1;
                height = 1;
                return Math.Abs(center.X - width / 2) < tolerance &&
                       Math.Abs(center.Y - height / 2) < tolerance;
            } else if (m11 > tolerance &&
                       Math.Abs(m12) < tolerance &&
                       Math.Abs(m21) < tolerance &&
                       m22 > tolerance) {
                rotateFlipType = Drawing.Imaging.Options.RotateFlipType.RotateNoneFlipNone;
                width = m11;
                height = m22;
                return Math.Abs(offsetX - (center.X - width / 2)) < tolerance &&
                       Math.Abs(offsetY - (center.Y - height / 2)) < tolerance;
            } else if (Math.Abs(m11) < tolerance &&
                       m12 < -tolerance &&
                       m21 > tolerance &&
                       Math.Abs(m22) < tolerance) {
                // width and height are the axis lengths of the unit square's image, taken from the
                // non-zero entries. For (0, -200, 100, 0) this gives width 200 and height 100.
                rotateFlipType = Drawing.Imaging.Options.RotateFlipType.Rotate90FlipNone;
                width = -m12;
                height = m21;
                return Math.Abs(offsetX - (center.X - height / 2)) < tolerance &&
                       Math.Abs(offsetY - (center.Y + width / 2)) < tolerance;
            } else if (m11 < -tolerance &&
                       Math.Abs(m12) < tolerance &&
                       Math.Abs(m21) < tolerance &&
                       m22 < -tolerance) {
                rotateFlipType = Drawing.Imaging.Options.RotateFlipType.Rotate180FlipNone;
                width = -m11;
                height = -m22;
                return Math.Abs(offsetX - (center.X + width / 2)) < tolerance &&
                       Math.Abs(offsetY - (center.Y + height / 2)) < tolerance;
            } else if (Math.Abs(m11) < tolerance &&
                       m12 > tolerance &&
                       m21 < -tolerance &&
                       Math.Abs(m22) < tolerance) {
                rotateFlipType = Drawing.Imaging.Options.RotateFlipType.Rotate270FlipNone;
                width = m12;
                height = -m21;
                return Math.Abs(offsetX - (center.X + height / 2)) < tolerance &&
                       Math.Abs(offsetY - (center.Y - width / 2)) < tolerance;
            } else if (m11 < -tolerance &&
                       Math.Abs(m12) < tolerance &&
                       Math.Abs(m21) < tolerance &&
                       m22 > tolerance) {
                rotateFlipType = Drawing.Imaging.Options.RotateFlipType.RotateNoneFlipX;
                width = -m11;
                height = m22;
                return Math.Abs(offsetX - (center.X + width / 2)) < tolerance &&
                       Math.Abs(offsetY - (center.Y - height / 2)) < tolerance;
            } else if (Math.Abs(m11) < tolerance &&
                       m12 < -tolerance &&
                       m21 < -tolerance &&
                       Math.Abs(m22) < tolerance) {
                rotateFlipType = Drawing.Imaging.Options.RotateFlipType.Rotate90FlipX;
                width = -m12;
                height = -m21;
                return Math.Abs(offsetX - (center.X + height / 2)) < tolerance &&
                       Math.Abs(offsetY - (center.Y + width / 2)) < tolerance;
            } else if (m11 > tolerance &&
                       Math.Abs(m12) < tolerance &&
                       Math.Abs(m21) < tolerance &&
                       m22 < -tolerance) {
                rotateFlipType = Drawing.Imaging.Options.RotateFlipType.RotateNoneFlipY;
                width = m11;
                height = -m22;
                return Math.Abs(offsetX - (center.X - width / 2)) < tolerance &&
                       Math.Abs(offsetY - (center.Y + height / 2)) < tolerance;
            } else if (Math.Abs(m11) < tolerance &&
                       m12 > tolerance &&
                       m21 > tolerance &&
                       Math.Abs(m22) < tolerance) {
                rotateFlipType = Drawing.Imaging.Options.RotateFlipType.Rotate90FlipY;
                width = m12;
                height = m21;
                return Math.Abs(offsetX - (center.X - height / 2)) < tolerance &&
                       Math.Abs(offsetY - (center.Y - width / 2)) < tolerance;
            } else {
                // A skew, an arbitrary angle or a zero-length axis ends here with NaN extents.
                rotateFlipType = Drawing.Imaging.Options.RotateFlipType.RotateNoneFlipNone;
                width = double.NaN;
                height = double.NaN;
                return false;
            }
        }

        internal static PdfMatrix FromArray(Objects.PdfArray array) {
            // A missing array reads as identity.
            if (array == null)
                return Identity;

            // This reuses a number collection already attached to the array. Only the first six
            // entries are read.
            var numbers = array.AttachedObject as PdfNumberCollection ?? new PdfNumberCollection(array, null);
            return new PdfMatrix(numbers[0], numbers[1], numbers[2], numbers[3], numbers[4], numbers[5]);
        }

        internal Objects.PdfArray ToArray() =>
            Objects.PdfObjectExtensions.GetArray(new PdfNumberCollection(Objects.PdfArray.Create(6), null) { M11, m12, m21, M22, offsetX, offsetY });

        /// <summary>
        /// Gets the normalized rotate value.
        /// </summary>
        /// <param name="rotate">The rotate value.</param>
        /// <returns>The normalized rotate.</returns>
        /// <remarks>First reduces the number to the interval from -360 to 360 and then adds 360 if the number was negative.</remarks>
        internal static int GetNormalizedRotate(int rotate) {
            // C# % keeps the sign of the dividend: -90 stays -90 and then becomes 270, and 450
            // becomes 90. The result is always in the range 0 to 359.
            rotate %= 360;

            if (rotate < 0)
                rotate += 360;

            return rotate;
        }

        internal static PdfMatrix GetClockwiseRotateTransform(int rotate, PdfRectangle box) {
            // Only exactly 90, 180 and 270 match. Other values, including unnormalized ones such
            // as -90 or 450, fall through to Identity, so pass values through GetNormalizedRotate
            // first.
            switch (rotate) {
                case 90:
                    // The offsets use only box.Width and box.Height, so the box is taken to start
                    // at the origin. For 90 degrees, (x, y) becomes (y, Width - x).
                    return new PdfMatrix(0, -1, 1, 0, 0, box.Width);
                case 180:
                    return new PdfMatrix(-1, 0, 0, -1, box.Width, box.Height);
                case 270:
                    return new PdfMatrix(0, 1, -1, 0, box.Height, 0);
                default:
                    return Identity;
            }
        }

        /// <summary>
        /// Each case undoes the matching case of GetClockwiseRotateTransform for the same box. For
        /// 90 degrees, (y, Width - x) maps back to (x, y).
        /// </summary>
        internal static PdfMatrix GetCounterclockwiseRotateTransform(int rotate, PdfRectangle box) {
            switch (rotate) {
                case 90:
                    return new PdfMatrix(0, 1, -1, 0, box.Width, 0);
                case 180:
                    return new PdfMatrix(-1, 0, 0, -1, box.Width, box.Height);
                case 270:
                    return new PdfMatrix(0, -1, 1, 0, 0, box.Height);
                default:
                    return Identity;
            }
        }

        public override string ToString() => $"[{Messages.Join(new[] {type == default ? 1 : m11, m12, m21, type == default ? 1 : m22, offsetX, offsetY}, " ", null)}]";

        internal bool EqualsLinear(ref PdfMatrix other) => extenders[(int)type].EqualsLinear(ref this, ref other, comparer);

        internal bool Equals(ref PdfMatrix other) => extenders[(int)type].Equals(ref this, ref other, comparer);

        /// <inheritdoc cref="IEquatable{T}.Equals(T)"/>
        public bool Equals(PdfMatrix other) => Equals(ref other);

        public override bool Equals(object obj) => obj is PdfMatrix other && Equals(other);

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static readonly int identityHashCode = System.HashCode.Combine(
            1,
            0,
            0,
            1,
            0,
            0
        );

        public override int GetHashCode() {
            // Default-type matrices share one precomputed hash because their stored m11 and m22
            // are 0, not 1.
            if (type == default) {
                return identityHashCode;
            }

            return System.HashCode.Combine(
                comparer.GetHashCode(m11),
                comparer.GetHashCode(m12),
                comparer.GetHashCode(m21),
                comparer.GetHashCode(m22),
                comparer.GetHashCode(offsetX),
                comparer.GetHashCode(offsetY)
            );
        }

        /// <summary>
        /// additionalTransform is prepended to existingTransform, so it acts on points first.
        /// Swapping the arguments changes the result.
        /// </summary>
        public static PdfMatrix Multiply(PdfMatrix additionalTransform, PdfMatrix existingTransform) {
            PdfMatrix result = existingTransform;
            result.Prepend(ref additionalTransform);
            return result;
        }

        /// <summary>
        /// This uses the same argument order as Multiply.
        /// </summary>
        public static PdfMatrix operator *(PdfMatrix additionalTransform, PdfMatrix existingTransform) {
            PdfMatrix result = existingTransform;
            result.Prepend(ref additionalTransform);
            return result;
        }

        public static bool operator ==(PdfMatrix first, PdfMatrix second) => first.Equals(second);

        public static bool operator !=(PdfMatrix first, PdfMatrix second) => !(first == second);

        /// <summary>
        /// A default-type matrix maps to Drawing.Matrix.Identity because its stored m11 and m22 are
        /// 0.
        /// </summary>
        internal Drawing.Matrix ToDrawing() => type == default ? Drawing.Matrix.Identity : new Drawing.Matrix(m11, m12, m21, m22, offsetX, offsetY);

        /// <summary>
        /// type must agree with these fields. Writing them directly skips the constructor's
        /// classification, and the extender chosen by type keeps assuming the old shape.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal double m11, m12, m21, m22, offsetX, offsetY;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal Matrices.PdfMatrixTypes type;

        /// <summary>
        /// default(PdfMatrix) already is the identity, since type is default and M11 and M22 report
        /// 1.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static PdfMatrix identity = default;
    }
}
